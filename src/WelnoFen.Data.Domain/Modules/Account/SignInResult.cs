/*
 * Describes the outcome of a sign-in as a status, an optional token and user details. Every
 * constructor chains to the status constructor, which assigns a fresh UserInfo before any token or
 * supplied UserInfo is set.
 */
namespace WelnoFen.Data.Domain.Modules.Account;

public class SignInResult
{
    public SignInResult() : this(SignInStatus.LoggedOut) { }

    public SignInResult(SignInStatus signInStatus)
    {
        this.SignInStatus = signInStatus;
        this.UserInfo = new();
    }

    /// <summary>
    /// A token on its own gives status LoggedIn with an empty UserInfo.
    /// </summary>
    public SignInResult(string token) : this(SignInStatus.LoggedIn)
    {
        this.Token = token;
    }

    public SignInResult(string token, UserInfo userInfo) : this(SignInStatus.LoggedIn)
    {
        this.Token = token;
        this.UserInfo = userInfo;
    }

    /// <summary>
    /// Preset results, each a single object shared by every reference to it.
    /// </summary>
    public static readonly SignInResult LoggedOut = new(SignInStatus.LoggedOut);
    public static readonly SignInResult InvalidCredentials = new(SignInStatus.InvalidCredentials);
    public static readonly SignInResult ServerError = new(SignInStatus.ServerError);

    public SignInStatus SignInStatus { get; set; }

    public string? Token { get; set; }

    public UserInfo UserInfo { get; set; }
}
