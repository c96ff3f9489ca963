/*
 * Lists the portal pages that can be targeted, from the homepage to the non-member checkout unlock
 * page; Homepage is the default.
 */
namespace WelnoFen.Data.Domain.Modules.Account;

public enum PortalTarget
    {
        Homepage,
        AccountEdit,
        LicenseInfo,
        DxProLandingPage,
        DxServicesLandingPage,
        DxServicesTenderWork,
        UnlockNonMemberCheckoutPage
    }
