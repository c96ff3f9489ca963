// Stands in for the backend's news feed (v1 News and NewsStatistics routes of the 005 client). The
// stand-in publishes two news items of its own (the client has no route that writes news) and
// syncs a request against the items it lists as known: an item not known is New, known at its
// revision Ok, known at another revision Update (New and Update carry the content), and a known id
// that is not published is Delete. Statistics are kept per news item; an unknown item gets 404.
using System.Collections.Concurrent;
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Data.Domain.Modules.News;
using static BackendStandIn.BackendRoutes;

namespace BackendStandIn;

internal static class NewsRoutes
{
    // The 006 KnownNews cannot be read back (its constructor takes "id" for NewsId), so the
    // request is read in this shape.
    private sealed record KnownItem(string NewsId, long Revision);

    private sealed record NewsSync(string? InstanceId, List<KnownItem>? KnownNews);

    public static void MapNews(this WebApplication app)
    {
        var published = new[]
        {
            new NewsResponseDto("stand-in-welcome", 1, NewsResponseAction.New)
            {
                IsLandenoNews = true, Subject = "Backend stand-in", Text = "News served by the local backend stand-in.",
            },
            new NewsResponseDto("stand-in-update", 3, NewsResponseAction.New)
            {
                IsLandenoNews = true, Subject = "Stand-in news, third revision", Text = "This item has been revised twice.",
            },
        }.ToDictionary(news => news.Id);
        foreach (var news in published.Values)
            news.CreatedUtc = news.PublishedUtc = news.LastChangeUtc = DateTime.UtcNow;
        var impressions = new ConcurrentQueue<NewsTimeEvent>();
        var clicks = new ConcurrentQueue<NewsTimeEvent>();

        NewsResponseDto Answer(NewsResponseDto news, NewsResponseAction action) => action is NewsResponseAction.Ok
            ? new NewsResponseDto(news.Id, news.Revision, action)
            : new NewsResponseDto(news.Id, news.Revision, action)
            {
                IsLandenoNews = news.IsLandenoNews, CreatedUtc = news.CreatedUtc, PublishedUtc = news.PublishedUtc,
                LastChangeUtc = news.LastChangeUtc, Subject = news.Subject, Text = news.Text, ClickLink = news.ClickLink,
            };

        app.MapPost("/v1/News/PostRequest", async (HttpRequest request) =>
        {
            var sync = await ReadAsync<NewsSync>(request);
            if (string.IsNullOrWhiteSpace(sync?.InstanceId))
                return Fail(400, "A news request needs an instance id.");
            var known = (sync.KnownNews ?? []).DistinctBy(k => k.NewsId).ToDictionary(k => k.NewsId, k => k.Revision);
            return Json(published.Values
                .Select(news => !known.TryGetValue(news.Id, out var revision) ? Answer(news, NewsResponseAction.New)
                    : revision == news.Revision ? Answer(news, NewsResponseAction.Ok)
                    : Answer(news, NewsResponseAction.Update))
                .Concat(known.Where(k => !published.ContainsKey(k.Key))
                    .Select(k => new NewsResponseDto(k.Key, k.Value, NewsResponseAction.Delete))));
        });

        app.MapPost("/v1/NewsStatistics/PostSave", async (HttpRequest request) =>
        {
            var statistics = await ReadAsync<NewsStatisticsRequest>(request);
            if (string.IsNullOrWhiteSpace(statistics?.InstanceId) || statistics.Impressions is null || statistics.Clicks is null)
                return Fail(400, "News statistics need an instance id, impressions and clicks.");
            if (statistics.Impressions.Concat(statistics.Clicks).FirstOrDefault(e => e.NewsId is null || !published.ContainsKey(e.NewsId)) is { } unknown)
                return Fail(404, $"No news item '{unknown.NewsId}'.");
            foreach (var impression in statistics.Impressions)
                impressions.Enqueue(impression);
            foreach (var click in statistics.Clicks)
                clicks.Enqueue(click);
            return Json(statistics.InstanceId);
        });
    }
}
