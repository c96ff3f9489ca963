/*
 * Registers the configured activity source with an always-on sampler and lets the caller add
 * instrumentation. It then adds an OTLP exporter that sends to the collector's v1/traces path.
 */
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using OpenTelemetry.Trace;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

public static class TracerProviderBuilderExtensions
{
    public static TracerProviderBuilder SetupTracing(this TracerProviderBuilder builder, DatahubTelemetryConfiguration configuration, Action<TracerProviderBuilder>? tracingInstrumentation = null)
    {
        _ = builder.AddSource(configuration.ActivitySourceName)
                   .SetSampler(new AlwaysOnSampler());
        tracingInstrumentation?.Invoke(builder);
        _ = builder.AddOtlpExporter(o => o.SetupOtlpExporterOptions(configuration, "traces"));

        Console.WriteLine($"{DateTime.UtcNow}: Tracing setup complete");

        return builder;
    }
}
