using System.Net;

namespace Landeno.RalnerenBridge.Infrastructure.Implementations.Proxy;

/// <summary>
/// The proxy that the add-in's backend and telemetry calls go through.
/// </summary>
public sealed class ProxyService(IWebProxy proxy)
{
    public IWebProxy Proxy { get; } = proxy;
}
