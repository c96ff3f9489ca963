/*
 * Bundles the v2 account and license modules over one SharpClientFacade so both send through its
 * shared client; the account module also gets a new TokenHandler.
 */
using WelnoFen.Client.Abstract.v2;
using WelnoFen.Client.Abstract.v2.Modules.Account;
using WelnoFen.Client.Abstract.v2.Modules.License;
using WelnoFen.Client.Rest.v2.Modules.Account;
using WelnoFen.Client.Rest.v2.Modules.License;

namespace WelnoFen.Client.Rest.v2;

public sealed class RestApiClientV2 : IBackendClientV2
{
    public RestApiClientV2(SharpClientFacade sharpClientFacade)
    {
        Account = new AccountModule(sharpClientFacade, new TokenHandler());
        License = new LicenseModule(sharpClientFacade);
    }

    public IAccountModule Account { get; }

    public ILicenseModule License { get; }
}
