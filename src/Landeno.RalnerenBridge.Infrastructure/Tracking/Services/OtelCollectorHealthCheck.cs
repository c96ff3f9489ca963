/*
 * Reports whether an OpenTelemetry collector endpoint answers an HTTP GET, as a health check that
 * can be called repeatedly. The constructor builds one HttpClient, routed through the configured
 * proxy when one is set. Every check reuses that client, and Dispose releases it. The constructor
 * also starts a first check and writes its description to the console. CheckHealthAsync maps a
 * success status to Healthy, and a failure status, connection error or timeout to Unhealthy.
 */
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

public sealed class OtelCollectorHealthCheck : IHealthCheck, IDisposable
{
    private readonly DatahubTelemetryConfiguration _configuration;
    private HttpClient _httpClient;

    public OtelCollectorHealthCheck(DatahubTelemetryConfiguration configuration)
    {
        _configuration = configuration;
        // Pooled connections are recycled every five minutes, so the long-lived client picks up
        // DNS changes.
        var socketsHandler = new SocketsHttpHandler
        {
            Proxy = configuration.Proxy,
            UseProxy = configuration.Proxy != null,
            PooledConnectionLifetime = TimeSpan.FromMinutes(5)
        };
        _httpClient = new HttpClient(socketsHandler, disposeHandler: true)
        {
            Timeout = TimeSpan.FromSeconds(5)
        };
        // Not awaited, so construction returns at once and the first check runs in the background;
        // its own catch keeps failures from escaping.
        LogInitialHealthAsync();
    }

    public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken)
    {
        try
        {
            var response = await _httpClient
                .GetAsync(_configuration.OtelCollectorHealthCheckEndpoint, cancellationToken)
                .ConfigureAwait(false);

            return response.IsSuccessStatusCode
                ? HealthCheckResult.Healthy($"OTEL Collector is reachable at {_configuration.OtelCollectorHealthCheckEndpoint}")
                : HealthCheckResult.Unhealthy($"OTEL Collector returned status code {response.StatusCode}");
        }
        catch (HttpRequestException httpEx)
        {
            return HealthCheckResult.Unhealthy(
                $"Failed to connect to OTEL Collector at {_configuration.OtelCollectorHealthCheckEndpoint}",
                httpEx);
        }
        catch (TaskCanceledException cancelEx)
        {
            // HttpClient throws this when its 5-second Timeout passes, and also when the caller's
            // token is cancelled; both are reported as a timeout.
            return HealthCheckResult.Unhealthy(
                $"Health check timed out for OTEL Collector at {_configuration.OtelCollectorHealthCheckEndpoint}",
                cancelEx);
        }
    }

    private async Task LogInitialHealthAsync()
    {
        try
        {
            var result = await CheckHealthAsync(new HealthCheckContext(), CancellationToken.None).ConfigureAwait(false);
            Console.WriteLine($"{DateTime.UtcNow}: OtelCollector initial health check — {result.Description}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"{DateTime.UtcNow}: OtelCollector initial health check failed — {ex.Message}");
        }
    }

    public void Dispose()
    {
        _httpClient.Dispose();
    }
}
