using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text;
using BackendStandIn;
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using Microsoft.AspNetCore.Builder;

namespace Landeno.RalnerenBridge.Infrastructure.Tests;

/// <summary>
/// The collector stand-in, started in-process on a free port.
/// </summary>
public sealed class CollectorFixture : IAsyncLifetime
{
    private WebApplication _app = null!;

    public HttpClient Client { get; } = new();

    /// <summary>
    /// The collector routes' base address, ending with '/'.
    /// </summary>
    public Uri BaseUri { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        _app = StandInApp.Build(["0"]);
        await _app.StartAsync();
        BaseUri = new Uri(_app.Urls.First() + "/collector/");
    }

    public async Task DisposeAsync()
    {
        Client.Dispose();
        await _app.DisposeAsync();
    }

    /// <summary>
    /// A configuration whose collector endpoints all point at the stand-in.
    /// </summary>
    public DatahubTelemetryConfiguration Configuration() => new()
    {
        ServiceInstanceId = Guid.NewGuid().ToString(),
        Version = "1.0.0",
        OtelHost = BaseUri,
        OtelCollectorHealthCheckEndpoint = new Uri(BaseUri, "health"),
        RemoteConfigEndpoint = BaseUri,
    };

    /// <summary>
    /// A health endpoint on a port where nothing listens.
    /// </summary>
    public static Uri DeadEndpoint()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return new Uri($"http://127.0.0.1:{port}/collector/health");
    }

    /// <summary>
    /// Waits up to 10 s for an OTLP body of the signal that holds every one of the texts.
    /// </summary>
    public async Task<bool> ReceivedAsync(string signal, params string[] texts)
    {
        for (var attempt = 0; attempt < 100; attempt++)
        {
            var bodies = await Client.GetFromJsonAsync<byte[][]>(new Uri(BaseUri, $"received/{signal}"));
            if (bodies!.Select(Encoding.UTF8.GetString).Any(body => texts.All(body.Contains)))
                return true;
            await Task.Delay(100);
        }
        return false;
    }
}
