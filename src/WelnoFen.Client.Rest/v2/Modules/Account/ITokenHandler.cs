/*
 * Declares the v2 account token operations: verifying a token string, converting the library's
 * validation result into the domain TokenValidationResult, parsing a string into a JsonWebToken,
 * and recognising v1 tokens.
 */
using System.Threading.Tasks;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using System.Diagnostics.CodeAnalysis;

namespace WelnoFen.Client.Rest.v2.Modules.Account;

public interface ITokenHandler
{
    Task<TokenValidationResult> VerifyTokenAsync(string token);
    WelnoFen.Data.Domain.Modules.Account.TokenValidationResult CreateTokenValidationResult(TokenValidationResult tokenValidationResult);
    bool IsV1Token(JsonWebToken token);
    /// <summary>
    /// jwt is guaranteed non-null whenever this returns true.
    /// </summary>
    bool TryGetJwt(string token, [NotNullWhen(true)] out JsonWebToken? jwt);
}
