/*
 * Groups the version-2 Account and License modules as two read-only properties.
 */
using WelnoFen.Client.Abstract.v2.Modules.Account;
using WelnoFen.Client.Abstract.v2.Modules.License;

namespace WelnoFen.Client.Abstract.v2
{
    public interface IBackendClientV2
    {
        IAccountModule Account { get; }
        ILicenseModule License { get; }
    }
}
