/*
 * A single asynchronous query that reports, as a bool, whether the backend is in service mode.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelnoFen.Client.Abstract.v1.Modules.Connection
{
    public interface IServiceModule
    {
        Task<bool> IsInServiceMode(CancellationToken cancellationToken = default);
    }
}
