namespace Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums;

/// <summary>
/// Exported in lower case as the deployment.environment resource attribute.
/// </summary>
public enum DeploymentEnvironment
{
    Development,
    LiveProduction
}
