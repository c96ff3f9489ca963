namespace Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums;

/// <summary>
/// Kind of build that reports telemetry.
/// </summary>
public enum ApplicationType
{
    Production
}
