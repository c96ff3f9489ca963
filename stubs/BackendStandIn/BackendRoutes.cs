// Stands in for the backend REST service that the client in 004/005/006 (WelnoFen.Client.Rest)
// calls, which cannot be had here: every route of that client, answered from what the stand-in is
// sent and kept in memory. By module: AccountRoutes.cs (sign-in, v1 and v2), LicenseRoutes.cs
// (every licence route, always refused), InsightRoutes.cs (service mode, country, brand motivation,
// KPI, followers, leads), NewsRoutes.cs, SplashScreenAdRoutes.cs, DxUrlRoutes.cs, GldfRoutes.cs.
// Wire conventions are the client's: camelCase JSON, enums as names, strings and booleans as JSON
// values with a json content type; failures carry their message as plain text.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace BackendStandIn;

public static class BackendRoutes
{
    internal static readonly JsonSerializerOptions Wire = new(JsonSerializerDefaults.Web)
    {
        Converters = { new JsonStringEnumConverter() },
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        // Computed members of the client's own types (AdResponse.Image) stay off the wire; this drops
        // anonymous types' members too, so answers are built from types with setters.
        IgnoreReadOnlyProperties = true,
    };

    public static WebApplication MapBackend(this WebApplication app)
    {
        var accounts = new Accounts();
        app.MapAccounts(accounts);
        app.MapLicences(accounts);
        app.MapInsights();
        app.MapNews();
        app.MapSplashScreenAds();
        app.MapDxUrls();
        app.MapGldfSignature();
        return app;
    }

    internal static IResult Json(object? value, int statusCode = StatusCodes.Status200OK) =>
        Results.Json(value, Wire, statusCode: statusCode);

    internal static IResult Fail(int statusCode, string message) =>
        Results.Text(message, "text/plain", statusCode: statusCode);

    /// <summary>The JSON body as T, or null when there is none or it does not read as T.</summary>
    internal static async Task<T?> ReadAsync<T>(HttpRequest request, JsonSerializerOptions? options = null) where T : class
    {
        try
        {
            return await request.ReadFromJsonAsync<T>(options ?? Wire);
        }
        catch (Exception e) when (e is JsonException or InvalidOperationException or NotSupportedException)
        {
            return null;
        }
    }

    /// <summary>DCF GUID hashes travel as hex, two digits a byte.</summary>
    internal static bool IsHex(string? value) =>
        value is { Length: > 0 } && value.Length % 2 == 0 && value.All(Uri.IsHexDigit);

    /// <summary>Whether the fingerprint decodes in the client's URL-safe Base64 form ('-' for '/', '_' for '+', no padding).</summary>
    internal static bool IsClientBase64(string? value)
    {
        if (string.IsNullOrWhiteSpace(value) || value.Length % 4 == 1)
            return false;
        var standard = value.Replace('-', '/').Replace('_', '+');
        return Convert.TryFromBase64String(standard.PadRight(standard.Length + (4 - standard.Length % 4) % 4, '='), new byte[value.Length], out _);
    }
}
