/*
 * Reads and writes click and impression statistics for splash screen ads over REST. Each method
 * builds a RestRequest for a relative SplashScreenAdStatistics route, adds an ad id or record id
 * as a query parameter or a JSON body, and sends it through the client held by the shared facade.
 * Every response goes through ThrowOnFaulted before anything is returned, and reads return the
 * deserialized Data. The facade is passed in at construction, so all calls share one client and
 * its settings.
 */
using WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;
using WelnoFen.Client.Rest.Extensions;
using WelnoFen.Data.Domain.Modules.SplashScreenAds;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.SplashScreenAds
{
	/// <summary>
	/// Wraps the SplashScreenAdStatistics endpoints for click and impression counts and records.
	/// </summary>
	public class SplashScreenAdStatisticsModule : ISplashScreenAdStatisticsModule
	{
		/// <summary>
		/// Held for the object's lifetime; each request resolves its relative "v1/..." route
		/// against this facade's Client.
		/// </summary>
		private readonly SharpClientFacade _sharpClientFacade;

		public SplashScreenAdStatisticsModule(SharpClientFacade sharpClientFacade)
		{
			_sharpClientFacade = sharpClientFacade;
		}


		#region SplashScreenAdStatistics

		public async Task<int> GetClickCountAsync(string adId, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAdStatistics/GetClickCount");
			// nameof(adId) produces the query key "adId", so renaming the parameter changes the
			// key the server receives.
			request.AddQueryParameter(nameof(adId), adId);

			// The body is deserialized as an int, and Data is returned only after ThrowOnFaulted
			// has returned.
			var response = await _sharpClientFacade.Client.ExecuteGetAsync<int>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		public async Task<int> GetImpressionCountAsync(string adId, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAdStatistics/GetImpressionCount");
			request.AddQueryParameter(nameof(adId), adId);

			var response = await _sharpClientFacade.Client.ExecuteGetAsync<int>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		/// <summary>
		/// The method name says Id but the endpoint and parameter are by ad id, matching
		/// GetClicksByAdId.
		/// </summary>
		public async Task<List<SplashScreenAdClick>> GetClicksByIdAsync(string adId, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAdStatistics/GetClicksByAdId");
			request.AddQueryParameter(nameof(adId), adId);

			// The body is deserialized as a list of click records for the given ad.
			var response = await _sharpClientFacade.Client.ExecuteGetAsync<List<SplashScreenAdClick>>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		public async Task<List<SplashScreenAdImpression>> GetImpressionsByIdAsync(string adId, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAdStatistics/GetImpressionsByAdId");
			request.AddQueryParameter(nameof(adId), adId);

			// Same pattern as the clicks lookup, but deserialized into impression records.
			var response = await _sharpClientFacade.Client.ExecuteGetAsync<List<SplashScreenAdImpression>>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		/// <summary>
		/// Returns true whenever ThrowOnFaulted does not throw; the string body is read but not
		/// used.
		/// </summary>
		public async Task<bool> PostSaveAsync(AdStatisticsRequest adStatisticsRequest, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAdStatistics/PostSave", Method.Post);
			// The whole request object is serialized as the JSON body; nothing is sent in the
			// query string.
			request.AddJsonBody(adStatisticsRequest);

			var response = await _sharpClientFacade.Client.ExecutePostAsync<string>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return true;
		}

		/// <summary>
		/// Deletes by the statistics record id passed in, sent as query parameter "id".
		/// </summary>
		public async Task DeleteByIdAsync(string id, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAdStatistics/DeleteById", Method.Delete);
			request.AddQueryParameter(nameof(id), id);

			// The non-generic ExecuteAsync deserializes no body, so the caller only learns that
			// the call completed without ThrowOnFaulted throwing.
			var response = await _sharpClientFacade.Client.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();
		}

		#endregion
	}
}
