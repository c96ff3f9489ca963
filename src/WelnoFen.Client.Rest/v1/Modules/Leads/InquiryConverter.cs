/*
 * Maps a domain Inquiry to an InquiryDto by copying each field one to one. The DCF GUID hash is
 * the only value that changes form: DcfGuidConverter turns it into its string form, and a null
 * hash stays null.
 */
using WelnoFen.Client.Abstract.v1.Modules.Leads;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules.Leads;

namespace WelnoFen.Client.Rest.v1.Modules.Leads;

/// <summary>
/// Manual converter for Inquiry → Dto
/// </summary>
public static class InquiryConverter
{
	public static InquiryDto ToDto(Inquiry inquiry)
	{
		// Products is a deferred LINQ Select, so ProductConverter.ToDto runs each time the DTO's
		// Products is enumerated, not here. A null inquiry.Products throws ArgumentNullException
		// at this point.
		return new InquiryDto
		{
			RequestId = inquiry.RequestId,
			InstanceId = inquiry.InstanceId,
			WindowsUserId = inquiry.WindowsUserId,
			DxVersion = inquiry.DxVersion,
			ProjectId = inquiry.ProjectId,

			DcfGuidHash = inquiry.DcfGuidHash != null
				? DcfGuidConverter.ToString(inquiry.DcfGuidHash)
				: null,

			UserId = inquiry.UserId,
			SelectedContactCountry = inquiry.SelectedContactCountry,
			SelectedReason = inquiry.SelectedReason,
			FirstName = inquiry.FirstName,
			LastName = inquiry.LastName,
			Email = inquiry.Email,
			Phone = inquiry.Phone,
			Company = inquiry.Company,
			Position = inquiry.Position,
			UserHomeCountry = inquiry.UserHomeCountry,
			Subject = inquiry.Subject,
			InquiryText = inquiry.InquiryText,

			Products = inquiry.Products
				.Select(ProductConverter.ToDto)
		};
	}
}
