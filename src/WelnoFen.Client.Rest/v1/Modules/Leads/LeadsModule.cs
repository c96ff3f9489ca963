/*
 * Works with the lead endpoints: it reads lead status either for all entries or for one DcfGuid
 * hash, and it posts inquiries, using the RestSharp client held by SharpClientFacade. Each call
 * builds a RestRequest, awaits it with ConfigureAwait(false) and calls ThrowOnFaulted before
 * reading anything. Data is mapped between DTOs and client types with LeadStatusConverter and
 * InquiryConverter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Client.Abstract.v1.Modules.Leads;
using WelnoFen.Client.Rest.Extensions;
using WelnoFen.Client.Rest.Infrastructure;
using RestSharp;

namespace WelnoFen.Client.Rest.v1.Modules.Leads
{
    /// <inheritdoc />
    public class LeadsModule : ILeadsModule
    {
        private readonly SharpClientFacade _sharpClientFacade;

        /// <inheritdoc />
        public LeadsModule(SharpClientFacade sharpClientFacade)
        {
            _sharpClientFacade = sharpClientFacade;
        }

        /// <inheritdoc />
        public async Task<List<LeadStatus>> GetLeadStatusAsync(CancellationToken ct = default)
        {
            var restRequest = new RestRequest("v1/Leads/LeadStatus", Method.Get);

            var response = await _sharpClientFacade.Client
                .ExecuteGetAsync<List<Data.Domain.Modules.Leads.LeadStatusDto>>(restRequest, ct)
                .ConfigureAwait(false);

            response.ThrowOnFaulted();

            // A missing body gives an empty list rather than null, and each DTO goes through
            // LeadStatusConverter.FromDto, which also replaces null lists inside it with empty
            // ones.
            return response.Data?.Select(LeadStatusConverter.FromDto).ToList() ?? new List<LeadStatus>();
        }

        /// <inheritdoc />
        public async Task<LeadStatus> GetLeadStatusByDcfGuidAsync(byte[] dcfGuidHash,
            CancellationToken ct = default)
        {
            // The byte hash becomes a path segment through DcfGuidConverter.ToString, the same
            // string form that the converters write into DTOs.
            var hash = DcfGuidConverter.ToString(dcfGuidHash);
            var restRequest = new RestRequest($"v1/Leads/LeadStatus/{hash}", Method.Get);

            var response = await _sharpClientFacade.Client
                .ExecuteGetAsync<Data.Domain.Modules.Leads.LeadStatusDto>(restRequest, ct)
                .ConfigureAwait(false);

            response.ThrowOnFaulted();

            // The single DTO is mapped with the same converter as the list call.
            return LeadStatusConverter.FromDto(response.Data);
        }

        /// <inheritdoc />
        public async Task PostInquiryAsync(Inquiry inquiry, CancellationToken ct = default)
        {
            // InquiryConverter produces the DTO that is serialized as the JSON body.
            var inquiryDto = InquiryConverter.ToDto(inquiry);
            
            var restRequest = new RestRequest("v1/Leads/Inquiries", Method.Post)
                .AddJsonBody(inquiryDto);

            // The non-generic call is used because the reply body is never read, so the method
            // finishes normally only when ThrowOnFaulted does not throw.
            var response = await _sharpClientFacade.Client
                .ExecutePostAsync(restRequest, ct)
                .ConfigureAwait(false);

            response.ThrowOnFaulted();
        }
    }
}
