/*
 * Posts a BrandMotivationRequest with a bool result, and looks up BrandInfo by brand name.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelnoFen.Client.Abstract.v1.Modules.BrandMotivation
{
    public interface IBrandMotivationModule
    {
        Task<bool> PostSaveAsync(BrandMotivationRequest brandMotivation, CancellationToken cancellationToken = default);

        Task<BrandInfo> GetBrandInfoAsync(string brandName, CancellationToken cancellationToken = default);
    }
}
