using System.ComponentModel.DataAnnotations;
using System.Net;
using Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Infrastructure.Abstractions;

/// <summary>
/// Telemetry settings. The endpoints default to placeholder hosts; the "Datahub" configuration
/// section and the remote configuration override them.
/// </summary>
public class DatahubTelemetryConfiguration
{
    public Enums.Application Application { get; set; }

    [Required(AllowEmptyStrings = true)]
    public string? Version { get; set; }

    [Required(AllowEmptyStrings = true)]
    public string? ServiceInstanceId { get; set; }

    public ApplicationType ApplicationType { get; set; }
    public DeploymentEnvironment DeploymentEnvironment { get; set; }
    public string? OtlpAuthToken { get; set; }
    public LogLevel DatahubLogLevel { get; set; } = LogLevel.Information;
    public Dictionary<string, LogLevel> SpecificLogLevels { get; set; } = [];
    public IWebProxy? Proxy { get; set; }

    [Required]
    public string MeterName { get; set; } = "Landeno.RalnerenBridge";

    [Required]
    public string ActivitySourceName { get; set; } = "Landeno.RalnerenBridge";

    /// <summary>
    /// OTLP over HTTP: logs, metrics and traces go to {OtelHost}/v1/{signal}.
    /// </summary>
    [Required]
    public Uri OtelHost { get; set; } = new("https://otel.datahub.example/");

    [Required]
    public Uri OtelCollectorHealthCheckEndpoint { get; set; } = new("https://otel.datahub.example/health");

    /// <summary>
    /// Base address of the remote configuration; must end with '/'.
    /// </summary>
    [Required]
    public Uri RemoteConfigEndpoint { get; set; } = new("https://config.datahub.example/");

    [Required(AllowEmptyStrings = true)]
    public string? SessionId { get; set; } = Guid.NewGuid().ToString();

    public bool UseFilePersistence { get; set; }

    /// <summary>
    /// Where messages wait while the collector cannot be reached; used only with
    /// UseFilePersistence.
    /// </summary>
    public DirectoryInfo? OfflineStorageDirectory { get; set; } = new(Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Landeno.RalnerenBridge", "Telemetry"));
}
