/*
 * Carries one lead inquiry as plain data: the contact details a user enters, a selected contact
 * country and reason, identifiers for the installation and user, and the products the inquiry is
 * about. The only logic is the constructor, which makes sure the product list exists.
 */
using System.Collections.Generic;

namespace WelnoFen.Data.Domain.Modules.Leads
{
    public class InquiryDto
    {
        public string RequestId { get; set; }
        public string InstanceId { get; set; }
        public string WindowsUserId { get; set; }
        public string DxVersion { get; set; }
        public string ProjectId { get; set; }
        public string DcfGuidHash { get; set; }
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

        public IEnumerable<ProductDto> Products { get; set; }

        /// <summary>
        /// The product sequence starts as an empty list, so a fresh inquiry has zero products and
        /// is never null. A caller can still assign null through the setter afterwards.
        /// </summary>
        public InquiryDto()
        {
            Products = new List<ProductDto>();
        }
    }
}
