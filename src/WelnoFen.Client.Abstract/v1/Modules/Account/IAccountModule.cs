/*
 * Declares the v1 account operations: LoginAsync turns a SignIn into a SignInResult, and each
 * remaining call takes a token string.
 */
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Data.Domain.Modules.Account;

namespace WelnoFen.Client.Abstract.v1.Modules.Account
{
    public interface IAccountModule
    {
        Task<SignInResult> LoginAsync(SignIn signIn, CancellationToken ct = default);

        Task<SignInStatus> LogoutAsync(string token, CancellationToken ct = default);

        Task<UserInfo> GetUserInfoAsync(string token, CancellationToken ct = default);

        Task<bool> IsTokenValidAsync(string token, CancellationToken ct = default);

        Task<byte[]> GetUserImageAsync(string token, string userImageId, CancellationToken ct = default);

        /// <summary>
        /// Returns a Task but has no Async suffix, unlike the other members; the v2 contract calls
        /// it GetPortalUrlWithTokenAsync.
        /// </summary>
        Task<string> GetPortalUrlWithToken(PortalTarget portalTarget, string token, CancellationToken ct = default);
    }
}
