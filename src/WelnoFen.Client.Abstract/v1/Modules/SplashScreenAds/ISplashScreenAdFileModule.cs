/*
 * Manages splash screen ad files addressed by the pair of an id string and an int lcid: checking
 * existence, downloading the file as bytes, deleting it, and uploading bytes under a name.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelnoFen.Client.Abstract.v1.Modules.SplashScreenAds
{
    public interface ISplashScreenAdFileModule
    {
        Task<bool> GetExistsByIdAndLcidAsync(string id, int lcid, CancellationToken cancellationToken = default);

        Task<byte[]> GetByIdAndLcidAsync(string id, int lcid, CancellationToken cancellationToken = default);

        Task DeleteByIdAndLcidAsync(string id, int lcid, CancellationToken cancellationToken = default);

        Task PostSaveFileAsync(string id, int lcid, string name, byte[] file,
            CancellationToken cancellationToken = default);
    }
}
