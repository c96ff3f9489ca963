/*
 * Reports news impressions and clicks from one installation and user as lists of NewsTimeEvent
 * entries, with language and sector.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.News;

public class NewsStatisticsRequest
{
    public string InstanceId { get; set; }
    public string WindowsUserId { get; set; }
    public string DxVersion { get; set; }
    public string UserId { get; set; }
    public int Lcid { get; set; }
    public string Sector { get; set; }
    public ICollection<NewsTimeEvent> Impressions { get; set; }
    public ICollection<NewsTimeEvent> Clicks { get; set; }

    public NewsStatisticsRequest()
    {
        // Both lists start empty, so events can be added directly.
        Impressions = new List<NewsTimeEvent>();
        Clicks = new List<NewsTimeEvent>();
    }
}
