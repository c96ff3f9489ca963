/*
 * Client for the v1 account endpoints: login, logout, token checks, user info, portal URLs and
 * profile images, all sent through the shared client held by SharpClientFacade. The methods treat
 * failures differently. Login and logout throw only for 401/403 and map other outcomes to status
 * values. The token check also throws on any other unsuccessful response. The remaining calls
 * throw typed exceptions through ThrowOnFaulted.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Data.Domain.Modules.Account;
using WelnoFen.Client.Abstract.Exceptions;
using WelnoFen.Client.Abstract.v1.Modules.Account;
using WelnoFen.Client.Rest.Extensions;
using RestSharp;
using System.Net;
using static WelnoFen.Client.Rest.Extensions.RestResponseFailedExtensions;

namespace WelnoFen.Client.Rest.v1.Modules.Account;

public class AccountModule : IAccountModule
{
    private readonly SharpClientFacade _sharpClientFacade;

    public AccountModule(SharpClientFacade sharpClientFacade)
    {
        _sharpClientFacade = sharpClientFacade;
    }

    public async Task<SignInResult> LoginAsync(SignIn? signIn, CancellationToken ct = default)
    {
        // A null sign-in is answered locally with InvalidCredentials, and no request is sent.
        if (signIn is null)
            return SignInResult.InvalidCredentials;

        var request = new RestRequest("v1/Account/PostLogin", Method.Post);
        request.AddJsonBody(signIn);

        var loginResponse = await _sharpClientFacade.Client.ExecutePostAsync<SignInResult>(request, ct).ConfigureAwait(false);
        // Only 401 and 403 throw here. A 400 or 500 goes on to CreateLoginResult, which turns them
        // into results instead of exceptions.
        loginResponse.ThrowOnUnauthorized();

        return CreateLoginResult(loginResponse);
    }

    public async Task<SignInStatus> LogoutAsync(string token, CancellationToken ct = default)
    {
        var request = new RestRequest("v1/Account/PostLogout", Method.Post);
        request.AddQueryParameter(nameof(token), token);

        var response = await _sharpClientFacade.Client.ExecutePostAsync(request, ct).ConfigureAwait(false);
        response.ThrowOnUnauthorized();

        // Any failure other than 401 or 403 yields ServerError rather than an exception.
        return response.IsSuccessful ? SignInStatus.LoggedOut : SignInStatus.ServerError;
    }

    public async Task<UserInfo> GetUserInfoAsync(string token, CancellationToken ct = default)
    {
        var request = new RestRequest($"v1/Account/UserInfo/{token}");

        var response = await _sharpClientFacade.Client.ExecuteGetAsync<UserInfo>(request, ct).ConfigureAwait(false);
        
        response.ThrowOnFaulted();

        // Data is taken as non-null once ThrowOnFaulted has passed.
        return response.Data!;
    }

    public async Task<bool> IsTokenValidAsync(string token, CancellationToken ct = default)
    {
        // A blank token returns false locally, without a request.
        if (string.IsNullOrWhiteSpace(token))
        {
            return false;
        }

        var request = new RestRequest("v1/Account/GetIsTokenActive");
        request.AddQueryParameter(nameof(token), token);

        var response = await _sharpClientFacade.Client.ExecuteGetAsync<bool>(request, ct).ConfigureAwait(false);

        response.ThrowOnUnauthorized();
        response.ThrowOnOtherErrors();

        // ThrowOnOtherErrors leaves only successful responses, but true still needs exactly 200
        // with a true body. For example, a 204 returns false.
        return response.StatusCode == HttpStatusCode.OK && response.Data;
    }

    public async Task<string> GetPortalUrlWithToken(PortalTarget portalTarget, string token, CancellationToken ct = default)
    {
        // portalTarget goes into the path through its ToString form, and token travels as a query
        // parameter.
        var request = new RestRequest($"v1/Account/PortalUrlWithToken/{portalTarget}");
         request.AddQueryParameter(nameof(token), token);

        var response = await _sharpClientFacade.Client.ExecuteGetAsync<string>(request, ct).ConfigureAwait(false);

        response.ThrowOnFaulted();

        return response.Data!;
    }
    
    public async Task<byte[]> GetUserImageAsync(string token, string userImageId, CancellationToken ct = default)
    {
        var request = new RestRequest($"v1/Account/ProfileImage/{userImageId}");
        request.AddQueryParameter(nameof(token), token);

        var response = await _sharpClientFacade.Client.ExecuteGetAsync(request, ct).ConfigureAwait(false);

        response.ThrowOnFaulted();

        // Unsuccessful responses have already thrown. A successful response without bytes yields
        // an empty array, never null.
        return response.RawBytes ?? [];
    }

    /// <summary>
    /// Maps 200 to the server's SignInResult, 400 to InvalidCredentials and 500 to ServerError. Any
    /// other code, such as 404 or a response with no status, throws
    /// UnknownOAuthStatusCodeException, with ErrorException as the inner exception when present. A
    /// 401 or 403 never reaches here because LoginAsync has already thrown.
    /// </summary>
    private static SignInResult CreateLoginResult(RestResponse<SignInResult> loginResponse)
    {
        return loginResponse.StatusCode switch
        {
            HttpStatusCode.OK => loginResponse.Data,
            HttpStatusCode.BadRequest => SignInResult.InvalidCredentials,
            HttpStatusCode.InternalServerError => SignInResult.ServerError,
            _ when loginResponse.ErrorException is not null => throw new UnknownOAuthStatusCodeException(
                $"Unknown StatusCode: {loginResponse.StatusCode}", loginResponse.ErrorException, (int)loginResponse.StatusCode),
            _ => throw new UnknownOAuthStatusCodeException(
                $"Unknown StatusCode: {loginResponse.StatusCode}", (int)loginResponse.StatusCode)
        };
    }
}
