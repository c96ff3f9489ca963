/*
 * Exposes a disposable backend client that carries two versioned sub-clients, V1 and V2, a flat
 * set of module properties, and settable base address, time-out and proxy values. Account and
 * License at this level use the v2 module types, while the other flat modules use v1 types.
 * ValidationResultContainer has no flat property, so it is reached only through V1.
 */
using System;
using WelnoFen.Client.Abstract.v1;
using WelnoFen.Client.Abstract.v1.Modules.Account;
using WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;
using WelnoFen.Client.Abstract.v1.Modules.Connection;
using WelnoFen.Client.Abstract.v1.Modules.RalnerenUrl;
using WelnoFen.Client.Abstract.v1.Modules.Followers;
using WelnoFen.Client.Abstract.v1.Modules.Geolocation;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Client.Abstract.v1.Modules.Leads;
using WelnoFen.Client.Abstract.v1.Modules.License;
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;
using WelnoFen.Client.Abstract.v2;
using WelnoFen.Client.Abstract.v2.Modules.License;
using System.Net;

namespace WelnoFen.Client.Abstract
{
    public interface IBackendClient : IDisposable
    {
        IBackendClientV1 V1 { get; }

        IBackendClientV2 V2 { get; }

        IServiceModule Service { get; }

        ISplashScreenAdModule SplashScreenAds { get; }

        IDxUrlModule DxUrl { get; }

        v2.Modules.Account.IAccountModule Account { get; }

        v2.Modules.License.ILicenseModule License { get; }

        ILeadsModule Leads { get; }

        INewsModule News { get; }

        IFollowerModule Follower { get; }

        IBrandMotivationModule BrandMotivation { get; }

        IGeolocationModule Geolocation { get; }

        IKPIModule KPI { get; }

        Uri BaseUri { get; set; }

        TimeSpan TimeOut { get; set; }

        IWebProxy Proxy { get; set; }
    }
}
