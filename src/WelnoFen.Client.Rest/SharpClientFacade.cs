/*
 * Keeps one shared RestClientWrapper, set up with basic authentication, the base URI, timeout,
 * proxy and camel-case System.Text.Json serialization, and rebuilds it lazily when one of those
 * settings changes. The BaseUri, TimeOut and Proxy setters only raise a flag, and the next read of
 * Client builds a fresh wrapper under a lock and queues the old one as expired. A timer firing
 * every ClearExpiredClientsPeriod disposes queued wrappers whose RunningCalls has dropped to zero,
 * so requests still running on a replaced client can finish. Dispose stops the timer, waits for a
 * tick in progress, then disposes the current wrapper, every queued one and both locks.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using WelnoFen.Client.Abstract;
using WelnoFen.Client.Rest.Infrastructure;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serializers;
using RestSharp.Serializers.Json;
using Method = RestSharp.Method;

namespace WelnoFen.Client.Rest;

public sealed class SharpClientFacade : IDisposable
{
    private const string ApiBaseUrl = "https://api.services.example";
    private bool _disposed;

    private readonly System.Threading.Timer _timer;
    private readonly SemaphoreSlim _createClientLock = new(1, 1);
    private readonly SemaphoreSlim _clearExpiredClientLock = new(1, 1);

    /// <summary>
    /// Replaced wrappers waiting to be disposed, in the order they were replaced.
    /// GetUpdateOrCreateClient adds to it, and the timer tick and Dispose drain it.
    /// </summary>
    internal readonly ConcurrentQueue<RestClientWrapper> ExpiredRestClients = new();

    private TimeSpan _clearExpiredClientsPeriod = TimeSpan.FromMinutes(1);
    internal TimeSpan ClearExpiredClientsPeriod {
        get => _clearExpiredClientsPeriod;
        set
        {
            _clearExpiredClientsPeriod = value;
            // Reschedules the running timer, so the next tick comes one period from now and then
            // once every period.
            _timer.Change(value, value);
        }
    }

    internal readonly string Username;
    internal readonly string Password;
    private RestClientWrapper? _client;
    /// <summary>
    /// A read may return a different wrapper after a setting change, and code that keeps the
    /// returned reference keeps using the old client.
    /// </summary>
    internal RestClientWrapper Client => GetUpdateOrCreateClient();
    private bool _newClientRequired;

    private Uri _baseUri;
    internal Uri BaseUri {
        get => _baseUri;
        set
        {
            if (_baseUri.Equals(value))
                return;
            _baseUri = value;
            _newClientRequired = true;
        }
    }

    private TimeSpan _timeout = TimeSpan.FromSeconds(100);

    public TimeSpan TimeOut {
        get => _timeout;
        set
        {
            if (_timeout.Equals(value))
                return;
            _timeout = value;
            _newClientRequired = true;
        }
    }

    /// <summary>
    /// Shared by every RestClient built here: enums travel as their names, properties are
    /// camel-cased, reads ignore property-name case, and null properties are left out when writing.
    /// </summary>
    private static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions
    {
        Converters = { new JsonStringEnumConverter() },
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        PropertyNameCaseInsensitive = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    private IWebProxy? _proxy;

    public IWebProxy? Proxy {
        get => _proxy;
        set {
            // Compares references, so assigning a different proxy instance with the same settings
            // still forces a new client.
            if (_proxy == value)
                return;

            _proxy = value;
            _newClientRequired = true;
        }
    }

    /// <summary>
    /// Username and password are required for basic authentication.
    /// </summary>
    public SharpClientFacade(string userName, string password)
    {
        Username = userName;
        Password = password;

        _baseUri = new Uri(ApiBaseUrl);

        // The field initializer has already set one minute, so the first tick comes after one
        // minute and then once a minute.
        _timer = new System.Threading.Timer(
            ClearExpiredClientTimerStep,
            null,
            ClearExpiredClientsPeriod,
            ClearExpiredClientsPeriod);
    }

    public SharpClientFacade(IServerConfigFactory serverConfigFactory) : this(serverConfigFactory.Create()) { }

    public SharpClientFacade(ServerConfig serverConfig) : this(serverConfig.UserName, serverConfig.Password) { }

    internal RestClientWrapper GetUpdateOrCreateClient()
    {
        // Return current client quickly if we don't need to create a new client to avoid concurrency related overhead.
        if (_client != null && !_newClientRequired)
            return _client;

        try
        {
            // The checks are repeated inside the lock because several callers may pass the fast
            // path together; the first one builds the client and the rest find the flag cleared
            // and return it.
            _createClientLock.Wait();

            if (_client != null)
            {
                if (!_newClientRequired)
                    return _client;

                // Register old client as expired
                ExpiredRestClients.Enqueue(_client);
            }

            _newClientRequired = false;

            return _client = CreateNewClient();
        }
        finally
        {
            _createClientLock.Release();
        }
    }

    private RestClientWrapper CreateNewClient()
    {
        // The user agent carries the version of the assembly holding RestApiClient, and the
        // version part is empty when that assembly can't be found.
        var options = new RestClientOptions(BaseUri)
        {
            Encoding = Encoding.UTF8,
            AutomaticDecompression = System.Net.DecompressionMethods.All,
            CachePolicy = System.Net.Http.Headers.CacheControlHeaderValue.Parse("no-cache, no-store"),
            UserAgent = $"DOS {nameof(RestApiClient)} {Assembly.GetAssembly(typeof(RestApiClient))?.GetName().Version}",
            Proxy = Proxy,
            Timeout = TimeOut,
            Authenticator = new HttpBasicAuthenticator(Username, Password)
        };

        var restClient = new RestClient(
            options,
            configureSerialization: serializationConfig => serializationConfig.UseSerializer(() => new SystemTextJsonSerializer(SerializerOptions)));

        return new RestClientWrapper(restClient);
    }

    private void ClearExpiredClientTimerStep(object? state)
    {
        if (_disposed)
            return;

        try
        {
            _clearExpiredClientLock.Wait();

            while (!_disposed && TryGetNextExpiredClient(out var expiredRestClient))
                expiredRestClient.Dispose();
        }
        finally
        {
            _clearExpiredClientLock.Release();
        }
    }

    private bool TryGetNextExpiredClient([System.Diagnostics.CodeAnalysis.MaybeNullWhen(false)] out RestClientWrapper expiredRestClient)
    {
        if (!ExpiredRestClients.TryDequeue(out expiredRestClient))
            return false;

        // Do not delete an expired RestClient if there are currently still running Http calls.
        // RestSharp does not allow access to running calls, so we need to track current requests manually.
        if (expiredRestClient.RunningCalls <= 0)
            return true;

        // A client with calls still running goes back to the tail, and false ends this tick's
        // loop, so later entries wait for the next tick: with [A busy, B idle], A moves behind B
        // and B is disposed one period later.
        ExpiredRestClients.Enqueue(expiredRestClient);
        return false;
    }

    public void Dispose()
    {
        if (_disposed == true)
        {
            return;
        }

        // Set before the timer is stopped so a tick already running leaves its disposal loop
        // early; the wait lets such a tick release its lock before the locks are disposed.
        _disposed = true;
        using var timerDisposed = new ManualResetEvent(false);
        // True means the handle is signaled once running callbacks have ended; false means the
        // timer was already disposed and there is nothing to wait for.
        if (_timer.Dispose(timerDisposed))
            timerDisposed.WaitOne();
        _client?.Dispose();
        ClearAndDisposeExpiredClients();
        _clearExpiredClientLock.Dispose();
        _createClientLock.Dispose();
    }

    private void ClearAndDisposeExpiredClients()
    {
        try
        {
            _clearExpiredClientLock.Wait();

            // Disposes every queued wrapper from a snapshot, including ones with calls still
            // running, unlike the timer tick.
            foreach (var expiredClient in ExpiredRestClients.ToArray())
                expiredClient.Dispose();

            ExpiredRestClients.Clear();
        }
        finally
        {
            _clearExpiredClientLock.Release();
        }
    }
}
