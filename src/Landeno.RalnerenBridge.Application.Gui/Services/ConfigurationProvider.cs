/*
 * Builds the Datahub telemetry settings for the add-in, one method per deployment environment.
 * Both methods fill the same fields: the application, the executing assembly's version, the
 * service instance id and the caller's bearer token. Both also hold the "Microsoft.AspNetCore",
 * "System" and "Microsoft" logger namespaces at Warning. They differ only in the deployment
 * environment and the overall Datahub log level, Debug versus Information.
 */
using Landeno.RalnerenBridge.Application.ViewModels;
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.Extensions.Logging;
using System.Reflection;

namespace Landeno.RalnerenBridge.Application.Gui.Services;

/// <summary>
/// Stateless: each call returns a new configuration object with its own level dictionary, so a
/// caller can change one result without affecting another.
/// </summary>
internal static class ConfigurationProvider
{

    /// <summary>
    /// Development settings: Debug-level export to Datahub, same noisy-namespace filters as
    /// production.
    /// </summary>
    internal static DatahubTelemetryConfiguration GetDevelopmentConfiguration(string bearerToken)
    {
        // Application type stays Production even in the development configuration; only the
        // deployment environment differs.
        var applicationType = Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums.ApplicationType.Production;
        // Only this value and the Debug log level below separate the development settings from the
        // production ones.
        var deploymentEnvironment = Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums.DeploymentEnvironment.Development;

        // Version comes out null when the executing assembly carries no version, because of the
        // null-conditional ToString.
        return new DatahubTelemetryConfiguration
        {
            Application = Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums.Application.ForRevit,
            Version = Assembly.GetExecutingAssembly().GetName().Version?.ToString(),
            ServiceInstanceId = RalnerenInfoAccess.GetInstanceId(),
            ApplicationType = applicationType,
            DeploymentEnvironment = deploymentEnvironment,
            OtlpAuthToken = bearerToken,
            DatahubLogLevel = LogLevel.Debug,
            SpecificLogLevels = new Dictionary<string, LogLevel>()
            {
                {
                    "Microsoft.AspNetCore",
                    LogLevel.Warning
                },
                {
                    "System",
                    LogLevel.Warning
                },
                {
                    "Microsoft",
                    LogLevel.Warning
                }
            }
        };
    }

    /// <summary>
    /// Production settings used by the host; logs at Information and above, with framework
    /// namespaces held at Warning.
    /// </summary>
    internal static DatahubTelemetryConfiguration GetProductionConfiguration(string bearerToken)
    {
        // HostConfiguration calls this method and then may set Proxy on the returned object, which
        // changes only that one instance.
        return new DatahubTelemetryConfiguration
        {
            Application = Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums.Application.ForRevit,
            Version = Assembly.GetExecutingAssembly().GetName().Version?.ToString(),
            ServiceInstanceId = RalnerenInfoAccess.GetInstanceId(),
            DeploymentEnvironment = Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums.DeploymentEnvironment.LiveProduction,
            ApplicationType = Landeno.RalnerenBridge.Infrastructure.Abstractions.Enums.ApplicationType.Production,
            OtlpAuthToken = bearerToken,
            DatahubLogLevel = LogLevel.Information,
            SpecificLogLevels = new Dictionary<string, LogLevel>()
            {
                {
                    "Microsoft.AspNetCore",
                    LogLevel.Warning
                },
                {
                    "System",
                    LogLevel.Warning
                },
                {
                    "Microsoft",
                    LogLevel.Warning
                }
            }
        };
    }
}
