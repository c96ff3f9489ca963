using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Landeno.RalnerenBridge.Infrastructure.Abstractions;

/// <summary>
/// A tracking model that is queued with TryTrack and sent to the collector with TrySend.
/// </summary>
public interface ITracker
{
    string? ServiceInstanceId { get; set; }
    string? SessionId { get; set; }
    DateTime? StartedAt { get; set; }
    DateTime? FinishedAt { get; set; }

    Task<HealthStatus> CheckOtelCollectorHealthAsync();
    bool TryTrack();
    Task<bool> TrySend();
}
