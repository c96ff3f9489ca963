using System.Diagnostics;
using System.Diagnostics.Metrics;

namespace Landeno.RalnerenBridge.Infrastructure.Abstractions;

/// <summary>
/// The application's meter and activity source. They carry the configured names, which are the
/// ones the metrics and tracing setup listen to.
/// </summary>
public sealed class InstrumentationSource(DatahubTelemetryConfiguration configuration) : IDisposable
{
    public Meter Meter { get; } = new(configuration.MeterName, configuration.Version);

    public ActivitySource ActivitySource { get; } = new(configuration.ActivitySourceName, configuration.Version);

    public void Dispose()
    {
        Meter.Dispose();
        ActivitySource.Dispose();
    }
}
