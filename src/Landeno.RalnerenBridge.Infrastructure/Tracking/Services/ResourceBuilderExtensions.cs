/*
 * Adds service identity to an OpenTelemetry resource. AddService sets the name, version and
 * instance id. AddAttributes repeats the instance id and version alongside the session id and the
 * lower-cased deployment environment. The compiler fills in the caller's member name, which is
 * logged to show where setup ran, and the same builder is returned for chaining.
 */
using System.Runtime.CompilerServices;
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using OpenTelemetry.Resources;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

public static class ResourceBuilderExtensions
{
    public static ResourceBuilder Configure(
        this ResourceBuilder resource,
        DatahubTelemetryConfiguration configuration,
        [CallerMemberName] string memberName = "")
    {
        // Attribute values may not be null, so a missing version is sent as "", as AddService gets it.
        var attributes = new List<KeyValuePair<string, object>>
        {
            new("service.instance.id", configuration.ServiceInstanceId),
            new("session.id", configuration.SessionId),
            new("deployment.environment", configuration.DeploymentEnvironment.ToString().ToLowerInvariant()),
            new("service.version", configuration.Version ?? "")
        };
        _ = resource.AddService(
            configuration.Application.ToString(),
            autoGenerateServiceInstanceId: true,
            serviceVersion: configuration.Version ?? "",
            serviceInstanceId: configuration.ServiceInstanceId).AddAttributes(attributes);

        Console.WriteLine($"{DateTime.UtcNow}: Resource builder setup complete in {memberName}");
        return resource;
    }
}
