/*
 * Asks the backend for a Country, taking no input besides a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelnoFen.Client.Abstract.v1.Modules.Geolocation
{
    public interface IGeolocationModule
    {
        Task<Country> GetCountryAsync(CancellationToken cancellationToken = default);
    }
}
