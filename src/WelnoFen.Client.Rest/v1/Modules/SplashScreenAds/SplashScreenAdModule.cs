/*
 * Calls the SplashScreenAds endpoints through the shared RestSharp client for lookup, listing, ad
 * requests, saving and deletion. The Files and Statistics submodules are built on the same
 * SharpClientFacade. Almost every call runs ThrowOnFaulted before using the body; the existence
 * check uses ThrowOnUnauthorized and then reports success as a bool.
 */
using WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;
using WelnoFen.Client.Rest.Extensions;
using WelnoFen.Data.Domain.Modules.SplashScreenAds;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.SplashScreenAds
{
	public class SplashScreenAdModule : ISplashScreenAdModule
	{
		private readonly SharpClientFacade _sharpClientFacade;

		public ISplashScreenAdFileModule Files { get; }
		public ISplashScreenAdStatisticsModule Statistics { get; }


		public SplashScreenAdModule(SharpClientFacade sharpClientFacade)
		{
			_sharpClientFacade = sharpClientFacade;
			// All three modules share one facade, so they use the same client and its settings.
			Files = new SplashScreenAdFileModule(sharpClientFacade);
			Statistics = new SplashScreenAdStatisticsModule(sharpClientFacade);
		}


		#region SplashScreenAds

		public async Task<bool> GetExistsByIdAsync(string id, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAds/GetExistsById");
			request.AddQueryParameter(nameof(id), id);

			// The non-generic GET leaves the body unread; only the status matters.
			var response = await _sharpClientFacade.Client.ExecuteGetAsync(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnUnauthorized();

			// Only ThrowOnUnauthorized is applied, so any outcome it does not throw on, such as a
			// not-found status, comes back as false through IsSuccessful.
			return response.IsSuccessful;
		}

		public async Task<SplashScreenAd> GetByIdAsync(string id, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAds/GetById");
			request.AddQueryParameter(nameof(id), id);

			var response = await _sharpClientFacade.Client.ExecuteGetAsync<SplashScreenAd>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		public async Task<List<SplashScreenAd>> GetAllAsync(CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAds/GetAll");

			var response = await _sharpClientFacade.Client.ExecuteGetAsync<List<SplashScreenAd>>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		public async Task<List<SplashScreenAd>> GetAllActiveAsync(CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAds/GetAllActive");

			var response = await _sharpClientFacade.Client.ExecuteGetAsync<List<SplashScreenAd>>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		public async Task<List<AdResponse>> PostRequestAsync(AdsRequest adsRequest, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAds/PostRequest", Method.Post);
			request.AddJsonBody(adsRequest);

			var response = await _sharpClientFacade.Client.ExecutePostAsync<List<AdResponse>>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			return response.Data;
		}

		public async Task PostSaveAsync(SplashScreenAd ad, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAds/PostSave", Method.Post);
			request.AddJsonBody(ad);

			var response = await _sharpClientFacade.Client.ExecutePostAsync<string>(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();

			// The server's returned id is written back into the caller's ad object, so after a
			// save the same instance carries the stored id.
			ad.Id = response.Data;
		}

		public async Task DeleteAsync(string id, CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/SplashScreenAds/DeleteById", Method.Delete);
			request.AddQueryParameter(nameof(id), id);

			// The non-generic ExecuteAsync sends the DELETE, and its body is ignored; a faulted
			// response still throws.
			var response = await _sharpClientFacade.Client.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
			response.ThrowOnFaulted();
		}

		#endregion
	}
}
