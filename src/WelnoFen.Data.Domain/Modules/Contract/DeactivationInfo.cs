/*
 * Pairs a ticket string with an activation identifier; both may be null.
 */
namespace WelnoFen.Data.Domain.Modules.Contract;

public class DeactivationInfo
{
    public string? Ticket { get; set; }
    public string? ActivationId { get; set; }
}
