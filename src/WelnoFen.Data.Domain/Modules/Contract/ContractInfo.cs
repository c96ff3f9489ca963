/*
 * Describes one contract: its purchaser, dates, activation and device status, product, components
 * and feature flags.
 */
namespace WelnoFen.Data.Domain.Modules.Contract;

public class ContractInfo
{
    public string? ContractId { get; set; }
    public string? PurchaserId { get; set; }
    public string? PurchaserEmail { get; set; }
    /// <summary>
    /// Each date is nullable, so a contract may lack a start, an end or a features end.
    /// </summary>
    public DateTime? ContractStartDate { get; set; }
    public DateTime? ContractEndDate { get; set; }
    public DateTime? FeaturesEndDate { get; set; }
    public bool IsActivated { get; set; }
    public DeviceStatus? DeviceStatus { get; set; }
    public string? ProductId { get; set; }
    public string? ProductName { get; set; }
    public IEnumerable<ComponentInfo>? Components { get; set; }
    /// <summary>
    /// IsTrial is nullable and so can be unknown, while IsPro and IsUnlockNonMembers default to
    /// false.
    /// </summary>
    public bool? IsTrial { get; set; }
    public bool IsPro { get; set; }
    public bool IsUnlockNonMembers { get; set; }
    public string? ReferenceCode { get; set; }
}
