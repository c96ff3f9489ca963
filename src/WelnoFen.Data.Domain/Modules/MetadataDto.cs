namespace WelnoFen.Data.Domain.Modules;

/// <summary>
/// Installation data sent with each KPI; OemDcfGuidHash is the hex string form, null when unset.
/// </summary>
public record MetadataDto
{
    public string InstanceId { get; set; } = string.Empty;
    public string WindowsUserId { get; set; } = string.Empty;
    public string? UserId { get; set; }
    public string DxVersion { get; set; } = string.Empty;
    public bool IsOem { get; set; }
    public string? OemDcfGuidHash { get; set; }
    public int Lcid { get; set; }
    public string? Sector { get; set; }
    public string? Fingerprint { get; set; }
    public string? ProjectId { get; set; }
}
