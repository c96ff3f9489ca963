/*
 * Plain data holder for a follower's identifiers, locale id and hashes; strings start empty, not
 * null.
 */
using System.Collections.Generic;

namespace WelnoFen.Client.Abstract.v1.Modules.Followers;

public class Follower {
	public string InstanceId { get; set; } = string.Empty;

	public string WindowsUserId { get; set; } = string.Empty;

	public string DxVersion { get; set; } = string.Empty;

	public string UserId { get; set; } = string.Empty;

	public string Sector { get; set; } = string.Empty;

	public int Lcid { get; set; }

	public ICollection<byte[]>? DcfGuidHashes { get; set; }

	public Follower() {
		// Declared nullable, yet it starts as an empty list ready for adds.
		DcfGuidHashes = new List<byte[]>();
	}
}
