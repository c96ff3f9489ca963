/*
 * Mutable record of descriptive fields about an instance, its user and its settings.
 */
namespace WelnoFen.Client.Abstract.v1.Modules;

public record Metadata
{   
    public string InstanceId { get; set; }
    public string WindowsUserId { get; set; }
    public string LdapUserId { get; set; }
    public string DxVersion { get; set; }
    public bool IsOem { get; set; }
    public byte[] OemDcfGuidHash { get; set; }    
    public int Lcid { get; set; }
    public string Sector { get; set; }
    public string Fingerprint { get; set; }
    public string ProjectId { get; set; }

    /// <summary>
    /// Only InstanceId, WindowsUserId and DxVersion get empty defaults; LdapUserId, Sector,
    /// Fingerprint, ProjectId and OemDcfGuidHash stay null until assigned.
    /// </summary>
    public Metadata()
    {
        InstanceId = string.Empty;
        WindowsUserId = string.Empty;
        DxVersion = string.Empty;
    }
}
