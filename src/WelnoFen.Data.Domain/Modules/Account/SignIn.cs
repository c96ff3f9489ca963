/*
 * Carries sign-in credentials plus optional instance and fingerprint values. Each longer
 * constructor sets one more property, and any property it does not set stays null.
 */
namespace WelnoFen.Data.Domain.Modules.Account;

public class SignIn
{
    /// <summary>
    /// Leaves every property null so values can be assigned afterwards, for example through an
    /// object initialiser.
    /// </summary>
    public SignIn() { }

    public SignIn(string email, string password)
    {
        this.Email = email;
        this.Password = password;
    }

    public SignIn(string email, string password, string dxInstanceId)
    {
        this.Email = email;
        this.Password = password;
        this.DxInstanceId = dxInstanceId;
    }

    public SignIn(string email, string password, string dxInstanceId, string fingerprint)
    {
        this.Email = email;
        this.Password = password;
        this.DxInstanceId = dxInstanceId;
        this.Fingerprint = fingerprint;
    }

    public string? Email { get; set; }
    public string? Password { get; set; }
    public string? DxInstanceId { get; set; }
    public string? Fingerprint { get; set; }
}
