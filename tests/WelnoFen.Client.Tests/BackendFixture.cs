/*
 * Starts the backend web application in-process for the tests and gives them helpers to reach it.
 * The helpers provide clients, fresh accounts and tokens, and a GLDF zip whose signed token lists
 * every entry's SHA-256 so that a changed entry can be detected.
 */
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using BackendStandIn;
using Microsoft.AspNetCore.Builder;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using WelnoFen.Client.Rest;
using WelnoFen.Data.Domain.Modules.Account;

namespace WelnoFen.Client.Tests;

/// <summary>
/// The backend stand-in, started in-process on a free port.
/// </summary>
public sealed class BackendFixture : IAsyncLifetime
{
    public const string Password = "correct horse battery";

    private WebApplication _app = null!;

    public Uri BaseUri { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        // The application picks its own port, and the address is read back from Urls once it has
        // started.
        _app = StandInApp.Build(["0"]);
        await _app.StartAsync();
        // The trailing slash makes relative paths append to the address instead of replacing its
        // last segment.
        BaseUri = new Uri(_app.Urls.First() + "/");
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();

    /// <summary>
    /// A new client is made per call, and each is bound to the running application's address.
    /// </summary>
    public RestApiClient Client() => new("client", "secret") { BaseUri = BaseUri };

    public static SignUp SignUp(string email, string password = Password) => new()
    {
        Email = email, Password = password, GivenName = "Ada", LastName = "Lovelace", Company = "Example", Sector = "Design", Lcid = 1033,
    };

    /// <summary>Signs up a new account and returns its e-mail address.</summary>
    public static async Task<string> NewAccountAsync(RestApiClient client)
    {
        // A GUID in the address keeps accounts unique across the tests that share one backend.
        var email = $"{Guid.NewGuid():N}@example.com";
        Assert.Equal(SignUpStatus.AccountCreated, await client.Account.SignUpAsync(SignUp(email)));
        return email;
    }

    /// <summary>A token of a new account, logged in through v2.</summary>
    public static async Task<string> TokenAsync(RestApiClient client) =>
        (await client.Account.LoginAsync(new SignIn(await NewAccountAsync(client), Password))).Token!;

    /// <summary>
    /// A GLDF container signed as the validator reads it: ES256 over claims that list each entry's
    /// SHA-256, the public key in the header's "jwk"; tampered changes one entry after signing.
    /// </summary>
    public static byte[] SignedGldf(bool tampered)
    {
        var entries = new Dictionary<string, byte[]>
        {
            ["product.xml"] = Encoding.UTF8.GetBytes("<Root><Header/></Root>"),
            ["files/photo.jpg"] = [0xFF, 0xD8, 0xFF, 0xD9],
        };
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        // Only the public point is exported.
        var point = key.ExportParameters(false).Q;
        // The claims list each entry's SHA-256 as upper-case hex, 64 characters per digest. The
        // header carries the public key as a P-256 jwk, so the token can be checked against that
        // key.
        var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Claims = new Dictionary<string, object>
            {
                ["fileHashes"] = entries.ToDictionary(e => e.Key, e => Convert.ToHexString(SHA256.HashData(e.Value))),
                ["validTo"] = DateTime.UtcNow.AddYears(1).ToString("O"),
                ["productDataTimeCode"] = DateTime.UtcNow.AddDays(-1).ToString("O"),
                ["manufacturer"] = "Example Lights",
                ["ralnerenMemberId"] = "member-1",
                ["uniqueGldfId"] = "gldf-1",
                ["uniqueProductId"] = "product-1",
                ["authorizationKeyHash"] = "AB12",
            },
            AdditionalHeaderClaims = new Dictionary<string, object>
            {
                ["jwk"] = new Dictionary<string, string>
                {
                    ["kty"] = "EC", ["crv"] = "P-256", ["x"] = Base64UrlEncoder.Encode(point.X), ["y"] = Base64UrlEncoder.Encode(point.Y),
                },
            },
            SigningCredentials = new SigningCredentials(new ECDsaSecurityKey(key), SecurityAlgorithms.EcdsaSha256),
        });
        // The entry is changed after the token was signed, so the listed hash no longer matches
        // product.xml.
        if (tampered)
            entries["product.xml"] = Encoding.UTF8.GetBytes("<Root><Header/><Changed/></Root>");

        using var file = new MemoryStream();
        // The archive is disposed before ToArray, because ZipArchive writes the central directory
        // only on dispose.
        using (var zip = new ZipArchive(file, ZipArchiveMode.Create))
        {
            // The signature is stored as one more entry next to the entries it covers.
            foreach (var (name, bytes) in entries.Append(new("META-INF/signature.jwt", Encoding.UTF8.GetBytes(token))))
            {
                // Each entry stream is closed before the next entry is created, because Create
                // mode allows only one open entry at a time.
                using var stream = zip.CreateEntry(name).Open();
                stream.Write(bytes);
            }
        }
        return file.ToArray();
    }
}
