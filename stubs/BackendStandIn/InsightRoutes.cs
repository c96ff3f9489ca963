// Stands in for the backend's smaller v1 services that the 005 client calls: service mode (never
// on), geolocation (this machine's region), brand motivation (requests kept; brand info answered
// from them), KPIs (dispatched on "type", read strictly as that type's DTO, kept), followers (kept
// by installation) and leads (inquiries kept; a manufacturer's lead status exists once a follower
// or an inquiry has named its DCF GUID hash, and lists the contact countries its inquiries chose).
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;
using WelnoFen.Data.Domain.Modules.Follower;
using WelnoFen.Data.Domain.Modules.KPI;
using WelnoFen.Data.Domain.Modules.Leads;
using static BackendStandIn.BackendRoutes;

namespace BackendStandIn;

internal static class InsightRoutes
{
    // A KPI body must hold only the members of the type it names.
    private static readonly JsonSerializerOptions Strict = new(Wire)
    {
        IgnoreReadOnlyProperties = false,
        UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
    };

    public static void MapInsights(this WebApplication app)
    {
        var brandRequests = new ConcurrentQueue<BrandRequestDetails>();
        var kpis = new ConcurrentQueue<KPIBaseDto>();
        var followers = new ConcurrentDictionary<string, FollowerDto>();
        var inquiries = new ConcurrentQueue<InquiryDto>();

        app.MapGet("/v1/ServiceController/GetIsInServiceMode", () => Json(false));

        app.MapGet("/v1/Geolocation/country", () => Json(new Dictionary<string, string>
        {
            ["isoCode"] = RegionInfo.CurrentRegion.TwoLetterISORegionName, ["name"] = RegionInfo.CurrentRegion.EnglishName,
        }));

        app.MapPost("/v1/BrandMotivation", async (HttpRequest request) =>
        {
            var motivation = await ReadAsync<BrandMotivationRequest>(request);
            if (motivation?.Brands is not { Count: > 0 } brands || brands.Any(b => string.IsNullOrWhiteSpace(b.OriginalName) && string.IsNullOrWhiteSpace(b.EnteredName)))
                return Fail(400, "Every brand needs a name.");
            foreach (var brand in brands)
                brandRequests.Enqueue(brand);
            return Results.StatusCode(201);
        });

        app.MapGet("/v1/BrandMotivation/brandinfos", (string? brandName) => string.IsNullOrWhiteSpace(brandName)
            ? Fail(400, "brandName is missing.")
            : Json(brandRequests
                .Where(b => string.Equals(b.OriginalName, brandName, StringComparison.OrdinalIgnoreCase) || string.Equals(b.EnteredName, brandName, StringComparison.OrdinalIgnoreCase))
                .Select(b => string.IsNullOrWhiteSpace(b.OriginalName) ? b.EnteredName : b.OriginalName)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(name => new BrandInfo { BrandName = name })));

        app.MapPost("/v1/KPIs", async (HttpRequest request) =>
        {
            var body = await ReadAsync<JsonObject>(request);
            KPIBaseDto? kpi;
            try
            {
                kpi = body?["type"] is JsonValue type && type.TryGetValue<string>(out var name) && Enum.TryParse<KPIType>(name, out var kpiType)
                    ? kpiType switch
                    {
                        KPIType.BrandInteractions => body.Deserialize<BrandInteractionsDto>(Strict),
                        KPIType.BrandLogoImpressions => body.Deserialize<BrandLogoImpressionsDto>(Strict),
                        KPIType.ProjectState => body.Deserialize<ProjectStateDto>(Strict),
                        _ => null,
                    }
                    : null;
            }
            catch (JsonException e)
            {
                return Fail(400, e.Message);
            }

            IEnumerable<string>? hashes = kpi switch
            {
                BrandInteractionsDto interactions => interactions.Interactions.Select(i => i.DcfGuidHash),
                BrandLogoImpressionsDto impressions => impressions.Impressions.Select(i => i.DcfGuidHash),
                ProjectStateDto { Timestamp.Ticks: > 0 } state => state.Luminaires.Select(l => l.DcfGuidHash),
                _ => null,
            };
            if (hashes is null || !hashes.All(IsHex) || string.IsNullOrWhiteSpace(kpi!.Metadata?.InstanceId))
                return Fail(400, "Not a KPI of a known type, or one without instance id, timestamp or hex DCF GUID hashes.");
            kpis.Enqueue(kpi);
            return Results.StatusCode(201);
        });

        app.MapPost("/v1/Followers/PostSave", async (HttpRequest request) =>
        {
            var follower = await ReadAsync<FollowerDto>(request);
            if (string.IsNullOrWhiteSpace(follower?.InstanceId) || follower.DcfGuidHashes is null || !follower.DcfGuidHashes.All(IsHex))
                return Fail(400, "A follower needs an instance id and hex DCF GUID hashes.");
            followers[follower.InstanceId] = follower;
            return Json(follower.InstanceId);
        });

        LeadStatusDto LeadStatus(string hash)
        {
            var countries = inquiries.Where(i => string.Equals(i.DcfGuidHash, hash, StringComparison.OrdinalIgnoreCase))
                .Select(i => i.SelectedContactCountry).Where(c => !string.IsNullOrWhiteSpace(c)).Distinct().ToList();
            return new LeadStatusDto
            {
                DcfGuidHash = hash,
                Status = StatusType.IsAvailable,
                ContactCountries = countries,
                ContactCountryDefault = countries.FirstOrDefault()!,
                AvailableReasons = Enum.GetValues<Reason>(),
            };
        }

        IEnumerable<string> KnownManufacturers() => followers.Values.SelectMany(f => f.DcfGuidHashes)
            .Concat(inquiries.Select(i => i.DcfGuidHash))
            .Select(hash => hash.ToUpperInvariant())
            .Distinct();

        app.MapGet("/v1/Leads/LeadStatus", () => Json(KnownManufacturers().Select(LeadStatus)));

        app.MapGet("/v1/Leads/LeadStatus/{hash}", (string hash) => KnownManufacturers().Contains(hash.ToUpperInvariant())
            ? Json(LeadStatus(hash.ToUpperInvariant()))
            : Fail(404, $"No manufacturer with DCF GUID hash '{hash}'."));

        app.MapPost("/v1/Leads/Inquiries", async (HttpRequest request) =>
        {
            var inquiry = await ReadAsync<InquiryDto>(request);
            if (!IsHex(inquiry?.DcfGuidHash) || inquiry!.Email?.Contains('@') != true || inquiry.Products is null)
                return Fail(400, "An inquiry needs a hex DCF GUID hash, an e-mail address and its products.");
            inquiries.Enqueue(inquiry);
            return Results.StatusCode(201);
        });
    }
}
