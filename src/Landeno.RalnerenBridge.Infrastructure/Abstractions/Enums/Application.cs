namespace Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums;

/// <summary>
/// Application that reports telemetry; its name is the service name and part of the remote
/// configuration path.
/// </summary>
public enum Application
{
    ForRevit
}
