/*
 * Each test points XDG_DATA_HOME at a fresh temporary folder, writes or omits a login cache there
 * and checks what AuthenticationService reports for missing or wrongly signed tokens. On dispose
 * the folder is removed and the old value is restored.
 */
using System.Security.Cryptography;
using System.Xml.Linq;
using Landeno.RalnerenBridge.Infrastructure.Abstractions.Authentication;
using Landeno.RalnerenBridge.Infrastructure.Implementations.Authentication;
using Landeno.RalnerenBridge.Infrastructure.Implementations.Proxy;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using RevitTokenConstants = WelnoFen.Data.Domain.Constants.Revit.V1;

namespace Landeno.RalnerenBridge.Infrastructure.Tests;

/// <summary>
/// Tests in this collection never run in parallel, because they change a process-wide environment
/// variable and read the static BearerToken.
/// </summary>
[CollectionDefinition(nameof(LoginCacheCollection), DisableParallelization = true)]
public sealed class LoginCacheCollection;

/// <summary>
/// The login cache lies under LocalApplicationData, which on Linux follows XDG_DATA_HOME: each test
/// points it at its own temporary folder, never at the real home. Nobody here holds the issuers'
/// private keys, so every token below is signed with a fresh key.
/// </summary>
[Collection(nameof(LoginCacheCollection))]
public sealed class AuthenticationTests : IDisposable
{
    /// <summary>
    /// This may be null, and setting null back in Dispose removes the variable again.
    /// </summary>
    private readonly string? _previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
    private readonly string _dataHome = Directory.CreateTempSubdirectory().FullName;

    public AuthenticationTests() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previousDataHome);
        Directory.Delete(_dataHome, recursive: true);
    }

    private static AuthenticationResult Authenticate() => new AuthenticationService(ProxyRuntime.Service).Authenticate(false);

    /// <summary>
    /// A new P-521 key is made per call, so the signature cannot verify against any issuer key. The
    /// token lasts 30 days, so expiry is not what makes it fail.
    /// </summary>
    private static string SignedWithForeignKey(string audience, Dictionary<string, object> claims) =>
        new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = "DOS",
            Audience = audience,
            Claims = claims,
            Expires = DateTime.UtcNow.AddDays(30),
            SigningCredentials = new SigningCredentials(new ECDsaSecurityKey(ECDsa.Create(ECCurve.NamedCurves.nistP521)), SecurityAlgorithms.EcdsaSha512)
        });

    [Fact]
    public void NoLoginCache_GivesRalnerenTokenMissing()
    {
        // The path is checked first, so a wrong path fails the test before anything is read.
        Assert.StartsWith(_dataHome, RalnerenInfoAccess.LoginCacheXmlPath());

        var result = Authenticate();

        Assert.Equal(AuthenticationErrorType.RalnerenTokenMissing, result.ErrorType);
        Assert.Null(result.IsTrial);
        // With no cache the bearer token is empty rather than null.
        Assert.Equal(string.Empty, AuthenticationService.BearerToken);
    }

    [Fact]
    public void CachedTokenThatFailsVerification_IsTheBearerTokenButGivesUnknownError()
    {
        var path = RalnerenInfoAccess.LoginCacheXmlPath();
        Assert.StartsWith(_dataHome, path);
        var token = SignedWithForeignKey("https://api.lightdesign.example", new() { ["fingerprint"] = "machine-1", ["refreshtoken"] = "r" });
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // The cache file holds the token in a LoginCache/Token element.
        new XDocument(new XElement("LoginCache", new XElement("Token", token))).Save(path);

        var result = Authenticate();

        // The cached token still becomes the bearer token even though it fails verification.
        Assert.Equal(token, AuthenticationService.BearerToken);
        Assert.Equal(AuthenticationErrorType.Unknown, result.ErrorType);
        Assert.Contains("RalneRen token is invalid", result.ErrorMessage);
        Assert.Null(result.IsTrial);
    }

    [Fact]
    public async Task LicenceTokenSignedWithAnotherKey_IsRejected()
    {
        // The trial flag, the end date a year ahead and the fingerprint are all well-formed, so
        // only the signature can make the licence fail.
        var token = SignedWithForeignKey(RevitTokenConstants.Audience, new()
        {
            [RevitTokenConstants.ContractIsTrialClaim] = false,
            [RevitTokenConstants.ContractEndDateClaim] = DateTime.UtcNow.AddYears(1).ToString("O"),
            [RevitTokenConstants.FingerprintClaim] = "machine-1"
        });

        var license = await AuthenticationService.ReadRevitPluginLicenseAsync(token);

        // A rejected licence leaves both the trial flag and the end date null.
        Assert.Null(license.IsTrial);
        Assert.Null(license.ContractEndDate);
        Assert.Contains("Licence token is invalid", license.ErrorMessage);
    }
}
