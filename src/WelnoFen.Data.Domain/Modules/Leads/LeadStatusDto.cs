/*
 * Holds a lead status for one DcfGuidHash: a status value, the contact countries to offer with a
 * default, and the reasons a user may pick.
 */
using System.Collections.Generic;

namespace WelnoFen.Data.Domain.Modules.Leads
{
    public class LeadStatusDto
    {
        public string DcfGuidHash { get; set; }
        public StatusType Status { get; set; }
        public IEnumerable<string> ContactCountries { get; set; }
        public string ContactCountryDefault { get; set; }
        public IEnumerable<Reason> AvailableReasons { get; set; }
    }
}
