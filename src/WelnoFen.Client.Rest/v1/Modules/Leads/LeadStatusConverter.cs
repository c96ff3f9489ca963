/*
 * Maps a LeadStatusDto received from the service into the client's LeadStatus, turning the string
 * DcfGuidHash back into bytes with DcfGuidConverter.ToArray.
 */
using System.Collections.Generic;
using WelnoFen.Client.Abstract.v1.Modules.Leads;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules.Leads;

namespace WelnoFen.Client.Rest.v1.Modules.Leads
{
    public static class LeadStatusConverter
    {
        /// <summary>
        /// Converts the dto back to production
        /// </summary>
        /// <param name="leadStatus"></param>
        /// <returns></returns>
        public static LeadStatus FromDto(LeadStatusDto leadStatus)
        {
            // Nulls are handled here. A missing hash stays null instead of being passed to
            // ToArray, and a missing AvailableReasons or ContactCountries list becomes an empty
            // list, so callers can enumerate both without checks. Status and ContactCountryDefault
            // are copied unchanged.
            return new LeadStatus
            {
                DcfGuidHash           = leadStatus.DcfGuidHash != null ? DcfGuidConverter.ToArray(leadStatus.DcfGuidHash) : null,
                Status                = leadStatus.Status,
                AvailableReasons      = leadStatus.AvailableReasons ?? new List<Reason>(),
                ContactCountries      = leadStatus.ContactCountries ?? new List<string>(),
                ContactCountryDefault = leadStatus.ContactCountryDefault
            };
        }
    }
}
