/*
 * Submits a KpiBase instance to the backend and reports the outcome as a bool.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelnoFen.Client.Abstract.v1.Modules.KPI
{
    public interface IKPIModule
    {
        Task<bool> PostSaveAsync(KpiBase kpi, CancellationToken cancellationToken = default);
    }
}
