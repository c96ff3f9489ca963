/*
 * CRUD client for DxUrl entities plus a total counter. Each call builds a RestRequest against a v1
 * route and runs it through the shared client in SharpClientFacade. Every method passes the
 * response through ThrowOnFaulted, so 401/403, 404, 409 and other failures arrive as typed
 * exceptions. Any Data returned therefore comes only from successful responses.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.v1.Modules.RalnerenUrl;
using WelnoFen.Client.Rest.Extensions;
using WelnoFen.Data.Domain.Modules.RalnerenUrl;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.RalnerenUrls;

public class DxUrlModule : IDxUrlModule
{
    private readonly SharpClientFacade _sharpClientFacade;

    public DxUrlModule(SharpClientFacade sharpClientFacade)
    {
        _sharpClientFacade = sharpClientFacade;
    }

    public async Task<long> GetTotalCountAsync(CancellationToken cancellationToken = default)
    {
        var request = new RestRequest("v1/Counters/DxUrl");

        var data = await _sharpClientFacade.Client.ExecuteGetAsync<long>(request, cancellationToken).ConfigureAwait(false);

        data.ThrowOnFaulted();

        return data.Data;
    }

    public async Task<DxUrl> GetByIdAsync(string entityId, CancellationToken cancellationToken = default)
    {
        // entityId is inserted into the path as given, without escaping.
        var request = new RestRequest($"v1/DxUrls/{entityId}");

        var data = await _sharpClientFacade.Client.ExecuteGetAsync<DxUrl>(request, cancellationToken).ConfigureAwait(false);

        data.ThrowOnFaulted();

        return data.Data;
    }

    public async Task<List<DxUrl>?> GetAsync(DxUrlSearchFilter? filter = default, CancellationToken cancellationToken = default)
    {
        var request = new RestRequest("v1/DxUrls");

        // Without a filter, no query parameters are sent at all.
        if (filter is not null)
        {
            // The id filter is optional. Once a filter exists, page size and page number are
            // always sent, for example pageSize=20&pageNumber=1.
            if (!string.IsNullOrWhiteSpace(filter.DxUrlId))
            {
                request.AddQueryParameter("dxUrlId", filter.DxUrlId);
            }

            request.AddQueryParameter("pageSize", filter.PageSize.ToString());
            request.AddQueryParameter("pageNumber", filter.PageNumber.ToString());
        }

        var data = await _sharpClientFacade.Client.ExecuteGetAsync<List<DxUrl>>(request, cancellationToken).ConfigureAwait(false);
        
        data.ThrowOnFaulted();

        return data.Data;
    }

    public async Task<DxUrl> PostSaveAsync(DxUrl dxUrl, CancellationToken cancellationToken = default)
    {
        var request = new RestRequest("v1/DxUrls", Method.Post);

        request.AddJsonBody(dxUrl);

        var data = await _sharpClientFacade.Client.ExecutePostAsync<DxUrl>(request, cancellationToken).ConfigureAwait(false);

        data.ThrowOnFaulted();

        return data.Data;
    }

    public async Task PutSaveAsync(string entityId, DxUrl dxUrl, CancellationToken cancellationToken = default)
    {
        var request = new RestRequest($"v1/DxUrls/{entityId}", Method.Put);

        request.AddJsonBody(dxUrl);

        // ExecuteAsync uses the request's own Put method, and the response body is not read.
        var data = await _sharpClientFacade.Client.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);

        data.ThrowOnFaulted();
    }

    public async Task DeleteAsync(string id, CancellationToken cancellationToken = default)
    {
        var request = new RestRequest($"v1/DxUrls/{id}", Method.Delete);

        var response = await _sharpClientFacade.Client.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);

        // A 404 on delete becomes EntityNotFoundException through ThrowOnFaulted rather than being
        // ignored.
        response.ThrowOnFaulted();
    }
}
