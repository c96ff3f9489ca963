namespace Landeno.RalnerenBridge.Infrastructure.Implementations.Proxy;

/// <summary>
/// One proxy service for the whole process, built once from the system proxy settings.
/// </summary>
public static class ProxyRuntime
{
    public static ProxyService Service { get; } = new(HttpClient.DefaultProxy);
}
