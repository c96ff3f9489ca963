/*
 * Converts a client NewsRequest into the wire NewsRequestDto, copying scalar fields as they are.
 * DCF GUID hashes are turned into their string form by DcfGuidConverter.
 */
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Client.Rest.Infrastructure;

namespace WelnoFen.Client.Rest.v1.Modules.News;

/// <summary>
/// Manual converter for client → wire format
/// </summary>
public static class NewsRequestConverter
{
	public static Data.Domain.Modules.News.NewsRequestDto ToDto(NewsRequest request)
	{
		// DcfGuidHashes and KnownNews are copied into new lists here, so later changes to the
		// request do not reach the DTO. A null OemDcfGuidHash stays null, but null collections
		// throw.
		return new Data.Domain.Modules.News.NewsRequestDto
		{
			InstanceId = request.InstanceId,
			WindowsUserId = request.WindowsUserId,
			DxVersion = request.DxVersion,
			UserId = request.UserId,
			Lcid = request.Lcid,
			Sector = request.Sector,
			NewsRequestType = request.NewsRequestType,
			IsOem = request.IsOem,

			OemDcfGuidHash = request.OemDcfGuidHash != null
				? DcfGuidConverter.ToString(request.OemDcfGuidHash)
				: null,

			DcfGuidHashes = request.DcfGuidHashes
				.Select(DcfGuidConverter.ToString)
				.ToList(),

			KnownNews = [.. request.KnownNews]
		};
	}
}
