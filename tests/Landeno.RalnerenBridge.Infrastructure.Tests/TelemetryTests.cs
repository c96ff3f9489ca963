/*
 * The tests build the telemetry host, or a bare tracking model, against the collector from
 * CollectorFixture, send logs, metrics, traces or a tracked model, and then ask the collector what
 * arrived. Each test tags its data with a fresh GUID marker, so it matches only its own records in
 * the shared collector. Further cases cover a missing version, an unreachable health endpoint,
 * offline file storage and a remote log-level override.
 */
using System.Text;
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Enums;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using OpenTelemetry.Resources;

namespace Landeno.RalnerenBridge.Infrastructure.Tests;

/// <summary>
/// One CollectorFixture instance is shared by all tests of this class.
/// </summary>
public class TelemetryTests(CollectorFixture collector) : IClassFixture<CollectorFixture>
{
    /// <summary>
    /// Builds the host as the add-in does: telemetry set up from the given configuration, the
    /// Datahub section pointing it at the stand-in, the tracking model registered by factory.
    /// </summary>
    private IHost BuildHost(DatahubTelemetryConfiguration configuration)
    {
        var builder = Host.CreateApplicationBuilder();
        // In-memory settings send the exporter, the health check and the remote configuration to
        // the collector's address.
        builder.Configuration.AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Datahub:OtelHost"] = collector.BaseUri.ToString(),
            ["Datahub:OtelCollectorHealthCheckEndpoint"] = new Uri(collector.BaseUri, "health").ToString(),
            ["Datahub:RemoteConfigEndpoint"] = collector.BaseUri.ToString(),
        });
        // The default logging providers are cleared, so only what the telemetry setup adds
        // remains.
        builder.Logging.ClearProviders();
        builder.SetupDatahubTelemetry(configuration, _ => { }, _ => { });
        builder.Services.AddSingleton(serviceProvider => new RalnerenBridgeForRevitTrackingModelV1(
            serviceProvider.GetRequiredService<OtelCollectorHealthCheck>(),
            serviceProvider.GetRequiredService<ILoggerFactory>(),
            configuration));
        return builder.Build();
    }

    /// <summary>
    /// This builds a tracking model without a host, with its own health check and null loggers.
    /// </summary>
    private RalnerenBridgeForRevitTrackingModelV1 Tracker(DatahubTelemetryConfiguration configuration) =>
        new(new OtelCollectorHealthCheck(configuration), NullLoggerFactory.Instance, configuration);

    [Fact]
    public async Task Host_resolves_what_the_add_in_uses_and_exports_logs_metrics_and_traces()
    {
        // Format N gives 32 hex digits without hyphens.
        var marker = Guid.NewGuid().ToString("N");
        // Placeholder endpoints: only the Datahub section can make this reach the stand-in.
        var configuration = new DatahubTelemetryConfiguration { ServiceInstanceId = marker, Version = "1.0.0" };

        // The collector is asked only after the host is disposed. Disposing the host shuts down
        // its telemetry providers, which flushes anything still queued.
        using (var host = BuildHost(configuration))
        {
            // The very instance passed in is registered, so changes the host makes to it are
            // visible to the caller.
            Assert.Same(configuration, host.Services.GetRequiredService<DatahubTelemetryConfiguration>());
            var health = await host.Services.GetRequiredService<OtelCollectorHealthCheck>().CheckHealthAsync(new HealthCheckContext(), CancellationToken.None);
            Assert.Equal(HealthStatus.Healthy, health.Status);

            // The attribute is set before the log entry is written, and the logs check expects to
            // find the attribute on that entry.
            host.Services.GetRequiredService<ICustomAttributesProvider>().SetAttribute("custom.attribute", "custom-" + marker);
            var source = host.Services.GetRequiredService<InstrumentationSource>();
            source.Meter.CreateCounter<long>("counter-" + marker).Add(1);
            using (source.ActivitySource.StartActivity("activity-" + marker)) { }
            host.Services.GetRequiredService<ILogger<TelemetryTests>>().LogInformation("log-{Marker}", marker);
        }

        Assert.True(await collector.ReceivedAsync("metrics", "counter-" + marker));
        Assert.True(await collector.ReceivedAsync("traces", "activity-" + marker));
        Assert.True(await collector.ReceivedAsync("logs", "log-" + marker, "custom.attribute", "custom-" + marker));
    }

    [Fact]
    public async Task Tracked_and_sent_model_reaches_the_collector_once()
    {
        var marker = Guid.NewGuid().ToString("N");
        using (var host = BuildHost(collector.Configuration()))
        {
            var tracking = host.Services.GetRequiredService<RalnerenBridgeForRevitTrackingModelV1>();
            tracking.RevitVersion = marker;
            tracking.LicenseStatus = RalnerenBridgeForRevitLicenseStatus.Licensed;
            tracking.ImportStatus = RalnerenBridgeForRevitProcessStatus.Completed;
            tracking.FinishedAt = DateTime.UtcNow;

            // TryTrack must come before TrySend, because an untracked model has nothing to send,
            // as the second TrySend shows.
            Assert.True(tracking.TryTrack());
            Assert.True(await tracking.TrySend());
            // Sent content is cleared: nothing more to send until tracked again.
            Assert.False(await tracking.TrySend());
        }

        // StartedAt appears in the log even though this test never set it.
        Assert.True(await collector.ReceivedAsync("logs", $"\"RevitVersion\":\"{marker}\"", "\"StartedAt\""));
    }

    [Fact]
    public async Task Without_a_version_the_resource_and_the_tracking_model_are_still_built_and_sent()
    {
        var marker = Guid.NewGuid().ToString("N");
        var configuration = collector.Configuration();
        configuration.Version = null;

        var resource = ResourceBuilder.CreateDefault().Configure(configuration).Build();
        // A null Version still gives a service.version attribute holding an empty string.
        // "".Equals compares by value and copes with a null Value.
        Assert.Contains(resource.Attributes, attribute => attribute.Key == "service.version" && "".Equals(attribute.Value));
        using (var tracking = Tracker(configuration))
        {
            tracking.RevitVersion = marker;
            tracking.TryTrack();
            Assert.True(await tracking.TrySend());
        }

        Assert.True(await collector.ReceivedAsync("logs", marker));
    }

    [Fact]
    public async Task With_the_collector_down_TrySend_returns_false_and_keeps_the_content()
    {
        var marker = Guid.NewGuid().ToString("N");
        var configuration = collector.Configuration();
        var liveHealthEndpoint = configuration.OtelCollectorHealthCheckEndpoint;
        // While the health check fails, TrySend returns false. Restoring the endpoint on the same
        // configuration object lets the next TrySend send the content that was kept.
        configuration.OtelCollectorHealthCheckEndpoint = CollectorFixture.DeadEndpoint();

        using (var tracking = Tracker(configuration))
        {
            tracking.RevitVersion = marker;
            tracking.TryTrack();
            Assert.False(await tracking.TrySend());

            configuration.OtelCollectorHealthCheckEndpoint = liveHealthEndpoint;
            Assert.True(await tracking.TrySend());
        }

        Assert.True(await collector.ReceivedAsync("logs", marker));
    }

    [Fact]
    public async Task File_persistence_resends_a_message_stored_while_the_collector_was_down()
    {
        var marker = Guid.NewGuid().ToString("N");
        var directory = Directory.CreateTempSubdirectory();
        var offline = collector.Configuration();
        offline.UseFilePersistence = true;
        offline.OfflineStorageDirectory = directory;
        // With the health check failing, the first tracker leaves its message as a .blob file in
        // this directory.
        offline.OtelCollectorHealthCheckEndpoint = CollectorFixture.DeadEndpoint();

        using (var tracking = Tracker(offline))
        {
            tracking.RevitVersion = marker;
            tracking.TryTrack();
            Assert.False(await tracking.TrySend());
        }
        Assert.Single(directory.GetFiles("*.blob", SearchOption.AllDirectories));

        var online = collector.Configuration();
        online.UseFilePersistence = true;
        online.OfflineStorageDirectory = directory;
        // While a second tracker with a live endpoint exists, the loop polls every 100 ms for at
        // most 100 attempts, about 10 seconds, until the storage directory is empty.
        using (Tracker(online))
        {
            // Sent messages are deleted, leased ones included.
            for (var attempt = 0; attempt < 100 && directory.GetFiles("*", SearchOption.AllDirectories).Length > 0; attempt++)
                await Task.Delay(100);
        }

        Assert.Empty(directory.GetFiles("*", SearchOption.AllDirectories));
        Assert.True(await collector.ReceivedAsync("logs", marker));
        directory.Delete(true);
    }

    [Fact]
    public async Task Remote_override_changes_the_configuration_only_once_stored()
    {
        var configuration = collector.Configuration();
        configuration.DatahubLogLevel = LogLevel.Information;
        // Building the host reads the remote override, and with none stored the level stays
        // Information.
        BuildHost(configuration).Dispose();
        Assert.Equal(LogLevel.Information, configuration.DatahubLogLevel);

        // This is Base64url encoding: '+' becomes '-', '/' becomes '_' and trailing '=' padding is
        // dropped, so the id fits in a URL path segment.
        var instanceId = Convert.ToBase64String(Encoding.UTF8.GetBytes(configuration.ServiceInstanceId!))
            .Replace('+', '-').Replace('/', '_').TrimEnd('=');
        var stored = await collector.Client.PutAsync(new Uri(collector.BaseUri, $"v1/RemoteConfig/ForRevit/{instanceId}"),
            new StringContent("""{"datahubLogLevel":"Warning","specificLogLevels":{"Landeno":"Error"}}"""));
        stored.EnsureSuccessStatusCode();

        BuildHost(configuration).Dispose();
        // The next host build reads the stored override and writes it into the same configuration
        // object.
        Assert.Equal(LogLevel.Warning, configuration.DatahubLogLevel);
        Assert.Equal(LogLevel.Error, configuration.SpecificLogLevels["Landeno"]);
    }
}
