/*
 * Carries the values needed to activate a contract. Nothing checks them on assignment, so callers
 * must call ThrowIfInvalid before using them.
 */
namespace WelnoFen.Data.Domain.Modules.Contract;

public class ContractActivation
{
    public string? Token { get; set; }
    public string? ContractId { get; set; }
    public string? Fingerprint { get; set; }
    public string? FriendlyName { get; set; }
    public string? InstanceId { get; set; }

    /// <summary>
    /// Checks the properties in declared order and throws ArgumentException for the first one that
    /// is null, empty or whitespace. For example, if both Token and ContractId are blank, only the
    /// Token message is reported.
    /// </summary>
    public void ThrowIfInvalid()
    {
        if (string.IsNullOrWhiteSpace(Token))
        {
            throw new ArgumentException("Token must not be null or whitespace");
        }
        if (string.IsNullOrWhiteSpace(ContractId))
        {
            throw new ArgumentException("ContractId must not be null or whitespace");
        }
        if (string.IsNullOrWhiteSpace(Fingerprint))
        {
            throw new ArgumentException("Fingerprint must not be null or whitespace");
        }
        if (string.IsNullOrWhiteSpace(FriendlyName))
        {
            throw new ArgumentException("FriendlyName must not be null or whitespace");
        }
        if (string.IsNullOrWhiteSpace(InstanceId))
        {
            throw new ArgumentException("InstanceId must not be null or whitespace");
        }
    }
}
