using Landeno.RalnerenBridge.Infrastructure.Abstractions.Authentication;
using Landeno.RalnerenBridge.Infrastructure.Implementations.Proxy;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using WelnoFen.Client.Abstract.v2.Modules.License;
using WelnoFen.Client.Rest;
using RevitTokenConstants = WelnoFen.Data.Domain.Constants.Revit.V1;

namespace Landeno.RalnerenBridge.Infrastructure.Implementations.Authentication;

/// <summary>
/// Startup authentication: the RalneRen login token from the login cache, verified locally, then
/// the Revit plugin licence token from the backend, verified against the licence issuer's key.
/// </summary>
public sealed class AuthenticationService(ProxyService proxyService)
{
    /// <summary>
    /// Environment settings for the backend; without them the client's own address is used.
    /// </summary>
    internal const string BackendBaseUriVariable = "REVITPLUGIN_Backend__BaseUri";
    internal const string BackendUserNameVariable = "REVITPLUGIN_Backend__UserName";
    internal const string BackendPasswordVariable = "REVITPLUGIN_Backend__Password";

    /// <summary>
    /// The RalneRen login token, read from the login cache on every access, so it is there before
    /// Authenticate runs; empty when RalneRen has no login.
    /// </summary>
    public static string BearerToken => RalnerenInfoAccess.GetRalnerenToken();

    /// <summary>
    /// Runs on the thread pool, so a caller on the UI thread does not deadlock. renewToken asks the
    /// backend for a fresh RalneRen token first; otherwise the cached one is used as it is.
    /// </summary>
    public AuthenticationResult Authenticate(bool renewToken) =>
        Task.Run(() => AuthenticateAsync(renewToken)).GetAwaiter().GetResult();

    private async Task<AuthenticationResult> AuthenticateAsync(bool renewToken)
    {
        var token = BearerToken;
        if (string.IsNullOrWhiteSpace(token))
            return Failed(AuthenticationErrorType.RalnerenTokenMissing, "No token in the RalneRen login cache.");

        try
        {
            using var client = CreateClient();
            if (renewToken)
                token = await client.Account.RenewTokenAsync(token).ConfigureAwait(false) ?? token;

            // The local check verifies signature, issuer and audience; an expired token still
            // decodes, and its expiry goes to RalnerenTokenValidTo.
            var verified = await client.Account.VerifyTokenSignatureAsync(token).ConfigureAwait(false);
            if (!verified.IsValid || verified.Payload is null)
                return Failed(AuthenticationErrorType.Unknown, $"RalneRen token is invalid: {verified.Exception?.Message}");

            var fingerprint = verified.Payload.Fingerprint;
            if (string.IsNullOrWhiteSpace(fingerprint))
                return Failed(AuthenticationErrorType.FingerprintMissing, "RalneRen token has no fingerprint.");

            string revitToken;
            try
            {
                revitToken = await client.License.GetRevitPluginLicenseAsync(token, fingerprint).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                return Failed(AuthenticationErrorType.RevitTokenMissing, exception.Message);
            }

            var license = await ReadRevitPluginLicenseAsync(revitToken).ConfigureAwait(false);
            // No error type: a licence token that does not verify leaves IsTrial null, which the
            // add-in reports as an unusable licence.
            if (license.ErrorMessage is not null)
                return new AuthenticationResult { ErrorMessage = license.ErrorMessage, RalnerenTokenValidTo = verified.Payload.ExpiresAt };

            if (license.Fingerprint != fingerprint)
                return Failed(AuthenticationErrorType.FingerprintMissmatch, "Licence fingerprint differs from the RalneRen token's.");

            return new AuthenticationResult
            {
                IsTrial = license.IsTrial,
                RemainingStartupDays = (license.ContractEndDate!.Value.Date - DateTime.UtcNow.Date).Days,
                RalnerenTokenValidTo = verified.Payload.ExpiresAt
            };
        }
        catch (Exception exception)
        {
            return Failed(AuthenticationErrorType.Unknown, exception.Message);
        }
    }

    /// <summary>
    /// Validates the licence token against the Revit licence issuer's public key, issuer, audience
    /// and lifetime, and decodes its claims. On any failure only ErrorMessage is set.
    /// </summary>
    internal static async Task<RevitPluginLicenseResponse> ReadRevitPluginLicenseAsync(string revitToken)
    {
        var validation = await new JsonWebTokenHandler().ValidateTokenAsync(revitToken, RevitTokenValidationParameters).ConfigureAwait(false);
        if (!validation.IsValid || validation.SecurityToken is not JsonWebToken jwt)
            return new RevitPluginLicenseResponse { ErrorMessage = $"Licence token is invalid: {validation.Exception?.Message}" };

        if (!jwt.TryGetPayloadValue<bool>(RevitTokenConstants.ContractIsTrialClaim, out var isTrial) ||
            !jwt.TryGetPayloadValue<DateTime>(RevitTokenConstants.ContractEndDateClaim, out var contractEndDate))
            return new RevitPluginLicenseResponse { ErrorMessage = "Licence token lacks the trial flag or the contract end date." };

        jwt.TryGetPayloadValue<string>(RevitTokenConstants.FingerprintClaim, out var fingerprint);
        return new RevitPluginLicenseResponse
        {
            IsTrial = isTrial,
            // A date with an offset is read as local time; back to UTC before days are counted.
            ContractEndDate = contractEndDate.Kind == DateTimeKind.Local ? contractEndDate.ToUniversalTime() : contractEndDate,
            TokenValidTo = jwt.ValidTo,
            Fingerprint = fingerprint
        };
    }

    private static readonly TokenValidationParameters RevitTokenValidationParameters = new()
    {
        IssuerSigningKey = new JsonWebKey(RevitTokenConstants.PublicJwk),
        ValidIssuer = RevitTokenConstants.Issuer,
        ValidAudience = RevitTokenConstants.Audience
    };

    private RestApiClient CreateClient()
    {
        var client = new RestApiClient(
            Environment.GetEnvironmentVariable(BackendUserNameVariable) ?? string.Empty,
            Environment.GetEnvironmentVariable(BackendPasswordVariable) ?? string.Empty,
            proxyService.Proxy);
        var baseUri = Environment.GetEnvironmentVariable(BackendBaseUriVariable);
        if (!string.IsNullOrWhiteSpace(baseUri))
            client.BaseUri = new Uri(baseUri);
        return client;
    }

    private static AuthenticationResult Failed(AuthenticationErrorType errorType, string message) =>
        new() { ErrorType = errorType, ErrorMessage = message };
}
