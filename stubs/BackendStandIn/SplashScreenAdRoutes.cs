// Stands in for the backend's splash-screen ads (v1 SplashScreenAds, SplashScreenAdFiles and
// SplashScreenAdStatistics routes of the 005 client): a plain in-memory store. Saving an ad
// without id creates it at revision 1, saving it again (or one of its image files) raises the
// revision. Active ads are those Running inside their date range; a client request is answered
// against the ads it lists as known, as the news feed is (New/Update carry the image for the
// request's lcid, else the ad's default lcid). Unknown ads, files and records get 404.
using System.Collections.Concurrent;
using System.Text.Json.Serialization;
using WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;
using WelnoFen.Data.Domain.Modules.SplashScreenAds;
using static BackendStandIn.BackendRoutes;

namespace BackendStandIn;

internal static class SplashScreenAdRoutes
{
    private sealed record ImageFile(byte[] Bytes, string ContentType);

    // One impression or click; on the wire both have this shape.
    private sealed record AdEvent(string Id, string AdId, DateTime Date, string? DxInstanceId, string? DxVersion,
        string? AppName, string? AppVersion, string? Sector, [property: JsonIgnore] bool IsClick);

    public static void MapSplashScreenAds(this WebApplication app)
    {
        var ads = new ConcurrentDictionary<string, SplashScreenAd>();
        var files = new ConcurrentDictionary<(string AdId, int Lcid), ImageFile>();
        var events = new ConcurrentDictionary<string, AdEvent>();

        IResult NoAd(string? id) => Fail(404, $"No splash-screen ad '{id}'.");

        IEnumerable<SplashScreenAd> Active() => ads.Values.Where(ad =>
            ad.AdState == AdState.Running && ad.StartDate <= DateTime.UtcNow && DateTime.UtcNow <= ad.EndDate);

        AdResponse Answer(SplashScreenAd ad, AdResponseAction action, int lcid)
        {
            var answer = new AdResponse { Id = ad.Id, Revision = ad.Revision, ResponseAction = action };
            if (action is AdResponseAction.Ok)
                return answer;
            var image = files.GetValueOrDefault((ad.Id, lcid)) ?? files.GetValueOrDefault((ad.Id, ad.DefaultLcid));
            answer.ImageBase64 = image is null ? null! : Convert.ToBase64String(image.Bytes);
            answer.ClickLink = (ad.Details.Find(d => d.Lcid == lcid) ?? ad.Details.Find(d => d.Lcid == ad.DefaultLcid))?.ClickLink!;
            return answer;
        }

        app.MapGet("/v1/SplashScreenAds/GetExistsById", (string? id) => id is not null && ads.ContainsKey(id) ? Results.Ok() : NoAd(id));
        app.MapGet("/v1/SplashScreenAds/GetById", (string? id) => id is not null && ads.TryGetValue(id, out var ad) ? Json(ad) : NoAd(id));
        app.MapGet("/v1/SplashScreenAds/GetAll", () => Json(ads.Values));
        app.MapGet("/v1/SplashScreenAds/GetAllActive", () => Json(Active()));

        app.MapPost("/v1/SplashScreenAds/PostRequest", async (HttpRequest request) =>
        {
            var adsRequest = await ReadAsync<AdsRequest>(request);
            if (adsRequest is null)
                return Fail(400, "No ads request in the body.");
            var known = (adsRequest.KnownAds ?? []).DistinctBy(k => k.Id).ToDictionary(k => k.Id, k => k.Revision);
            var active = Active().ToList();
            return Json(active
                .Select(ad => Answer(ad, !known.TryGetValue(ad.Id, out var revision) ? AdResponseAction.New
                    : revision == ad.Revision ? AdResponseAction.Ok : AdResponseAction.Update, adsRequest.Lcid))
                .Concat(known.Where(k => active.TrueForAll(ad => ad.Id != k.Key))
                    .Select(k => new AdResponse { Id = k.Key, Revision = k.Value, ResponseAction = AdResponseAction.Delete })));
        });

        app.MapPost("/v1/SplashScreenAds/PostSave", async (HttpRequest request) =>
        {
            var ad = await ReadAsync<SplashScreenAd>(request);
            if (string.IsNullOrWhiteSpace(ad?.AdName) || ad.EndDate < ad.StartDate)
                return Fail(400, "An ad needs a name and an end date not before its start date.");
            if (string.IsNullOrEmpty(ad.Id))
            {
                ad.Id = Guid.NewGuid().ToString("N");
                ad.Revision = 1;
            }
            else if (ads.TryGetValue(ad.Id, out var stored))
                ad.Revision = stored.Revision + 1;
            else
                return NoAd(ad.Id);
            ads[ad.Id] = ad;
            return Json(ad.Id);
        });

        app.MapDelete("/v1/SplashScreenAds/DeleteById", (string? id) =>
        {
            if (id is null || !ads.TryRemove(id, out _))
                return NoAd(id);
            foreach (var key in files.Keys.Where(k => k.AdId == id))
                files.TryRemove(key, out _);
            foreach (var e in events.Values.Where(e => e.AdId == id))
                events.TryRemove(e.Id, out _);
            return Results.NoContent();
        });

        app.MapGet("/v1/SplashScreenAdFiles/GetExistsByIdAndLcid", (string id, int lcid) =>
            files.ContainsKey((id, lcid)) ? Json(true) : Fail(404, $"No image of ad '{id}' for lcid {lcid}."));
        app.MapGet("/v1/SplashScreenAdFiles/GetByIdAndLcid", (string id, int lcid) =>
            files.TryGetValue((id, lcid), out var file) ? Results.Bytes(file.Bytes, file.ContentType) : Fail(404, $"No image of ad '{id}' for lcid {lcid}."));

        app.MapPost("/v1/SplashScreenAdFiles/PostSave", async (string id, int lcid, HttpRequest request) =>
        {
            if (!ads.TryGetValue(id, out var ad))
                return NoAd(id);
            var image = request.HasFormContentType ? (await request.ReadFormAsync()).Files.GetFile("image") : null;
            if (image is not { Length: > 0 } || !image.ContentType.StartsWith("image/", StringComparison.Ordinal))
                return Fail(400, "The form needs an image file in the part \"image\".");
            using var bytes = new MemoryStream();
            await image.CopyToAsync(bytes);
            files[(id, lcid)] = new ImageFile(bytes.ToArray(), image.ContentType);
            ad.Revision++;
            return Results.StatusCode(201);
        });

        app.MapDelete("/v1/SplashScreenAdFiles/DeleteByIdAndLcid", (string id, int lcid) =>
            files.TryRemove((id, lcid), out _) ? Results.NoContent() : Fail(404, $"No image of ad '{id}' for lcid {lcid}."));

        IEnumerable<AdEvent> Events(string adId, bool isClick) =>
            events.Values.Where(e => e.AdId == adId && e.IsClick == isClick).OrderBy(e => e.Date);
        foreach (var (kind, isClick) in new[] { ("Click", true), ("Impression", false) })
        {
            app.MapGet($"/v1/SplashScreenAdStatistics/Get{kind}Count", (string adId) =>
                ads.ContainsKey(adId) ? Json(Events(adId, isClick).Count()) : NoAd(adId));
            app.MapGet($"/v1/SplashScreenAdStatistics/Get{kind}sByAdId", (string adId) =>
                ads.ContainsKey(adId) ? Json(Events(adId, isClick)) : NoAd(adId));
        }

        app.MapPost("/v1/SplashScreenAdStatistics/PostSave", async (HttpRequest request) =>
        {
            var statistics = await ReadAsync<AdStatisticsRequest>(request);
            if (statistics?.Impressions is null || statistics.Clicks is null)
                return Fail(400, "Ad statistics need impressions and clicks.");
            if (statistics.Impressions.Concat(statistics.Clicks).FirstOrDefault(e => e.AdId is null || !ads.ContainsKey(e.AdId)) is { } unknown)
                return NoAd(unknown.AdId);
            foreach (var (e, isClick) in statistics.Impressions.Select(e => (e, false)).Concat(statistics.Clicks.Select(e => (e, true))))
            {
                var id = Guid.NewGuid().ToString("N");
                events[id] = new AdEvent(id, e.AdId, e.DateUtc, statistics.InstanceId, statistics.DxVersion,
                    statistics.AppName, statistics.AppVersion, statistics.Sector, isClick);
            }
            return Json(statistics.InstanceId);
        });

        app.MapDelete("/v1/SplashScreenAdStatistics/DeleteById", (string id) =>
            events.TryRemove(id, out _) ? Results.NoContent() : Fail(404, $"No ad statistics record '{id}'."));
    }
}
