/*
 * Fetches a Country from v1/Geolocation/country with a GET through the RestSharp client in
 * SharpClientFacade, calls ThrowOnFaulted on the response and returns the deserialized body.
 */
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.v1.Modules.Geolocation;
using WelnoFen.Client.Rest.Extensions;
using WelnoFen.Client.Rest.Infrastructure;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.Geolocation
{
    /// <inheritdoc />
    public class GeolocationModule : IGeolocationModule
    {
        private readonly SharpClientFacade _sharpClientFacade;

        /// <inheritdoc />
        public GeolocationModule(SharpClientFacade sharpClientFacade)
        {
            _sharpClientFacade = sharpClientFacade;
        }

        /// <inheritdoc />
        public async Task<Country> GetCountryAsync(CancellationToken cancellationToken = default)
        {
            var restRequest = new RestRequest("v1/Geolocation/country", Method.Get);

            var response = await _sharpClientFacade.Client
                .ExecuteGetAsync<Country>(restRequest, cancellationToken)
                .ConfigureAwait(false);
            
            response.ThrowOnFaulted();

            // Data is returned as RestSharp deserialized it, and no default object is built here,
            // unlike the lead list and checksum lookup, so callers should allow for a null
            // Country.
            return response.Data;
        }
    }
}
