using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

/// <summary>
/// Provides extension methods for configuring OpenTelemetry metrics with specific resource.
/// </summary>
public static class MeterProviderBuilderExtensions
{
    /// <summary>
    /// Configures the meter provider builder with OpenTelemetry metrics, including an OTLP exporter and specified
    /// meter name.
    /// </summary>
    /// <param name="builder">The OpenTelemetry meter provider builder to configure.</param>
    /// <param name="configuration">The telemetry configuration containing OTLP endpoint, authentication headers, and meter settings.</param>
    /// <param name="metricsInstrumentation">An optional action delegate that can be used to further configure the meter provider builder, such as adding
    /// instrumentation libraries. Can be null if no additional instrumentation is required.</param>
    /// <returns>The same builder instance configured with metrics collection and export.</returns>
    public static MeterProviderBuilder SetupMetrics(this MeterProviderBuilder builder,
        DatahubTelemetryConfiguration configuration,
        Action<MeterProviderBuilder> metricsInstrumentation = null)
    {
        // Only instruments from this meter name are collected. TraceBased exemplars are recorded
        // only for measurements taken inside a sampled trace.
        builder
            .AddMeter(configuration.MeterName)
            .SetExemplarFilter(ExemplarFilterType.TraceBased);

        if (metricsInstrumentation != null)
        {
            // Custom instrumentation runs before the exporter is added, so any meters it registers
            // are exported too.
            metricsInstrumentation(builder);
        }

        builder.AddOtlpExporter((otlpOptions, metricReaderOptions) =>
        {
            otlpOptions.SetupOtlpExporterOptions(configuration, "metrics");
            // Metrics are pushed every 5000 ms, that is 12 exports per minute.
            metricReaderOptions.PeriodicExportingMetricReaderOptions.ExportIntervalMilliseconds = 5000;
        });

        Console.WriteLine($"{DateTime.UtcNow}: Metrics setup complete");
        return builder;
    }
}
