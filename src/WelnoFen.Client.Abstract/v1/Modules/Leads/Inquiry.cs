/*
 * Carries one contact inquiry from a client: which installation, user and project sent it, the
 * chosen contact country and reason, the sender's contact details, a subject and free text, and
 * the products it refers to.
 */
using WelnoFen.Data.Domain.Modules.Leads;

namespace WelnoFen.Client.Abstract.v1.Modules.Leads;

public class Inquiry
{
    public string RequestId { get; set; }
    public string InstanceId { get; set; }
    public string WindowsUserId { get; set; }
    public string DxVersion { get; set; }
    public string ProjectId { get; set; }
    public byte[] DcfGuidHash { get; set; }
    public string UserId { get; set; }
    public string SelectedContactCountry { get; set; }
    public Reason SelectedReason { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string Company { get; set; }
    public string Position { get; set; }
    public string UserHomeCountry { get; set; }
    public string Subject { get; set; }
    public string InquiryText { get; set; }
    public ICollection<Product> Products { get; set; }

    public Inquiry()
    {
        // Products starts as an empty list, so callers can add to it without a null check; the
        // setter can still replace it, even with null.
        Products = new List<Product>();
    }
}
