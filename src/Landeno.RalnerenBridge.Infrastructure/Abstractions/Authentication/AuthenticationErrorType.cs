namespace Landeno.RalnerenBridge.Infrastructure.Abstractions.Authentication;

/// <summary>
/// Why the startup authentication failed; each value has its own message in the add-in.
/// </summary>
public enum AuthenticationErrorType
{
    Unknown,
    RalnerenTokenMissing,
    RevitTokenMissing,
    FingerprintMissing,
    FingerprintMissmatch
}
