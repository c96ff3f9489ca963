/*
 * Groups the version-1 backend modules under one interface, with one read-only property per
 * module: service status, splash screen ads, DxUrl records, account, license, leads, news,
 * followers, brand motivation, geolocation, KPI and validation result containers. Account and
 * License here resolve to the v1 module types, which differ from the v2 types the top-level client
 * exposes under the same names.
 */
using WelnoFen.Client.Abstract.v1.Modules.Account;
using WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;
using WelnoFen.Client.Abstract.v1.Modules.Connection;
using WelnoFen.Client.Abstract.v1.Modules.RalnerenUrl;
using WelnoFen.Client.Abstract.v1.Modules.Followers;
using WelnoFen.Client.Abstract.v1.Modules.Geolocation;
using WelnoFen.Client.Abstract.v1.Modules.GldfSignature;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Client.Abstract.v1.Modules.Leads;
using WelnoFen.Client.Abstract.v1.Modules.License;
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;

namespace WelnoFen.Client.Abstract.v1
{
    public interface IBackendClientV1
    {
        IServiceModule Service { get; }

        ISplashScreenAdModule SplashScreenAds { get; }

        IDxUrlModule DxUrl { get; }

        IAccountModule Account { get; }

        ILicenseModule License { get; }

        ILeadsModule Leads { get; }

        INewsModule News { get; }

        IFollowerModule Follower { get; }

        IBrandMotivationModule BrandMotivation { get; }

        IGeolocationModule Geolocation { get; }

        IKPIModule KPI { get; }

        IValidationResultContainerModule ValidationResultContainer { get; }
    }
}
