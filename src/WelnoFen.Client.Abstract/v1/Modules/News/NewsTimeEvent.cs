/*
 * Records one event for a given news item and revision at a UTC time; the empty constructor leaves
 * every field at its default.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.News;

public class NewsTimeEvent
{
    public string NewsId { get; set; }
    public long Revision { get; set; }
    public DateTime DateUtc { get; set; }

    public NewsTimeEvent()
    {
    }

    public NewsTimeEvent(string newsId, long revision, DateTime dateUtc)
    {
        NewsId = newsId;
        Revision = revision;
        DateUtc = dateUtc;
    }
}
