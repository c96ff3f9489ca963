/*
 * A Tracker subclass whose public properties describe one bridge session. The constructor copies
 * the service instance and session ids from the telemetry configuration and stamps StartedAt; the
 * caller sets everything else.
 */
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Enums;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

/// <summary>
/// Usage of one bridge session in Revit; every public property is sent as JSON.
/// </summary>
public class RalnerenBridgeForRevitTrackingModelV1 : Tracker
{
    public string? RevitPluginVersion { get; set; }
    public string? RevitVersion { get; set; }
    public string? RalnerenVersion { get; set; }
    /// <summary>
    /// All session fields are nullable and stay null until set.
    /// </summary>
    public RalnerenBridgeForRevitLicenseStatus? LicenseStatus { get; set; }
    public string? WindowsUserId { get; set; }
    public string? LdapUserId { get; set; }
    public string? RalnerenInstanceId { get; set; }
    public UserOperatingSystem? OperatingSystem { get; set; }
    public DateTime? ImportStartedAt { get; set; }
    public DateTime? ImportFinishedAt { get; set; }
    public RalnerenBridgeForRevitProcessStatus? ImportStatus { get; set; }

    public RalnerenBridgeForRevitTrackingModelV1(OtelCollectorHealthCheck otelCollectorHealthCheck, ILoggerFactory loggerFactory, DatahubTelemetryConfiguration configuration)
        : base(otelCollectorHealthCheck, loggerFactory, configuration)
    {
        ServiceInstanceId = configuration.ServiceInstanceId;
        SessionId = configuration.SessionId;
        // This is the UTC time of construction, not of the import, which has its own
        // ImportStartedAt and ImportFinishedAt.
        StartedAt = DateTime.UtcNow;
    }
}
