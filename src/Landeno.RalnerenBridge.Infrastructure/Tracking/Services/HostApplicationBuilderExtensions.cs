using System.ComponentModel.DataAnnotations;
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using OpenTelemetry.Metrics;
using OpenTelemetry.Resources;
using OpenTelemetry.Trace;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

public static class HostApplicationBuilderExtensions
{
    /// <summary>
    /// Sets up logs, traces and metrics to the Datahub collector. The configuration object is
    /// updated in place: first from the "Datahub" configuration section, then from the remote
    /// configuration. An invalid result throws <see cref="DatahubTelemetryInitialisationException"/>.
    /// </summary>
    public static HostApplicationBuilder SetupDatahubTelemetry(this HostApplicationBuilder builder,
        DatahubTelemetryConfiguration configuration,
        Action<TracerProviderBuilder>? tracingInstrumentation = null,
        Action<MeterProviderBuilder>? metricsInstrumentation = null)
    {
        ArgumentNullException.ThrowIfNull(configuration);

        builder.Configuration.GetSection("Datahub").Bind(configuration);
        Apply(RemoteConfigCheck.GetRemoteConfigOrDefault(configuration), configuration);

        var validationResults = new List<ValidationResult>();
        if (!Validator.TryValidateObject(configuration, new ValidationContext(configuration), validationResults, true))
        {
            new ValidationException("The Datahub telemetry configuration is invalid.").TerminatingException(validationResults);
        }

        var resourceBuilder = ResourceBuilder.CreateDefault().Configure(configuration);
        builder.Logging.SetupLogging(configuration,
            [sp => new CustomAttributesProcessor(sp.GetRequiredService<ICustomAttributesProvider>())],
            resourceBuilder);
        builder.Services.AddOpenTelemetry()
            .WithTracing(tracing => tracing.SetResourceBuilder(resourceBuilder).SetupTracing(configuration, tracingInstrumentation))
            .WithMetrics(metrics => metrics.SetResourceBuilder(resourceBuilder).SetupMetrics(configuration, metricsInstrumentation!));

        builder.Services.AddSingleton(configuration);
        builder.Services.AddSingleton<ICustomAttributesProvider, CustomAttributesProviderAppLevel>();
        builder.Services.AddSingleton<OtelCollectorHealthCheck>();
        // The host is built but never started, so the hosted service that creates the tracer and
        // meter providers never runs: they are created before the first meter or activity is handed
        // out, or nothing would listen to them.
        builder.Services.AddSingleton(sp =>
        {
            _ = sp.GetRequiredService<TracerProvider>();
            _ = sp.GetRequiredService<MeterProvider>();
            return new InstrumentationSource(configuration);
        });

        return builder;
    }

    private static void Apply(DatahubTelemetryConfigurationOverride? remote, DatahubTelemetryConfiguration configuration)
    {
        if (remote is null)
            return;

        configuration.DatahubLogLevel = remote.DatahubLogLevel ?? configuration.DatahubLogLevel;
        configuration.SpecificLogLevels = remote.SpecificLogLevels ?? configuration.SpecificLogLevels;
        configuration.OtelHost = remote.OtelHost ?? configuration.OtelHost;
        configuration.OtelCollectorHealthCheckEndpoint = remote.OtelCollectorHealthCheckEndpoint ?? configuration.OtelCollectorHealthCheckEndpoint;
        configuration.UseFilePersistence = remote.UseFilePersistence ?? configuration.UseFilePersistence;
    }
}
