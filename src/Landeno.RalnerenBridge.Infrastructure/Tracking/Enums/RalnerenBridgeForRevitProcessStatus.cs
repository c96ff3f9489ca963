/*
 * Holds the three end states a tracked process can report.
 */
namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Enums;

public enum RalnerenBridgeForRevitProcessStatus
{
    Completed,
    Cancelled,
    Faulted
}
