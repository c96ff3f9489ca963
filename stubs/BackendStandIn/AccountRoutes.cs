// Stands in for the backend's account service (v1 and v2 Account routes of the 005 client): a plain
// in-memory sign-in. Accounts are made by v2 sign-up and log in (v1 or v2) with their password;
// tokens are valid until logout, renewal or exchange. v2 tokens are opaque random strings; a v1
// sign-in gives a JWT of typ Refresh naming the account, as the client tells v1 tokens apart (signed
// with the stand-in's own key; nothing checks it), and WrappedToken exchanges it for a v2 token. v1
// takes the token in the query (UserInfo in the path), v2 in the DosUserAuthToken header; an unknown
// token gets 401.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using WelnoFen.Data.Domain.Modules.Account;
using SignInResult = WelnoFen.Data.Domain.Modules.Account.SignInResult;
using static BackendStandIn.BackendRoutes;

namespace BackendStandIn;

internal sealed record Account(string Password, UserInfo Info);

internal sealed class Accounts
{
    public const string TokenHeader = "DosUserAuthToken";
    public const string UnknownToken = "Unknown or expired token.";

    private readonly ConcurrentDictionary<string, Account> _byEmail = new(StringComparer.OrdinalIgnoreCase);
    private readonly ConcurrentDictionary<string, Account> _byToken = new(StringComparer.Ordinal);
    private readonly SigningCredentials _v1Signing =
        new(new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32)), SecurityAlgorithms.HmacSha256);

    public bool TryAdd(SignUp signUp) => _byEmail.TryAdd(signUp.Email, new Account(signUp.Password, new UserInfo
    {
        LdapId = Guid.NewGuid().ToString(),
        UserImageId = Guid.NewGuid().ToString("N"),
        Name = $"{signUp.GivenName} {signUp.LastName}".Trim(),
        Email = signUp.Email,
        Sector = signUp.Sector,
        GivenName = signUp.GivenName,
        LastName = signUp.LastName,
    }));

    public Account? ByEmail(string? email) => email is not null && _byEmail.TryGetValue(email, out var account) ? account : null;

    public Account? ByToken(string? token) => token is not null && _byToken.TryGetValue(token, out var account) ? account : null;

    public string Issue(Account account, bool v1 = false)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        if (v1)
            token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Claims = new Dictionary<string, object> { ["typ"] = "Refresh", ["sub"] = account.Info.Email, ["jti"] = token },
                SigningCredentials = _v1Signing,
            });
        _byToken[token] = account;
        return token;
    }

    public bool Revoke(string? token) => token is not null && _byToken.TryRemove(token, out _);
}

internal static class AccountRoutes
{
    // A 1x1 transparent PNG: every account's profile image.
    private static readonly byte[] ProfileImage = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII=");

    public static void MapAccounts(this WebApplication app, Accounts accounts)
    {
        async Task<IResult> Login(HttpRequest request, bool v1)
        {
            var signIn = await ReadAsync<SignIn>(request);
            var account = accounts.ByEmail(signIn?.Email);
            // 400 is what the client reads as invalid credentials.
            return account is null || account.Password != signIn!.Password
                ? Fail(400, "Unknown e-mail address or wrong password.")
                : Json(new SignInResult(accounts.Issue(account, v1), account.Info));
        }

        IResult Logout(string? token) => accounts.Revoke(token) ? Results.NoContent() : Fail(401, Accounts.UnknownToken);

        IResult WithAccount(string? token, Func<Account, IResult> answer) =>
            accounts.ByToken(token) is { } account ? answer(account) : Fail(401, Accounts.UnknownToken);

        IResult PortalUrl(string target, string? token) => WithAccount(token, _ =>
            Enum.TryParse<PortalTarget>(target, out var portalTarget) && Enum.IsDefined(portalTarget)
                ? Json($"https://portal.services.example/{portalTarget}?token={Uri.EscapeDataString(token!)}")
                : Fail(404, $"Unknown portal target '{target}'."));

        IResult Image(string imageId, string? token) => WithAccount(token, account =>
            account.Info.UserImageId == imageId ? Results.Bytes(ProfileImage, "image/png") : Fail(404, $"No profile image '{imageId}'."));

        IResult Renew(string? token) => WithAccount(token, account =>
        {
            accounts.Revoke(token);
            return Json(accounts.Issue(account));
        });

        foreach (var version in new[] { "v1", "v2" })
            app.MapPost($"/{version}/Account/PostLogin", (HttpRequest request) => Login(request, version == "v1"));

        app.MapPost("/v1/Account/PostLogout", (string? token) => Logout(token));
        app.MapGet("/v1/Account/UserInfo/{token}", (string token) => WithAccount(token, account => Json(account.Info)));
        app.MapGet("/v1/Account/GetIsTokenActive", (string? token) => Json(accounts.ByToken(token) is not null));
        app.MapGet("/v1/Account/PortalUrlWithToken/{target}", (string target, string? token) => PortalUrl(target, token));
        app.MapGet("/v1/Account/ProfileImage/{imageId}", (string imageId, string? token) => Image(imageId, token));

        app.MapPost("/v2/Account/PostLogout", ([FromHeader(Name = Accounts.TokenHeader)] string? token) => Logout(token));
        app.MapGet("/v2/Account/UserInfo", ([FromHeader(Name = Accounts.TokenHeader)] string? token) =>
            WithAccount(token, account => Json(account.Info)));
        app.MapGet("/v2/Account/GetIsTokenActive", ([FromHeader(Name = Accounts.TokenHeader)] string? token) =>
            Json(accounts.ByToken(token) is not null));
        app.MapGet("/v2/Account/PortalUrlWithToken/{target}", (string target, [FromHeader(Name = Accounts.TokenHeader)] string? token) =>
            PortalUrl(target, token));
        app.MapGet("/v2/Account/ProfileImage/{imageId}", (string imageId, [FromHeader(Name = Accounts.TokenHeader)] string? token) =>
            Image(imageId, token));

        app.MapPost("/v2/Account", async (HttpRequest request) =>
        {
            var signUp = await ReadAsync<SignUp>(request);
            SignUpStatus? refusal = signUp switch
            {
                null => SignUpStatus.IncompleteData,
                { Email: null or "" } or { Password: null or "" } or { GivenName: null or "" } or { LastName: null or "" } => SignUpStatus.IncompleteData,
                _ when !signUp.Email.Contains('@') => SignUpStatus.InvalidEmailAddress,
                _ when signUp.Password.Length < 8 => SignUpStatus.PasswordTooShort,
                _ => null,
            };
            // A refused sign-up answers 400 with the status name as a JSON string.
            if (refusal is not null)
                return Json(refusal.ToString(), 400);
            return accounts.TryAdd(signUp!) ? Results.StatusCode(201) : Fail(409, "An account with this e-mail address exists.");
        });

        // The client declares these two POST but sends them as GET; both are served.
        app.MapMethods("/v2/Account/RenewedToken", ["GET", "POST"], ([FromHeader(Name = Accounts.TokenHeader)] string? token) => Renew(token));
        app.MapMethods("/v2/Account/WrappedToken", ["GET", "POST"], ([FromHeader(Name = Accounts.TokenHeader)] string? token, string? fingerprint) =>
            IsClientBase64(fingerprint) ? Renew(token) : Fail(400, "The fingerprint is missing or not Base64."));

        app.MapPost("/v2/Account/EmailConfirmationTokenRequest", async (HttpRequest request) =>
        {
            var body = await ReadAsync<EmailConfirmationTokenRequest>(request);
            return WithAccount(body?.Token, _ => Results.NoContent());
        });
    }
}
