using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using Microsoft.Extensions.Logging;
using OpenTelemetry;
using OpenTelemetry.Logs;
using OpenTelemetry.Resources;
using System.Runtime.CompilerServices;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

/// <summary>
/// Provides extension methods for configuring OpenTelemetry logging with specific resource.
/// </summary>
public static class LoggingBuilderExtensions
{
    /// <summary>
    /// Configures OpenTelemetry logging for the application using the specified logging builder and telemetry
    /// configuration.
    /// </summary>
    /// <remarks>This method sets up structured logging with OpenTelemetry, allowing logs to be exported to
    /// compatible observability backends. It is typically called during application startup to ensure all logs are
    /// captured according to the provided configuration.</remarks>
    /// <param name="builder">The logging builder to configure with OpenTelemetry support. Cannot be null.</param>
    /// <param name="configuration">The telemetry configuration settings that define logging behavior and exporter options. Cannot be null.</param>
    /// <param name="logProcessors">An optional collection of log processors to add to the OpenTelemetry pipeline.</param>
    /// <param name="resourceBuilder">An optional resource builder to specify resource attributes for telemetry data.</param>
    /// <param name="memberName">Optional. The name of the member function that invokes this.</param>
    public static void SetupLogging(
        this ILoggingBuilder builder,
        DatahubTelemetryConfiguration configuration,
        ICollection<Func<IServiceProvider, BaseProcessor<LogRecord>>> logProcessors = null,
        ResourceBuilder resourceBuilder = null,
        [CallerMemberName] string memberName = "")
    {
        // The builder itself is not checked here; configuration is dereferenced both inside the
        // callback and below, so it is validated up front.
        ArgumentNullException.ThrowIfNull(configuration);

        builder.AddOpenTelemetry(logging =>
        {
            if (resourceBuilder is not null)
            {
                logging.SetResourceBuilder(resourceBuilder);
            }

            // The formatted message and scopes are exported alongside the structured attributes.
            logging.IncludeFormattedMessage = true;
            logging.IncludeScopes = true;

            if (logProcessors != null)
            {
                // Processors are added in collection order, and all of them run before the
                // exporter registered after this loop, so enrichment such as custom attributes is
                // present in exported records.
                foreach (var processor in logProcessors)
                {
                    logging.AddProcessor(processor);
                }
            }

            // Configure the exporter
            logging.AddOtlpExporter(o =>
                o.SetupOtlpExporterOptions(configuration, "logs"));
        });

        // Configure the general and the specific log levels.
        builder.SetMinimumLevel(configuration.DatahubLogLevel);

        // Per-category filters override the global minimum level for matching category prefixes,
        // so a category can be made more or less verbose than the default.
        foreach (var kvp in configuration.SpecificLogLevels)
        {
            builder.AddFilter(kvp.Key, kvp.Value);
        }

        Console.WriteLine($"{DateTime.UtcNow}: Logging setup complete in {memberName}");
    }
}
