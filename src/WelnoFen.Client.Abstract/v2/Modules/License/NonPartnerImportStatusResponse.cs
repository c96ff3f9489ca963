/*
 * Holds an optional date from which disabling applies and a flag for server-side disabling.
 */
namespace WelnoFen.Client.Abstract.v2.Modules.License;

public class NonPartnerImportStatusResponse
{
    public DateTime? DisabledFrom { get; set; }
    public bool IsServersideDisabled { get; set; }
}
