using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Data.Domain.Modules.Account;

namespace WelnoFen.Client.Abstract.v2.Modules.Account
{
    /// <summary>
    /// Version 2 account operations. Besides sign-in these cover sign-up, token renewal, signature
    /// checks and exchanging v1 tokens.
    /// </summary>
    public interface IAccountModule
    {
        Task<SignInResult> LoginAsync(SignIn signIn, CancellationToken ct = default);

        Task<SignInStatus> LogoutAsync(string token, CancellationToken ct = default);

        Task<UserInfo> GetUserInfoAsync(string token, CancellationToken ct = default);

        Task<bool> IsTokenValidAsync(string token, CancellationToken ct = default);

        Task<byte[]> GetUserImageAsync(string token, string userImageId, CancellationToken ct = default);

        /// <summary>
        /// Version 2 renames GetPortalUrlWithToken to this Async form.
        /// </summary>
        Task<string> GetPortalUrlWithTokenAsync(PortalTarget portalTarget, string token,
            CancellationToken ct = default);

        /// <summary>
        /// Validates the token signature and expiration, checks if the user has email verification.
        /// </summary>
        /// <param name="token">The token to validate.</param>
        /// <returns>TokenValidationResult</returns>
        Task<TokenValidationResult> VerifyTokenSignatureAsync(string token);

        /// <summary>
        /// Creates a new account; the returned SignUpStatus reports the outcome. Email verification
        /// is then handled through the token methods below.
        /// </summary>
        Task<SignUpStatus> SignUpAsync(SignUp signUp, CancellationToken ct = default);

        /// <summary>
        /// Renews the given token.
        /// This can be used at any time and the new token has the user's email verified as true.
        /// This will also send a new verification email if the user has not verified their email.
        /// </summary>
        /// <param name="token">The token to renew.</param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<string> RenewTokenAsync(string token, CancellationToken ct = default);
        
        /// <summary>
        /// Gets a new token for the v1 dosinstaller which changed their authentication method from website to api.
        /// Pass in the old token and the fingerprint. DO NOT PASS "web".
        /// </summary>
        /// <param name="token"></param>
        /// <param name="fingerprint"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        Task<string> ExchangeV1TokenAsync(string token, string fingerprint, CancellationToken ct = default);

        /// <summary>
        /// Asks the backend to send the verification email again for the user identified by the
        /// token.
        /// </summary>
        Task<bool> ResendEmailVerificationTokenAsync(string token, CancellationToken ct = default);
    }
}
