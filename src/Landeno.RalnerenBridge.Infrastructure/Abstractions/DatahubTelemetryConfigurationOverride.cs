using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Infrastructure.Abstractions;

/// <summary>
/// Settings served by the remote configuration for one service instance; each value that is set
/// replaces the local one.
/// </summary>
public class DatahubTelemetryConfigurationOverride
{
    public LogLevel? DatahubLogLevel { get; set; }
    public Dictionary<string, LogLevel>? SpecificLogLevels { get; set; }
    public Uri? OtelHost { get; set; }
    public Uri? OtelCollectorHealthCheckEndpoint { get; set; }
    public bool? UseFilePersistence { get; set; }
}
