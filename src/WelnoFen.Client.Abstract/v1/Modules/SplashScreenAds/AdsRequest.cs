/*
 * Asks for splash-screen ads for one installation and app, with language, an optional sector, and
 * the ads the caller already holds as id-and-revision pairs.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;

public class AdsRequest
{
    public string? InstanceId { get; set; }
    public string DxVersion { get; set; }
    public string AppName { get; set; }
    public string AppVersion { get; set; }
    public int Lcid { get; set; }
    public string? Sector { get; set; }
    public ICollection<KnownAd> KnownAds { get; set; }

    public AdsRequest()
    {
        KnownAds = new List<KnownAd>();
    }

    public AdsRequest(string? instanceId, string dxVersion, int lcid)
    {
        InstanceId = instanceId;
        DxVersion = dxVersion;
        Lcid = lcid;
        // Here Sector defaults to empty, while the parameterless constructor leaves it null.
        // Constructors that chain here and take a sector overwrite it, even with null.
        Sector = string.Empty;
        KnownAds = new List<KnownAd>();
    }

    public AdsRequest(string? instanceId, string dxVersion, string appName, string appVersion, int lcid)
        : this(instanceId, dxVersion, lcid)
    {
        AppName = appName;
        AppVersion = appVersion;
    }

    public AdsRequest(string? instanceId, string dxVersion, int lcid, string? sector)
        : this(instanceId, dxVersion, lcid)
    {
        Sector = sector;
    }

    public AdsRequest(string? instanceId, string dxVersion, int lcid, ICollection<KnownAd> knownAds)
        : this(instanceId, dxVersion, lcid)
    {
        // Stores the caller's collection reference in place of the empty list; passing null leaves
        // KnownAds null.
        KnownAds = knownAds;
    }

    /// <summary>
    /// Chains through the sector constructor, so both Sector and KnownAds come from the arguments.
    /// </summary>
    public AdsRequest(string? instanceId, string dxVersion, int lcid, string? sector, ICollection<KnownAd> knownAds)
        : this(instanceId, dxVersion, lcid, sector)
    {
        KnownAds = knownAds;
    }
}
