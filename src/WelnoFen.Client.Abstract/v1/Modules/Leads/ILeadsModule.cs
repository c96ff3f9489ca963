/*
 * Reads lead statuses, either all at once or one looked up by a byte-array hash, and posts an
 * Inquiry whose task returns no value.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WelnoFen.Client.Abstract.v1.Modules.Leads
{
    public interface ILeadsModule
    {
        Task<List<LeadStatus>> GetLeadStatusAsync(CancellationToken ct = default);

        Task<LeadStatus> GetLeadStatusByDcfGuidAsync(byte[] dcfGuidHash, CancellationToken ct = default);

        Task PostInquiryAsync(Inquiry inquiry, CancellationToken ct = default);
    }
}
