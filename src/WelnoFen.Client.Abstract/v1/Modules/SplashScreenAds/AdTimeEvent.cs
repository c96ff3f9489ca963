/*
 * Records when a given ad produced an event, as an ad id plus a UTC time.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;

public class AdTimeEvent
{
    public string AdId { get; set; }
    public DateTime DateUtc { get; set; }

    public AdTimeEvent()
    {
    }

    public AdTimeEvent(string adId, DateTime dateUtc)
    {
        AdId = adId;
        DateUtc = dateUtc;
    }
}
