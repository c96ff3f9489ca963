/*
 * Reads and checks JSON Web Tokens with Microsoft.IdentityModel and turns the validation outcomes
 * into the domain's own result type. VerifyTokenAsync checks a token against fixed static
 * parameters. CreateTokenValidationResult then maps that library result to valid or invalid,
 * moving the refresh-token and fingerprint claims into a TokenPayload. TryGetJwt and IsV1Token
 * work separately from validation: they parse a token without checking its signature and classify
 * it by its header and payload fields.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using WelnoFen.Data.Domain.Modules.Account;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using TokenValidationResult = Microsoft.IdentityModel.Tokens.TokenValidationResult;

namespace WelnoFen.Client.Rest.v2.Modules.Account;

public sealed class TokenHandler : ITokenHandler
{
	/// <inheritdoc />
	public Task<TokenValidationResult> VerifyTokenAsync(string token)
	{
		var tokenHandler = new JsonWebTokenHandler();

		return tokenHandler.ValidateTokenAsync(token, TokenValidationParameters);
	}

	/// <inheritdoc />
	public WelnoFen.Data.Domain.Modules.Account.TokenValidationResult CreateTokenValidationResult(TokenValidationResult tokenValidationResult)
	{
		if (!tokenValidationResult.IsValid)
		{
			return WelnoFen.Data.Domain.Modules.Account.TokenValidationResult.Invalid(tokenValidationResult.Exception);
		}

		// A missing claim is not an error: TryGetValue leaves the value null, and the "as string"
		// casts also give null for non-string values, so the payload may carry a null refresh
		// token or fingerprint.
		tokenValidationResult.Claims.TryGetValue("refreshtoken", out var refreshToken);
		tokenValidationResult.Claims.TryGetValue("fingerprint", out var fingerprint);

		return WelnoFen.Data.Domain.Modules.Account.TokenValidationResult.Valid(
			new TokenPayload(refreshToken as string, tokenValidationResult.SecurityToken.ValidTo, fingerprint as string));
	}

	/// <inheritdoc />
	public bool TryGetJwt(string token, out JsonWebToken? jwt)
	{
		jwt = null;

		var tokenHandler = new JsonWebTokenHandler();

		// A token that cannot be read is reported as false with jwt left null, and no exception is
		// thrown.
		var hasJwtToken = tokenHandler.CanReadToken(token);

		if (hasJwtToken)
		{
			jwt = tokenHandler.ReadJsonWebToken(token);
		}

		return hasJwtToken;
	}

	/// <inheritdoc />
	public bool IsV1Token(JsonWebToken token)
	{
		// A token counts as v1 only when its header type is JWT and its algorithm is in the HS
		// family, such as HS256. Any other header returns false before the payload is read.
		if (!token.Typ.Equals("JWT", StringComparison.OrdinalIgnoreCase) ||
			!token.Alg.StartsWith("HS", StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}

		if (!token.TryGetPayloadValue<string>("typ", out var typValue))
		{
			return false;
		}

		return typValue?.Equals("Refresh", StringComparison.OrdinalIgnoreCase) == true ||
				typValue?.Equals("Offline", StringComparison.OrdinalIgnoreCase) == true;
	}

	/// <summary>
	/// A token must be signed by the embedded elliptic-curve public key and carry the given issuer
	/// and audience. Lifetime is not checked, so expired tokens still validate, and the ValidTo
	/// value placed in TokenPayload is left for callers to judge.
	/// </summary>
	private static readonly TokenValidationParameters TokenValidationParameters = new ()
	{
		IssuerSigningKey = new JsonWebKey(
			"{\"crv\":\"P-521\",\"kty\":\"EC\",\"x\":\"AG6LShlOTJdhL9bU9pIRvF7Uotj4r__MKagPOOSWndiy6TCxWV2dz5W7Pyfve1SXGFP9HAV5WUmPykDfcgzxxmoo\",\"y\":\"ASKECi8wfT4USXF0CqIqkPpSfIP2abZdJgo8wzJBhSegd-E4emIYNGRGEjeOVq7OntpvH061znrvPQcTUdyH4CI-\"}"),
		ValidIssuer = "DOS",
		ValidAudience = "https://api.lightdesign.example",
		ValidateLifetime = false
	};
}
