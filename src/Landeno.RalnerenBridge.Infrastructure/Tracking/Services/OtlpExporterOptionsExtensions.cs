/*
 * Points an OTLP exporter at the collector host for one signal type. It uses HTTP protobuf, an
 * optional bearer token and an HttpClient factory that honours the configured proxy.
 */
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using OpenTelemetry.Exporter;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

public static class OtlpExporterOptionsExtensions
{
    public static void SetupOtlpExporterOptions(this OtlpExporterOptions otlpOptions, DatahubTelemetryConfiguration configuration, string suffix)
    {
        ArgumentNullException.ThrowIfNull(otlpOptions);
        ArgumentNullException.ThrowIfNull(configuration);

        // Query and fragment are dropped and a trailing slash is trimmed, so a host path of /otel/
        // with suffix "traces" becomes /otel/v1/traces.
        otlpOptions.Endpoint = new Uri(configuration.OtelHost.GetLeftPart(UriPartial.Path).TrimEnd('/') + $"/v1/{suffix}");
        otlpOptions.Protocol = OtlpExportProtocol.HttpProtobuf;
        otlpOptions.UserAgentProductIdentifier = configuration.ServiceInstanceId;
        // Without a token, Headers is left untouched and no Authorization header is added here.
        if (!string.IsNullOrEmpty(configuration.OtlpAuthToken))
        {
            otlpOptions.Headers = $"Authorization=Bearer {configuration.OtlpAuthToken}";
        }
        otlpOptions.HttpClientFactory = () =>
        {
            var socketsHandler = new SocketsHttpHandler
            {
                Proxy = configuration.Proxy,
                UseProxy = configuration.Proxy != null,
                PooledConnectionLifetime = TimeSpan.FromMinutes(5)
            };
            return new HttpClient(socketsHandler);
        };
    }
}
