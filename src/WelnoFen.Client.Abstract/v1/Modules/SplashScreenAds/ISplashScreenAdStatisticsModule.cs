/*
 * Reads and writes click and impression statistics for a splash screen ad. It returns counts as
 * ints and the full lists of SplashScreenAdClick and SplashScreenAdImpression records by ad id. It
 * saves through an AdStatisticsRequest with a bool result and deletes by id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Data.Domain.Modules.SplashScreenAds;

namespace WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds
{
    public interface ISplashScreenAdStatisticsModule
    {
        Task<int> GetClickCountAsync(string adId, CancellationToken cancellationToken = default);

        Task<int> GetImpressionCountAsync(string adId, CancellationToken cancellationToken = default);

        Task<List<SplashScreenAdClick>> GetClicksByIdAsync(string adId, CancellationToken cancellationToken = default);

        Task<List<SplashScreenAdImpression>> GetImpressionsByIdAsync(string adId,
            CancellationToken cancellationToken = default);

        Task<bool> PostSaveAsync(AdStatisticsRequest adStatisticsRequest, CancellationToken cancellationToken = default);

        Task DeleteByIdAsync(string id, CancellationToken cancellationToken = default);
    }
}
