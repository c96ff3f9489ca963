using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;

namespace WelnoFen.Client.Rest.Infrastructure;

/// <summary>
/// Wraps one RestClient and counts in-flight calls so callers can tell whether requests are still
/// running.
/// </summary>
internal sealed class RestClientWrapper : IDisposable
{
    /// <summary>
    /// Only modified with Interlocked; readers should use Interlocked.Read to get a consistent
    /// 64-bit value.
    /// </summary>
    internal long RunningCalls = 0;
    private readonly RestClient _restClient;
    private bool _disposed;

    public RestClientWrapper(RestClient restClient)
    {
        _restClient = restClient;
    }

    internal ReadOnlyRestClientOptions Options => _restClient.Options;

    /// <summary>
    /// Executes the request as a POST while tracking the number of running calls.
    /// </summary>
    /// <typeparam name="TData">The type of the data expected in the response content.</typeparam>
    /// <param name="request">The HTTP request to be executed.</param>
    /// <param name="cancellationToken">Cancellation token to monitor for cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation, containing the response of type <typeparamref name="TData"/>.</returns>
    public Task<RestResponse<TData>> ExecutePostAsync<TData>(RestRequest request, CancellationToken cancellationToken)
    {
        return ExecuteWithTrackingRunningCallsAsync<RestResponse<TData>>((client, token) => client.ExecutePostAsync<TData>(request, token), cancellationToken);
    }

    /// <summary>
    /// Executes the request as a POST while tracking the number of running calls.
    /// </summary>
    /// <param name="request">The HTTP request to be executed.</param>
    /// <param name="cancellationToken">Cancellation token to monitor for cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation, containing the <see cref="RestResponse"/>.</returns>
    public Task<RestResponse> ExecutePostAsync(RestRequest request, CancellationToken cancellationToken)
    {
        return ExecuteWithTrackingRunningCallsAsync<RestResponse>((client, token) => client.ExecutePostAsync(request, token), cancellationToken);
    }

    /// <summary>
    /// Executes the request as a GET while tracking the number of running calls.
    /// </summary>
    /// <typeparam name="TData">The type of the data expected in the response content.</typeparam>
    /// <param name="request">The HTTP request to be executed.</param>
    /// <param name="cancellationToken">Cancellation token to monitor for cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation, containing the response of type <typeparamref name="TData"/>.</returns>
    public Task<RestResponse<TData>> ExecuteGetAsync<TData>(RestRequest request, CancellationToken cancellationToken)
    {
        return ExecuteWithTrackingRunningCallsAsync<RestResponse<TData>>((client, token) => client.ExecuteGetAsync<TData>(request, token), cancellationToken);
    }

    /// <summary>
    /// Executes the request as a GET while tracking the number of running calls.
    /// </summary>
    /// <param name="request">The HTTP request to be executed.</param>
    /// <param name="cancellationToken">Cancellation token to monitor for cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation, containing the <see cref="RestResponse"/>.</returns>
    public Task<RestResponse> ExecuteGetAsync(RestRequest request, CancellationToken cancellationToken)
    {
        return ExecuteWithTrackingRunningCallsAsync<RestResponse>((client, token) => client.ExecuteGetAsync(request, token), cancellationToken);
    }

    /// <summary>
    /// Executes the request with its own method while tracking the number of running calls.
    /// </summary>
    /// <param name="request">The HTTP request to be executed.</param>
    /// <param name="cancellationToken">Cancellation token to monitor for cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation, containing the <see cref="RestResponse"/>.</returns>
    public Task<RestResponse> ExecuteAsync(RestRequest request, CancellationToken cancellationToken)
    {
        return ExecuteWithTrackingRunningCallsAsync<RestResponse>((client, token) => client.ExecuteAsync(request, token), cancellationToken);
    }

    /// <summary>
    /// Increments before starting and decrements in finally, so faulted and cancelled calls are
    /// also uncounted.
    /// </summary>
    private async Task<TResponse> ExecuteWithTrackingRunningCallsAsync<TResponse>(Func<RestClient, CancellationToken, Task<TResponse>> func, CancellationToken cancellationToken)
    {
        Interlocked.Increment(ref RunningCalls);

        try
        {
            // Awaiting here, rather than returning the task, keeps the counter raised until the
            // call actually finishes.
            return await func(_restClient, cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            Interlocked.Decrement(ref RunningCalls);
        }
    }
    
    /// <summary>
    /// Repeated calls are ignored; the flag is not synchronized, so concurrent disposal is not
    /// guarded.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;

        _restClient.Dispose();
    }
}
