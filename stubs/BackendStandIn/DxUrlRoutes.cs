// Stands in for the backend's localised link registry (v1 DxUrls and Counters/DxUrl routes of the
// 005 client): an in-memory CRUD store. An entry needs a DxUrlId and an absolute URL; there is one
// entry per DxUrlId and lcid (409 for a second one, or for a new entry with a taken id); an
// unknown id gets 404. The list filters on dxUrlId and pages with pageSize/pageNumber (from 1;
// empty values mean no paging).
using WelnoFen.Data.Domain.Modules.RalnerenUrl;
using static BackendStandIn.BackendRoutes;

namespace BackendStandIn;

internal static class DxUrlRoutes
{
    public static void MapDxUrls(this WebApplication app)
    {
        var urls = new Dictionary<string, DxUrl>();
        var gate = new Lock();

        IResult NotFound(string id) => Fail(404, $"No DxUrl '{id}'.");

        bool IsValid(DxUrl? url) => !string.IsNullOrWhiteSpace(url?.DxUrlId) && Uri.TryCreate(url.Url, UriKind.Absolute, out _);

        bool Collides(DxUrl url) => urls.Values.Any(other => other.Id != url.Id && other.Lcid == url.Lcid
            && string.Equals(other.DxUrlId, url.DxUrlId, StringComparison.OrdinalIgnoreCase));

        app.MapGet("/v1/Counters/DxUrl", () =>
        {
            lock (gate)
                return Json((long)urls.Count);
        });

        app.MapGet("/v1/DxUrls/{id}", (string id) =>
        {
            lock (gate)
                return urls.TryGetValue(id, out var url) ? Json(url) : NotFound(id);
        });

        app.MapGet("/v1/DxUrls", (string? dxUrlId, string? pageSize, string? pageNumber) =>
        {
            int? Page(string? value) => string.IsNullOrEmpty(value) ? null : int.TryParse(value, out var number) && number > 0 ? number : -1;
            var (size, number) = (Page(pageSize), Page(pageNumber));
            if (size < 0 || number < 0)
                return Fail(400, "pageSize and pageNumber must be positive numbers.");
            lock (gate)
            {
                var found = urls.Values
                    .Where(url => dxUrlId is null || string.Equals(url.DxUrlId, dxUrlId, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(url => url.DxUrlId, StringComparer.OrdinalIgnoreCase).ThenBy(url => url.Lcid);
                return Json(size is null ? found.ToList() : found.Skip(((number ?? 1) - 1) * size.Value).Take(size.Value).ToList());
            }
        });

        app.MapPost("/v1/DxUrls", async (HttpRequest request) =>
        {
            var url = await ReadAsync<DxUrl>(request);
            if (!IsValid(url))
                return Fail(400, "A DxUrl needs a DxUrlId and an absolute URL.");
            lock (gate)
            {
                url!.Id = string.IsNullOrEmpty(url.Id) ? Guid.NewGuid().ToString("N") : url.Id;
                if (urls.ContainsKey(url.Id) || Collides(url))
                    return Fail(409, $"A DxUrl with id '{url.Id}' or for '{url.DxUrlId}' and lcid {url.Lcid} exists.");
                urls[url.Id] = url;
                return Json(url, 201);
            }
        });

        app.MapPut("/v1/DxUrls/{id}", async (string id, HttpRequest request) =>
        {
            var url = await ReadAsync<DxUrl>(request);
            if (!IsValid(url))
                return Fail(400, "A DxUrl needs a DxUrlId and an absolute URL.");
            lock (gate)
            {
                if (!urls.ContainsKey(id))
                    return NotFound(id);
                url!.Id = id;
                if (Collides(url))
                    return Fail(409, $"Another DxUrl for '{url.DxUrlId}' and lcid {url.Lcid} exists.");
                urls[id] = url;
                return Results.NoContent();
            }
        });

        app.MapDelete("/v1/DxUrls/{id}", (string id) =>
        {
            lock (gate)
                return urls.Remove(id) ? Results.NoContent() : NotFound(id);
        });
    }
}
