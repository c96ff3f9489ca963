/*
 * Turns a wire NewsResponseDto back into a client NewsResponse. DcfGuidConverter.ToArray converts
 * the DCF GUID hash string into array form, the reverse of the request converter.
 */
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Client.Rest.Infrastructure;

namespace WelnoFen.Client.Rest.v1.Modules.News;

/// <summary>
/// Manual converter for wire format → client
/// </summary>
public static class NewsResponseConverter
{
	public static NewsResponse FromDto(Data.Domain.Modules.News.NewsResponseDto response)
	{
		// A null DcfGuidHash stays null; every other field is copied unchanged.
		return new NewsResponse
		{
			Id = response.Id,

			DcfGuidHash = response.DcfGuidHash != null
				? DcfGuidConverter.ToArray(response.DcfGuidHash)
				: null,

			IsLandenoNews = response.IsLandenoNews,
			CreatedUtc = response.CreatedUtc,
			PublishedUtc = response.PublishedUtc,
			LastChangeUtc = response.LastChangeUtc,
			Revision = response.Revision,
			ResponseAction = response.ResponseAction,
			Subject = response.Subject,
			Text = response.Text,
			ImageBase64 = response.ImageBase64,
			ClickLink = response.ClickLink
		};
	}
}
