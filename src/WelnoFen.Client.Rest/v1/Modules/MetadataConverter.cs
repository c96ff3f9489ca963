/*
 * Copies a domain Metadata object into a MetadataDto field by field, renaming LdapUserId to UserId
 * and converting the OEM hash to a string only when one is present.
 */
using System.Diagnostics.CodeAnalysis;
using WelnoFen.Client.Abstract.v1.Modules;
using WelnoFen.Client.Rest.Infrastructure;
using WelnoFen.Data.Domain.Modules;

namespace WelnoFen.Client.Rest.v1.Modules;

public static class MetadataConverter
{
	/// <summary>
	/// A null OemDcfGuidHash stays null in the DTO instead of being passed to DcfGuidConverter.
	/// </summary>
	public static MetadataDto ToDto(Metadata metadata)
		=> new()
		{
			InstanceId = metadata.InstanceId,
			WindowsUserId = metadata.WindowsUserId,
			UserId = metadata.LdapUserId,
			DxVersion = metadata.DxVersion,
			IsOem = metadata.IsOem,
			OemDcfGuidHash = metadata.OemDcfGuidHash is not null ? DcfGuidConverter.ToString(metadata.OemDcfGuidHash) : null,
			Lcid = metadata.Lcid,
			Sector = metadata.Sector,
			Fingerprint = metadata.Fingerprint,
			ProjectId = metadata.ProjectId,
		};
}
