/*
 * Outcomes of a sign-in attempt; the default value is LoggedIn, so an unset result reads as
 * success.
 */
namespace WelnoFen.Data.Domain.Modules.Account;

public enum SignInStatus
    {
        LoggedIn,
        LoggedOut,
        InvalidCredentials,
        ServerError
    }
