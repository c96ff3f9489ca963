/*
 * One splash-screen ad returned to the client, with its revision, the action to apply, its image
 * and a click link.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;

public class AdResponse
{
    public string Id { get; set; }
    public int Revision { get; set; }
    public AdResponseAction ResponseAction { get; set; }
    public string ImageBase64 { get; set; }
    /// <summary>
    /// Null for empty or whitespace text; otherwise decoded on every read, throwing FormatException
    /// on bad Base64.
    /// </summary>
    public byte[] Image => string.IsNullOrWhiteSpace(ImageBase64) ? null : Convert.FromBase64String(ImageBase64);
    public string ClickLink { get; set; }
}
