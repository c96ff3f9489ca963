// Stands in for the Datahub telemetry collector (OpenTelemetry collector and its remote
// configuration service), under /collector: the health endpoint, OTLP over HTTP for logs, traces
// and metrics (bodies kept in memory, readable at GET /collector/received/{signal}) and the remote
// configuration (none until one is stored with PUT on the same route).
using System.Collections.Concurrent;

namespace BackendStandIn;

public static class CollectorRoutes
{
    public static WebApplication MapCollector(this WebApplication app)
    {
        var received = new ConcurrentDictionary<string, ConcurrentQueue<byte[]>>();
        var remoteConfigs = new ConcurrentDictionary<string, string>();
        var collector = app.MapGroup("/collector");

        collector.MapGet("/health", () => Results.Ok(new { status = "Server available" }));

        foreach (var signal in new[] { "logs", "traces", "metrics" })
        {
            var bodies = received.GetOrAdd(signal, _ => new ConcurrentQueue<byte[]>());
            collector.MapPost($"/v1/{signal}", async (HttpRequest request) =>
            {
                using var body = new MemoryStream();
                await request.Body.CopyToAsync(body);
                bodies.Enqueue(body.ToArray());
                // An empty Export*ServiceResponse: everything was accepted.
                return Results.Bytes(Array.Empty<byte>(), "application/x-protobuf");
            });
        }

        collector.MapGet("/received/{signal}", (string signal) =>
            Results.Ok(received.TryGetValue(signal, out var bodies) ? bodies.ToArray() : []));

        collector.MapGet("/v1/RemoteConfig/{application}/{instanceId}", (string application, string instanceId) =>
            remoteConfigs.TryGetValue($"{application}/{instanceId}", out var json)
                ? Results.Text(json, "application/json")
                : Results.NotFound());

        collector.MapPut("/v1/RemoteConfig/{application}/{instanceId}", async (string application, string instanceId, HttpRequest request) =>
        {
            using var reader = new StreamReader(request.Body);
            remoteConfigs[$"{application}/{instanceId}"] = await reader.ReadToEndAsync();
            return Results.NoContent();
        });

        return app;
    }
}
