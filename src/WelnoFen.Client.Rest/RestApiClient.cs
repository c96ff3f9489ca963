/*
 * Builds one SharpClientFacade from credentials and passes that same instance to both the V1 and
 * V2 clients. The module properties forward to whichever version owns them, and BaseUri, TimeOut
 * and Proxy read and write the facade directly. Every constructor chains into the
 * username/password one, and the overloads apply proxy or timeout settings only after the facade
 * exists. Disposing the client disposes the facade.
 */
using System;
using System.Net;
using WelnoFen.Client.Abstract;
using WelnoFen.Client.Abstract.v1;
using WelnoFen.Client.Abstract.v1.Modules.BrandMotivation;
using WelnoFen.Client.Abstract.v1.Modules.Connection;
using WelnoFen.Client.Abstract.v1.Modules.RalnerenUrl;
using WelnoFen.Client.Abstract.v1.Modules.Followers;
using WelnoFen.Client.Abstract.v1.Modules.Geolocation;
using WelnoFen.Client.Abstract.v1.Modules.KPI;
using WelnoFen.Client.Abstract.v1.Modules.Leads;
using WelnoFen.Client.Abstract.v1.Modules.News;
using WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds;
using WelnoFen.Client.Abstract.v2;
using WelnoFen.Client.Abstract.v2.Modules.Account;
using WelnoFen.Client.Abstract.v2.Modules.License;
using WelnoFen.Client.Rest.v1;
using WelnoFen.Client.Rest.v2;

namespace WelnoFen.Client.Rest
{
    public class RestApiClient : IBackendClient, IDisposable
    {
        public IBackendClientV1 V1 { get; }
        public IBackendClientV2 V2 { get; }

        public ISplashScreenAdModule SplashScreenAds => V1.SplashScreenAds;
        public IDxUrlModule DxUrl => V1.DxUrl;
        public IServiceModule Service => V1.Service;

        public IAccountModule Account => V2.Account;
        public ILicenseModule License => V2.License;


        public ILeadsModule Leads => V1.Leads;
        public INewsModule News => V1.News;
        public IFollowerModule Follower => V1.Follower;
        public IBrandMotivationModule BrandMotivation => V1.BrandMotivation;
        public IGeolocationModule Geolocation => V1.Geolocation;
        public IKPIModule KPI => V1.KPI;

        public Uri BaseUri
        {
            get => SharpClientFacade.BaseUri;
            set => SharpClientFacade.BaseUri = value;
        }

        public TimeSpan TimeOut
        {
            get => SharpClientFacade.TimeOut;
            set => SharpClientFacade.TimeOut = value;
        }

        public IWebProxy Proxy
        {
            get => SharpClientFacade.Proxy;
            set => SharpClientFacade.Proxy = value;
        }

        /// <summary>
        /// Created once by the primary constructor and owned by this client, which disposes it.
        /// </summary>
        internal SharpClientFacade SharpClientFacade { get; }

        public RestApiClient(string username, string password)
        {
            // The facade must be created first because both version clients take it as their
            // constructor argument.
            SharpClientFacade = new SharpClientFacade(username, password);
            V1 = new RestApiClientV1(SharpClientFacade);
            V2 = new RestApiClientV2(SharpClientFacade);
        }

        /// <summary>
        /// Unpacks the credentials from a ServerConfig, so the factory overload calls Create
        /// exactly once per client.
        /// </summary>
        private RestApiClient(ServerConfig serverConfig) 
            : this(serverConfig.UserName, serverConfig.Password)
        { }

        public RestApiClient(IServerConfigFactory serverConfigFactory) 
            : this(serverConfigFactory.Create())
        { }
        public RestApiClient(string username, string password, IWebProxy proxy) 
            : this(username, password)
        {
            SharpClientFacade.Proxy = proxy;
        }
        public RestApiClient(string username, string password, int timeout) 
            : this(username, password)
        {
            // The timeout is in milliseconds, so 30000 becomes a 30-second TimeSpan.
            SharpClientFacade.TimeOut = TimeSpan.FromMilliseconds(timeout);
        }
        public RestApiClient(string username, string password, IWebProxy proxy, int timeout) 
            : this(username, password, proxy)
        {
            SharpClientFacade.TimeOut = TimeSpan.FromMilliseconds(timeout);
        }
        
        protected virtual void Dispose(bool disposing)
        {
            // A false flag returns without touching the facade, because other managed objects
            // should not be used during finalization.
            if (!disposing)
                return;

            SharpClientFacade.Dispose();
        }
        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done at this point, so any finalizer run would be redundant.
            GC.SuppressFinalize(this);
        }
    }
}
