/*
 * Identifies one ad the client already holds by id and revision; it has no parameterless
 * constructor.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;

public class KnownAd
{
    public string Id { get; set; }
    public int Revision { get; set; }

    public KnownAd(string id, int revision)
    {
        Id = id;
        Revision = revision;
    }
}
