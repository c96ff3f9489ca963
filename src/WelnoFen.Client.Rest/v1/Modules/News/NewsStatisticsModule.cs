/*
 * Posts news statistics to the NewsStatistics endpoint as a JSON body. The caller's request object
 * is sent as it is, with no conversion.
 */
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Client.Rest.Extensions;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.News;

public class NewsStatisticsModule : INewsStatisticsModule
{
    private readonly SharpClientFacade _sharpClientFacade;

    public NewsStatisticsModule(SharpClientFacade sharpClientFacade)
    {
        _sharpClientFacade = sharpClientFacade;
    }

    public async Task<bool> PostSaveAsync(
        NewsStatisticsRequest statisticsRequest,
        CancellationToken ct = default)
    {
        var request = new RestRequest("v1/NewsStatistics/PostSave", Method.Post);
        request.AddJsonBody(statisticsRequest);

        var response = await _sharpClientFacade.Client
            .ExecutePostAsync<string>(request, ct)
            .ConfigureAwait(false);

        response.ThrowOnFaulted();

        // True is the only value ever returned: any failure surfaces as an exception from
        // ThrowOnFaulted, and the string body is not read.
        return true;
    }
}
