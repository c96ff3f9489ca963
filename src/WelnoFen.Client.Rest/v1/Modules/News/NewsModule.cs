/*
 * Sends a news request to the News endpoint and maps the reply into client NewsResponse objects.
 * Both directions go through NewsRequestConverter and NewsResponseConverter. The statistics
 * submodule shares the same SharpClientFacade.
 */
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Client.Rest.Extensions;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.News
{
	public class NewsModule : INewsModule
	{
		private readonly SharpClientFacade _sharpClientFacade;


		public INewsStatisticsModule Statistics { get; }


		public NewsModule(SharpClientFacade sharpClientFacade)
		{
			_sharpClientFacade = sharpClientFacade;
			// Both modules use one facade instance, so they share the same RestSharp client.
			Statistics = new NewsStatisticsModule(sharpClientFacade);
		}


		public async Task<List<NewsResponse>> PostRequestAsync(
			NewsRequest newsRequest,
			CancellationToken ct = default)
		{
			var dto = NewsRequestConverter.ToDto(newsRequest);

			var request = new RestRequest("v1/News/PostRequest", Method.Post);
			request.AddJsonBody(dto);

			var response = await _sharpClientFacade.Client
				.ExecutePostAsync<List<Data.Domain.Modules.News.NewsResponseDto>>(request, ct)
				.ConfigureAwait(false);

			response.ThrowOnFaulted();

			// A missing or null body becomes an empty list instead of null; for example, a reply
			// of "null" yields [].
			return response.Data?.Select(NewsResponseConverter.FromDto).ToList() ?? [];
		}
	}
}
