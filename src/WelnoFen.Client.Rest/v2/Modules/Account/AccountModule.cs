/*
 * Wraps the account endpoints of a REST backend for sign-in, sign-out, sign-up, user data, portal
 * links, profile images and token renewal or exchange. Every server call builds a RestSharp
 * request, puts the caller's token in the DosUserAuthToken header where one is needed, and sends
 * it through the shared client of the facade. The response extension checks run first, and only
 * then is the remaining status mapped or the body read. The token handler does purely local work:
 * signature checks and telling whether a JWT is a V1 token, which decides whether a server
 * exchange happens at all.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.Exceptions;
using WelnoFen.Client.Abstract.v2.Modules.Account;
using WelnoFen.Client.Rest.Extensions;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules.Account;
using RestSharp;
using TokenValidationResult = WelnoFen.Data.Domain.Modules.Account.TokenValidationResult;

namespace WelnoFen.Client.Rest.v2.Modules.Account;

public class AccountModule : IAccountModule
{
	/// <summary>
	/// Only its Client is used, so every request here shares one configured HTTP client.
	/// </summary>
	private readonly SharpClientFacade _sharpClientFacade;
	/// <summary>
	/// Used only for local token checks; no method here sends it a request.
	/// </summary>
	private readonly ITokenHandler _tokenHandler;

	public AccountModule(SharpClientFacade sharpClientFacade, ITokenHandler tokenHandler)
	{
		_sharpClientFacade = sharpClientFacade;
		_tokenHandler = tokenHandler;
	}

	/// <inheritdoc />
	public async Task<SignInResult> LoginAsync(SignIn signIn, CancellationToken ct = default)
	{
		// A null sign-in is treated as bad credentials without contacting the server.
		if (signIn is null)
		{
			return SignInResult.InvalidCredentials;
		}

		var request = new RestRequest("v2/Account/PostLogin", Method.Post);
		request.AddJsonBody(signIn);

		var loginResponse = await _sharpClientFacade.Client.ExecutePostAsync<SignInResult>(request, ct).ConfigureAwait(false);

		// Unauthorized responses throw here, so the status mapping in CreateLoginResult never sees
		// them.
		loginResponse.ThrowOnUnauthorized();

		return CreateLoginResult(loginResponse);
	}

	/// <inheritdoc />
	public async Task<SignInStatus> LogoutAsync(string token, CancellationToken ct = default)
	{
		var request = new RestRequest("v2/Account/PostLogout", Method.Post);
		request.AddHeader("DosUserAuthToken", token);

		var response = await _sharpClientFacade.Client.ExecutePostAsync(request, ct).ConfigureAwait(false);

		response.ThrowOnUnauthorized();

		// Any status that the unauthorized check lets through but that is not successful is
		// reported as ServerError, not thrown.
		if (response.IsSuccessful)
		{
			return SignInStatus.LoggedOut;
		}

		return SignInStatus.ServerError;
	}

	/// <inheritdoc />
	public async Task<UserInfo> GetUserInfoAsync(string token, CancellationToken ct = default)
	{
		var request = new RestRequest("v2/Account/UserInfo", Method.Get);
		request.AddHeader("DosUserAuthToken", token);

		var response = await _sharpClientFacade.Client.ExecuteGetAsync<UserInfo>(request, ct).ConfigureAwait(false);

		response.ThrowOnFaulted();

		return response.Data!;
	}

	/// <inheritdoc />
	public async Task<bool> IsTokenValidAsync(string token, CancellationToken ct = default)
	{
		// A blank token cannot be active, so no request is spent on it.
		if (string.IsNullOrWhiteSpace(token))
		{
			return false;
		}

		var request = new RestRequest("v2/Account/GetIsTokenActive", Method.Get);
		request.AddHeader("DosUserAuthToken", token);

		var response = await _sharpClientFacade.Client.ExecuteGetAsync<bool>(request, ct).ConfigureAwait(false);

		response.ThrowOnUnauthorized();

		response.ThrowOnOtherErrors();

		// Both checks are needed: a 200 whose body is false returns false, and a non-200 that was
		// not thrown also returns false.
		return response.StatusCode == HttpStatusCode.OK && response.Data;
	}

	/// <inheritdoc />
	public async Task<string?> GetPortalUrlWithTokenAsync(PortalTarget portalTarget, string token, CancellationToken ct = default)
	{
		var request = new RestRequest($"v2/Account/PortalUrlWithToken/{portalTarget}", Method.Get);
		request.AddHeader("DosUserAuthToken", token);

		var response = await _sharpClientFacade.Client.ExecuteGetAsync<string>(request, ct).ConfigureAwait(false);

		response.ThrowOnFaulted();

		return response.Data;
	}

	/// <inheritdoc />
	public async Task<TokenValidationResult> VerifyTokenSignatureAsync(string token)
	{
		// Verification happens locally through the token handler, which is why this method takes
		// no cancellation token.
		var result = await _tokenHandler.VerifyTokenAsync(token).ConfigureAwait(false);

		return _tokenHandler.CreateTokenValidationResult(result);
	}

	/// <inheritdoc />
	public async Task<SignUpStatus> SignUpAsync(SignUp signUp, CancellationToken ct = default)
	{
		var request = new RestRequest("v2/Account", Method.Post);
		request.AddJsonBody(signUp);

		var signUpResult = await _sharpClientFacade.Client.ExecutePostAsync(request, ct).ConfigureAwait(false);

		signUpResult.ThrowOnUnauthorized();

		return CreateSignUpResult(signUpResult);
	}

	/// <inheritdoc />
	public async Task<string?> RenewTokenAsync(string token, CancellationToken ct = default)
	{
		var renewTokenRequest = new RestRequest("v2/Account/RenewedToken", Method.Post);
		renewTokenRequest.AddHeader("DosUserAuthToken", token);

		var renewedToken = await _sharpClientFacade.Client.ExecuteGetAsync<string>(renewTokenRequest, ct).ConfigureAwait(false);

		renewedToken.ThrowOnUnauthorized();

		renewedToken.ThrowOnOtherErrors();

		return renewedToken.Data;
	}

	/// <inheritdoc />
	public async Task<string> ExchangeV1TokenAsync(string token, string fingerprint, CancellationToken ct = default)
	{
		// The three guards return the input unchanged when it is blank, not a readable JWT, or not
		// a V1 token, so only V1 tokens reach the server.
		if (string.IsNullOrWhiteSpace(token))
		{
			return token;
		}

		if (!_tokenHandler.TryGetJwt(token, out var validatedToken))
		{
			return token;
		}

		if (!_tokenHandler.IsV1Token(validatedToken))
		{
			return token;
		}

		return await ExchangeV1TokenInternalAsync(token, fingerprint, ct).ConfigureAwait(false);
	}

	/// <inheritdoc />
	public async Task<bool> ResendEmailVerificationTokenAsync(string token, CancellationToken ct = default)
	{
		var request = new RestRequest("v2/Account/EmailConfirmationTokenRequest", Method.Post);
		// Unlike the other calls, the token travels in the JSON body instead of the header.
		request.AddJsonBody(new EmailConfirmationTokenRequest { Token = token });

		var response = await _sharpClientFacade.Client.ExecutePostAsync(request, ct).ConfigureAwait(false);

		response.ThrowOnUnauthorized();

		response.ThrowOnOtherErrors();

		// Failures surface only as exceptions from the checks above, so a completed call always
		// reports true.
		return true;
	}

	private async Task<string> ExchangeV1TokenInternalAsync(string token, string fingerprint, CancellationToken ct)
	{
		var request = new RestRequest("v2/Account/WrappedToken", Method.Post);
		// The fingerprint is Base64 encoded before it goes into the query string.
		var base64Fingerprint = Base64Converter.Base64Encode(fingerprint);
		request.AddHeader("DosUserAuthToken", token);
		request.AddQueryParameter("fingerprint", base64Fingerprint);

		var result = await _sharpClientFacade.Client.ExecuteGetAsync<string>(request, ct).ConfigureAwait(false);

		result.ThrowOnUnauthorized();

		result.ThrowOnOtherErrors();

		return result.Data!;
	}

	/// <inheritdoc />
	public async Task<byte[]> GetUserImageAsync(string token, string userImageId, CancellationToken ct = default)
	{
		var request = new RestRequest($"v2/Account/ProfileImage/{userImageId}", Method.Get);
		request.AddHeader("DosUserAuthToken", token);

		var response = await _sharpClientFacade.Client.ExecuteGetAsync(request, ct).ConfigureAwait(false);

		response.ThrowOnFaulted();

		// A response without raw bytes yields an empty array, never null.
		return response.RawBytes ?? Array.Empty<byte>();
	}

	private static SignInResult CreateLoginResult(RestResponse<SignInResult> loginResponse)
	{
		// Only 200 reads the body; for example 400 gives InvalidCredentials and 500 gives
		// ServerError without reading it.
		switch (loginResponse.StatusCode)
		{
			case HttpStatusCode.OK:
				return loginResponse.Data!;
			case HttpStatusCode.BadRequest:
				return SignInResult.InvalidCredentials;
			case HttpStatusCode.InternalServerError:
				return SignInResult.ServerError;
		}

		// Any other status throws with the numeric status code, and a transport error is kept as
		// the inner exception when there is one.
		if (loginResponse.ErrorException is not null)
		{
			throw new UnknownOAuthStatusCodeException($"Unknown StatusCode: {loginResponse.StatusCode}",
				loginResponse.ErrorException, (int)loginResponse.StatusCode);
		}

		throw new UnknownOAuthStatusCodeException($"Unknown StatusCode: {loginResponse.StatusCode}", (int)loginResponse.StatusCode);
	}

	private static SignUpStatus CreateSignUpResult(RestResponse signUpResponse)
	{
		// Any successful status counts as a created account, and the body is not read.
		if (signUpResponse.IsSuccessful)
		{
			return SignUpStatus.AccountCreated;
		}

		return signUpResponse.StatusCode switch
		{
			HttpStatusCode.Conflict => SignUpStatus.EmailAlreadyExists,
			HttpStatusCode.BadRequest => CreateForBadRequest(),
			HttpStatusCode.InternalServerError => SignUpStatus.ServerError,
			_ => throw (signUpResponse.ErrorException is not null
				? new UnsuccessfulRequestException($"Unknown StatusCode: {signUpResponse.StatusCode}", signUpResponse.ErrorException, (int)signUpResponse.StatusCode)
				: new UnsuccessfulRequestException($"Unknown StatusCode: {signUpResponse.StatusCode}", (int)signUpResponse.StatusCode))
		};

		SignUpStatus CreateForBadRequest() {
			// Quotes are removed so a JSON string body such as "EmailAlreadyExists" parses to that
			// member. Text that does not parse, or a missing body, falls back to IncompleteData.
			var content = signUpResponse.Content?.Replace("\"", "", StringComparison.Ordinal) ?? string.Empty;
			return Enum.TryParse<SignUpStatus>(content, out var status)
				? status
				: SignUpStatus.IncompleteData;
		}
	}
}
