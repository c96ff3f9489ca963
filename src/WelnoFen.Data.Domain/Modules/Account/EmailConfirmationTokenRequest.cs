/*
 * Holds one confirmation token, which starts as an empty string rather than null.
 */
namespace WelnoFen.Data.Domain.Modules.Account;

public class EmailConfirmationTokenRequest
{
    public string Token { get; set; } = string.Empty;
}
