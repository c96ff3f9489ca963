/*
 * Manages splash screen ads by string id, with file and statistics operations reached through the
 * Files and Statistics sub-modules. Callers can check whether an ad exists, fetch one ad, all ads
 * or only the active ones, save or delete an ad, and post an AdsRequest that yields a list of
 * AdResponse items.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Data.Domain.Modules.SplashScreenAds;

namespace WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds
{
    public interface ISplashScreenAdModule
    {
        ISplashScreenAdFileModule Files { get; }

        ISplashScreenAdStatisticsModule Statistics { get; }

        Task<bool> GetExistsByIdAsync(string id, CancellationToken cancellationToken = default);

        Task<SplashScreenAd> GetByIdAsync(string id, CancellationToken cancellationToken = default);

        Task<List<SplashScreenAd>> GetAllAsync(CancellationToken cancellationToken = default);

        Task<List<SplashScreenAd>> GetAllActiveAsync(CancellationToken cancellationToken = default);

        Task<List<AdResponse>> PostRequestAsync(AdsRequest adsRequest, CancellationToken cancellationToken = default);

        Task PostSaveAsync(SplashScreenAd ad, CancellationToken cancellationToken = default);

        Task DeleteAsync(string id, CancellationToken cancellationToken = default);
    }
}
