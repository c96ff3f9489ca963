/*
 * Reports ad impressions and clicks for one installation and app, with language and an optional
 * sector. The three-argument constructor sets instance, version and language and creates empty
 * event lists. The other parameterized constructors reach it through a chain and then set their
 * extra fields.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;

public class AdStatisticsRequest
{
    public string? InstanceId { get; set; }
    public string DxVersion { get; set; }
    public string AppName { get; set; }
    public string AppVersion { get; set; }
    public int Lcid { get; set; }
    public string? Sector { get; set; }
    public ICollection<AdTimeEvent> Impressions { get; set; }
    public ICollection<AdTimeEvent> Clicks { get; set; }

    public AdStatisticsRequest()
    {
        Impressions = new List<AdTimeEvent>();
        Clicks = new List<AdTimeEvent>();
    }

    /// <summary>
    /// Apart from the parameterless constructor, this is the only one that allocates the lists.
    /// </summary>
    public AdStatisticsRequest(string? instanceId, string dxVersion, int lcid)
    {
        InstanceId = instanceId;
        DxVersion = dxVersion;
        Lcid = lcid;
        Impressions = new List<AdTimeEvent>();
        Clicks = new List<AdTimeEvent>();
    }

    public AdStatisticsRequest(string? instanceId, string dxVersion, string appName, string appVersion, int lcid)
        : this(instanceId, dxVersion, lcid)
    {
        AppName = appName;
        AppVersion = appVersion;
    }

    public AdStatisticsRequest(string? instanceId, string dxVersion, int lcid, string? sector)
        : this(instanceId, dxVersion, lcid)
    {
        Sector = sector;
    }

    /// <summary>
    /// Stores the given collection references in place of the empty lists, so a null argument
    /// leaves that property null.
    /// </summary>
    public AdStatisticsRequest(string? instanceId, string dxVersion, int lcid, ICollection<AdTimeEvent> impressions,
        ICollection<AdTimeEvent> clicks)
        : this(instanceId, dxVersion, lcid)
    {
        Impressions = impressions;
        Clicks = clicks;
    }

    /// <summary>
    /// Runs the collection constructor first and then sets Sector. Through the three-argument path
    /// alone, Sector stays null, whereas AdsRequest sets it to empty.
    /// </summary>
    public AdStatisticsRequest(string? instanceId, string dxVersion, int lcid, string? sector,
        ICollection<AdTimeEvent> impressions, ICollection<AdTimeEvent> clicks)
        : this(instanceId, dxVersion, lcid, impressions, clicks)
    {
        Sector = sector;
    }
}
