/*
 * Bundles the v1 backend modules behind IBackendClientV1, so callers reach every endpoint group
 * through one object. The constructor builds each module once and hands all of them the same
 * SharpClientFacade instance, so they share one underlying client and its configuration. The
 * properties are get-only and assigned only in the constructor, so the set of modules stays fixed
 * for the life of the client. Adding a module means adding both a property and its construction
 * line here, and the module must accept the facade in its constructor.
 */
using WelnoFen.Client.Abstract.v1;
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
using WelnoFen.Client.Rest.v1.Modules.Account;
using WelnoFen.Client.Rest.v1.Modules.BrandMotivation;
using WelnoFen.Client.Rest.v1.Modules.RalnerenUrls;
using WelnoFen.Client.Rest.v1.Modules.Followers;
using WelnoFen.Client.Rest.v1.Modules.Geolocation;
using WelnoFen.Client.Rest.v1.Modules.GldfSignature;
using WelnoFen.Client.Rest.v1.Modules.KPI;
using WelnoFen.Client.Rest.v1.Modules.Leads;
using WelnoFen.Client.Rest.v1.Modules.License;
using WelnoFen.Client.Rest.v1.Modules.News;
using WelnoFen.Client.Rest.v1.Modules.Service;
using WelnoFen.Client.Rest.v1.Modules.SplashScreenAds;

namespace WelnoFen.Client.Rest.v1;

public class RestApiClientV1 : IBackendClientV1
{
	public ISplashScreenAdModule SplashScreenAds { get; }
	public IDxUrlModule DxUrl { get; }
	public IServiceModule Service { get; }
	public IAccountModule Account { get; }
	public ILicenseModule License { get; }
	public ILeadsModule Leads { get; }
	public INewsModule News { get; }
	public IFollowerModule Follower { get; }
	public IBrandMotivationModule BrandMotivation { get; }
	public IGeolocationModule Geolocation { get; }
	public IKPIModule KPI { get; }
	public IValidationResultContainerModule ValidationResultContainer { get; }

	/// <summary>
	/// The facade is not checked for null here; whatever is passed goes unchanged to every module
	/// constructor.
	/// </summary>
	public RestApiClientV1(SharpClientFacade sharpClientFacade)
	{
		SplashScreenAds = new SplashScreenAdModule(sharpClientFacade);
		DxUrl = new DxUrlModule(sharpClientFacade);
		Service = new ServiceModule(sharpClientFacade);
		Account = new AccountModule(sharpClientFacade);
		License = new LicenseModule(sharpClientFacade);
		Leads = new LeadsModule(sharpClientFacade);
		News = new NewsModule(sharpClientFacade);
		Follower = new FollowerModule(sharpClientFacade);
		BrandMotivation = new BrandMotivationModule(sharpClientFacade);
		Geolocation = new GeolocationModule(sharpClientFacade);
		KPI = new KPIModule(sharpClientFacade);
		ValidationResultContainer = new ValidationResultContainerModule(sharpClientFacade);
	}
}
