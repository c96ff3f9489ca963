/*
 * Asks the ServiceController endpoint whether the service is in service mode and returns the
 * deserialized bool. A faulted response throws instead of yielding false.
 */
using WelnoFen.Client.Abstract.v1.Modules.Connection;
using WelnoFen.Client.Rest.Extensions;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.Service
{
	internal class ServiceModule : IServiceModule
	{
		private readonly SharpClientFacade _sharpClientFacade;


		public ServiceModule(SharpClientFacade sharpClientFacade)
		{
			_sharpClientFacade = sharpClientFacade;
		}


		public async Task<bool> IsInServiceMode(CancellationToken cancellationToken = default)
		{
			var request = new RestRequest("v1/ServiceController/GetIsInServiceMode");
			var response = await _sharpClientFacade.Client.ExecuteGetAsync<bool>(request, cancellationToken).ConfigureAwait(false);

			response.ThrowOnFaulted();

			return response.Data;
		}
	}
}
