/*
 * License result for a plugin: a nullable trial flag, contract end and token expiry dates, a
 * fingerprint string and an error message.
 */
namespace WelnoFen.Client.Abstract.v2.Modules.License;

public class RevitPluginLicenseResponse
{
    public bool? IsTrial { get; set; }
    public DateTime? ContractEndDate { get; set; }
    public DateTime? TokenValidTo { get; set; }
    public string Fingerprint { get; set; }
    public string ErrorMessage { get; set; }
}
