namespace Landeno.RalnerenBridge.Infrastructure.Abstractions.Authentication;

/// <summary>
/// Outcome of the startup authentication. A null ErrorType means authenticated; a null IsTrial
/// means no usable licence, with the reason in ErrorMessage.
/// </summary>
public sealed class AuthenticationResult
{
    public AuthenticationErrorType? ErrorType { get; init; }
    public string? ErrorMessage { get; init; }
    public bool? IsTrial { get; init; }
    /// <summary>
    /// Whole days from today (UTC) to the contract end date; negative once it has passed.
    /// </summary>
    public int RemainingStartupDays { get; init; }
    /// <summary>
    /// Expiry of the RalneRen login token.
    /// </summary>
    public DateTime? RalnerenTokenValidTo { get; init; }
}
