/*
 * Carries a nullable date from which disabling applies, plus a server-side disabled flag.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.License;

public class NonPartnerImportStatusResponse
{
    public DateTime? DisabledFrom { get; set; }
    public bool IsServersideDisabled { get; set; }
}
