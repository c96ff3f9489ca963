/*
 * Keeps tracking snapshots of a resource and exports them as log records through an OpenTelemetry
 * logger that ships them to a collector over OTLP, optionally backed up on disk. TryTrack queues
 * the instance in a bounded channel and starts a non-blocking drain that serializes it into the
 * latest pending content and, when file persistence is on, into a single blob. TrySend drains the
 * queue while waiting for the consumer lock, then exports the pending content only if the
 * collector health check reports Healthy, and clears it. The constructor resends blobs left by
 * earlier runs in the background while holding the same lock that serializes every drain.
 */
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Channels;
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using OpenTelemetry;
using OpenTelemetry.Exporter;
using OpenTelemetry.Logs;
using OpenTelemetry.PersistentStorage.Abstractions;
using OpenTelemetry.PersistentStorage.FileSystem;
using OpenTelemetry.Resources;


namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

/// <summary>
/// Base class for tracking resources. 
/// </summary> 
public abstract class Tracker : ITracker, IDisposable
{
    #region --- Fields ---

    /// <summary>
    /// Holds at most 10 entries; when full, the oldest is dropped instead of failing the write, so
    /// eleven TryTrack calls before a drain leave only the last ten. One reader is enough because
    /// every drain holds the _consuming lock.
    /// </summary>
    private readonly Channel<Tracker> _trackingQueue = Channel.CreateBounded<Tracker>(new BoundedChannelOptions(10)
    {
            FullMode = BoundedChannelFullMode.DropOldest,
            SingleReader = true,
            SingleWriter = false
        }
    );


    /// <summary>
    /// Stays null unless file persistence is in effect; code that reads it with ! first checks
    /// UseFilePersistence.
    /// </summary>
    private readonly FileBlobProvider? _persistentFileBlobProvider;
    /// <summary>
    /// The on-disk copy of _currentContent, kept so an unsent snapshot survives a restart.
    /// </summary>
    private PersistentBlob? _currentBlob;

    /// <summary>
    /// Only the newest serialized snapshot is kept; each item read from the queue overwrites it.
    /// </summary>
    private string? _currentContent;
    public string? ServiceInstanceId { get; set; }
    public string? SessionId { get; set; }
    public DateTime? StartedAt { get; set; }
    public DateTime? FinishedAt { get; set; }


    /// <summary>
    /// When null, CheckOtelCollectorHealthAsync reports Unhealthy, so nothing is ever exported.
    /// </summary>
    internal IHealthCheck? OtelCollectorHealthCheck;
    private readonly HealthCheckContext _healthCheckContext = new();

    internal bool UseFilePersistence;

    private readonly ILoggerFactory? _trackingLoggerFactory;
    /// <summary>
    /// Writes to the OTLP exporter built in the constructor, whereas _logger only carries
    /// diagnostics about the tracker itself.
    /// </summary>
    private readonly ILogger _trackingLogger;
    private readonly ILogger? _logger;


    
    private readonly CancellationTokenSource _cts = new();
    /// <summary>
    /// Allows one drain at a time, whether from TryTrack, TrySend or the startup resend.
    /// </summary>
    private readonly SemaphoreSlim _consuming = new(1, 1);
    private bool _disposed;
    #endregion


    #region --- Methods ---

    /// <summary>
    /// Checks the health of the OpenTelemetry collector.
    /// </summary>
    /// <returns></returns>
    public async Task<HealthStatus> CheckOtelCollectorHealthAsync()
    {
        if (OtelCollectorHealthCheck == null)
        {
            _logger?.LogDebug("{DateTime}: Otel collector health check is not available.", DateTime.Now);
            return HealthStatus.Unhealthy;
        }

        // The same context instance is reused for every check.
        var result = await OtelCollectorHealthCheck.CheckHealthAsync(_healthCheckContext).ConfigureAwait(false);
        return result.Status;
    }

    /// <summary>
    /// Tracks the resource.
    /// </summary>
    /// <returns>Returns true if the resource was queued.</returns>
    public bool TryTrack()
    {
        try
        {
            // Because of DropOldest this returns true even when the queue is full, unless the
            // writer has been completed.
            var added = _trackingQueue.Writer.TryWrite(this);
            // Not awaited: if another drain holds the lock this call gives up at once, and the
            // remaining entries are picked up by that drain's loop or by a later call.
            _ = ConsumeChannelAsync(false, _cts.Token);
            return added;
        }
        catch (Exception e)
        {
            _logger?.UnhandledException(e);
            throw;
        }
    }

    private async Task ConsumeChannelAsync(bool waitForSemaphore, CancellationToken ct)
    {
        var acquired = false;
        try
        {
            // TryTrack passes false to skip when busy; TrySend passes true so every queued
            // snapshot is serialized before it reads _currentContent.
            acquired = waitForSemaphore
                ? await _consuming.WaitAsync(Timeout.Infinite, ct).ConfigureAwait(false)
                : await _consuming.WaitAsync(0, ct).ConfigureAwait(false);

            if (!acquired)
                return;


            // Every queued entry is this same instance, serialized with its runtime type so
            // properties of the derived class are included.
            while (_trackingQueue.Reader.TryRead(out var tracker))
            {
                ct.ThrowIfCancellationRequested();
                _currentContent = JsonSerializer.Serialize(tracker, GetType());
                if (UseFilePersistence)
                {
                    // The new blob is written before the old one is removed, so at least one copy
                    // of a snapshot stays on disk at every moment.
                    if (_persistentFileBlobProvider!.TryCreateBlob(Encoding.UTF8.GetBytes(_currentContent), out var blob) &&
                        blob != null)
                    {
                        // only overwrite current blob if its successfully deleted to avoid duplicated messages
                        if (_currentBlob != null && !_currentBlob.TryDelete())
                        {
                            // The new blob goes too, so it is not left behind and resent later.
                            blob.TryDelete();
                            continue;
                        }

                        _currentBlob = blob;
                    }
                    else
                        _logger?.UnhandledException(new InvalidOperationException("Failed to persist tracking blob for " + GetType().Name + "."));
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation, raised by Dispose, ends the drain quietly; the finally block still
            // releases the lock.
            return;
        }
        catch (Exception e)
        {
            _logger?.UnhandledException(e);
            return;
        }
        finally
        {
            // Releasing without having acquired would raise the semaphore's count above one.
            if (acquired)
                _consuming.Release();
        }
    }

    /// <summary>
    /// Tries to send the tracked resource.
    /// </summary>
    /// <returns></returns>
    public async Task<bool> TrySend()
    {
        try
        {
            await ConsumeChannelAsync(true, _cts.Token).ConfigureAwait(false);

            // Empty content means nothing was tracked since the last successful send.
            if (string.IsNullOrEmpty(_currentContent))
            {
                _logger?.LogWarning("No content to send.");
                return false;
            }

            // Returning false keeps both the content and the blob, so a later TrySend can retry
            // the same snapshot.
            if (await CheckOtelCollectorHealthAsync().ConfigureAwait(false) != HealthStatus.Healthy)
            {
                _logger?.LogDebug("{DateTime}: Otel collector is not healthy.", DateTime.UtcNow);
                return false;
            }

            _trackingLogger?.TrackingMessage(_currentContent, GetType().Name);
            // The blob is deleted only after export, so a crash before this point leaves it on
            // disk for the startup resend.
            _currentBlob?.TryDelete();

            _currentContent = null;
            _currentBlob = null;

            _logger?.LogDebug("Tracking message sent successfully.");
            return true;
        }
        catch (Exception e)
        {
            _logger?.UnhandledException(e);
            throw;
        }
    }

    internal async Task SendPersistedMessagesAsync(){
        try
        {
            // The loop stops when no blob is left, when a one-second lease cannot be taken, or
            // when reading fails.
            while (_persistentFileBlobProvider!.TryGetBlob(out var blob) && blob.TryLease(1000) && blob.TryRead(out var bytes))
            {
                var message = Encoding.UTF8.GetString(bytes);

                // Breaking leaves this blob and the rest on disk for a later run instead of
                // dropping them.
                if (await CheckOtelCollectorHealthAsync().ConfigureAwait(false) != HealthStatus.Healthy)
                    break;

                _trackingLogger?.TrackingMessage(message, GetType().Name);
                blob.TryDelete();
            }
        }
        catch (Exception e)
        {
            _logger?.UnhandledException(e);
            
        }
    }
    #endregion

    #region --- Ctor ---

    /// <summary>
    /// Base class for tracking resources.
    /// </summary>
    protected Tracker(IHealthCheck? otelCollectorHealthCheck, ILoggerFactory loggerFactory, DatahubTelemetryConfiguration configuration)
    {
        ArgumentNullException.ThrowIfNull(loggerFactory);
        ArgumentNullException.ThrowIfNull(configuration);

        // Falls back to "Tracker" when the runtime type has no full name.
        _logger = loggerFactory.CreateLogger(GetType().FullName ?? "Tracker");

        if (_trackingLoggerFactory == null)
        {
            // Builds a logger factory owned by this instance, with its own OTLP exporter; Dispose
            // disposes it.
            _trackingLoggerFactory = LoggerFactory.Create(builder =>
            {
                builder.AddOpenTelemetry(logging =>
                {
                    // These resource attributes are attached to every exported tracking record.
                    var attributes = new List<KeyValuePair<string, object>>
                    {
                        new KeyValuePair<string, object>("service.instance.id", configuration.ServiceInstanceId!),
                        new KeyValuePair<string, object>("session.id", configuration.SessionId!),
                        new KeyValuePair<string, object>("deployment.environment", configuration.DeploymentEnvironment.ToString().ToLowerInvariant()),
                        new KeyValuePair<string, object>("service.version", configuration.Version ?? "")
                    };

                    var resourceBuilder = ResourceBuilder.CreateDefault();
                    resourceBuilder
                        .AddService(configuration.Application.ToString(), null, configuration.Version ?? "", true, configuration.ServiceInstanceId)
                        .AddAttributes(attributes);

                    logging.SetResourceBuilder(resourceBuilder);
                    logging.IncludeFormattedMessage = true;
                    logging.IncludeScopes = true;
                    logging.AddOtlpExporter(otlpOptions =>
                    {
                        otlpOptions.SetupOtlpExporterOptions(configuration, "logs");
                    });
                });
                // Records below Information are not passed to the exporter.
                builder.SetMinimumLevel(LogLevel.Information);
                _logger.LogDebug("{DateTime}: TrackingLogging setup complete", DateTime.UtcNow);
            });
        }

        _trackingLogger = _trackingLoggerFactory.CreateLogger(GetType().FullName ?? "Tracker");

        try
        {
            UseFilePersistence = configuration.UseFilePersistence;
            OtelCollectorHealthCheck = otelCollectorHealthCheck;

            // A null directory turns persistence off even if the configuration asks for it.
            var storageDirectory = configuration.UseFilePersistence ? configuration.OfflineStorageDirectory : null;
            if (storageDirectory == null)
                UseFilePersistence = false;

            if (UseFilePersistence && storageDirectory != null && !storageDirectory.Exists)
            {
                try
                {
                    _logger.LogDebug("{DateTime}: Try to create storage directory", DateTime.Now);
                    storageDirectory.Create();
                }
                catch
                {
                    _logger.LogDebug("{DateTime}: Failed to create storage directory", DateTime.Now);
                    // A directory that cannot be created leaves the tracker working, only without
                    // disk backup.
                    UseFilePersistence = false;
                }
            }

            // Returning here leaves the blob provider null, which matches UseFilePersistence being
            // false.
            if (!UseFilePersistence || storageDirectory == null || !storageDirectory.Exists)
            {
                _logger.LogDebug("{DateTime}: File persistence is disabled or storage directory does not exist.", DateTime.Now);
                return;
            }

            _persistentFileBlobProvider = new FileBlobProvider(storageDirectory.FullName, 52428800L, 120000, 172800000L, 60000);
            // Resends messages stored by earlier runs in the background without blocking
            // construction. It holds the consumer lock until done, so a message this instance
            // stores meanwhile is not taken for an earlier one and sent twice.
            _consuming.Wait();
            // The lock is released in finally, so a failing resend cannot block later drains for
            // good.
            _ = Task.Run(async () =>
            {
                try { await SendPersistedMessagesAsync().ConfigureAwait(false); }
                finally { _consuming.Release(); }
            });
        }
        catch (Exception e)
        {
            // A failure after the provider was created keeps persistence on; any earlier failure
            // turns it off.
            _logger.LogDebug("{DateTime}: Unhandled exception: {Exception}", DateTime.Now, e);
            // Without a blob provider nothing can be persisted.
            UseFilePersistence = _persistentFileBlobProvider != null;
        }
    }

    #endregion

    #region --- IDispose ---

    /// <inheritdoc />
    public void Dispose()
    {
        // The finalizer is suppressed because the managed resources have already been released.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Implements the actual dispose pattern method.
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
        // A second call returns at once, so disposing twice is harmless.
        if (_disposed)
            return;
        _disposed = true;

        if (!disposing)
            return;

        // Cancelling first lets a waiting or running drain stop before the semaphore it uses is
        // disposed.
        _cts.Cancel();
        _cts.Dispose();

        _consuming.Dispose();

        _persistentFileBlobProvider?.Dispose();
        _trackingLoggerFactory?.Dispose();
    }

    #endregion
}
