/*
 * Carries one follower's identifiers, version, Lcid, sector and hash list. Every string starts
 * empty, and the hash list defaults to an empty array rather than null.
 */
namespace WelnoFen.Data.Domain.Modules.Follower;

public class FollowerDto
{
    public string InstanceId { get; set; } = string.Empty;
    public string WindowsUserId { get; set; } = string.Empty;
    public string DxVersion { get; set; } = string.Empty;
    public string UserId { get; set; } = string.Empty;
    public int Lcid { get; set; }
    public string Sector { get; set; } = string.Empty;
    public IEnumerable<string> DcfGuidHashes { get; set; } = new string[] { };
}
