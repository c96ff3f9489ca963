/*
 * Holds a status for one hashed identifier, together with the contact countries, a default country
 * and the reasons a caller may pick from.
 */
using WelnoFen.Data.Domain.Modules.Leads;

namespace WelnoFen.Client.Abstract.v1.Modules.Leads;

public class LeadStatus
{
    public byte[] DcfGuidHash { get; set; }
    public StatusType Status { get; set; }
    public IEnumerable<string> ContactCountries { get; set; }
    public string ContactCountryDefault { get; set; }
    public IEnumerable<Reason> AvailableReasons { get; set; }

    public LeadStatus()
    {
        // Both lists start empty rather than null.
        ContactCountries = new List<string>();
        AvailableReasons = new List<Reason>();
    }
}
