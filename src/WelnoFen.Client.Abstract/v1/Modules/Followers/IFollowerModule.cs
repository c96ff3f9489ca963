/*
 * Submits a Follower record to the backend and reports the outcome as a bool.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelnoFen.Client.Abstract.v1.Modules.Followers
{
    public interface IFollowerModule
    {
        Task<bool> PostSaveAsync(Follower follower, CancellationToken ct = default);
    }
}
