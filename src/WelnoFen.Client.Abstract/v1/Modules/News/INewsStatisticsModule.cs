/*
 * Submits a NewsStatisticsRequest and reports the outcome as a bool.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.News
{
    public interface INewsStatisticsModule
    {
        Task<bool> PostSaveAsync(
            NewsStatisticsRequest statisticsRequest, CancellationToken ct = default);
    }
}
