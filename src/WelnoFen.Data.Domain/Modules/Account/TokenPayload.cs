/*
 * Bundles a refresh token, its expiry time and a fingerprint as an immutable positional record.
 */
namespace WelnoFen.Data.Domain.Modules.Account 
{
    public sealed record TokenPayload(
        string RefreshToken, 
        DateTime ExpiresAt, 
        string Fingerprint);
}
