/*
 * Sends a supported KPI to the service: PostSaveAsync converts it through KPIBaseConverter, posts
 * the DTO as JSON to v1/KPIs through the RestSharp client in SharpClientFacade, and then calls
 * ThrowOnFaulted.
 */
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Client.Rest.Extensions;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.KPI
{
    /// <inheritdoc />
    public class KPIModule : IKPIModule
    {
        private readonly SharpClientFacade _sharpClientFacade;

        /// <inheritdoc />
        public KPIModule(SharpClientFacade sharpClientFacade)
        {
            _sharpClientFacade = sharpClientFacade;
        }

        /// <inheritdoc />
        public async Task<bool> PostSaveAsync(KpiBase kpi, CancellationToken cancellationToken = default)
        {
            var kpiDto = KPIBaseConverter.ToDto(kpi);
            
            var restRequest = new RestRequest("v1/KPIs", Method.Post)
                .AddJsonBody(kpiDto);

            // The non-generic ExecutePostAsync is used because the reply body is never read.
            var response = await _sharpClientFacade.Client
                .ExecutePostAsync(restRequest, cancellationToken)
                .ConfigureAwait(false);

            response.ThrowOnFaulted();

            // The method returns true only after ThrowOnFaulted has not thrown, and it never
            // returns false.
            return true;
        }
    }
}
