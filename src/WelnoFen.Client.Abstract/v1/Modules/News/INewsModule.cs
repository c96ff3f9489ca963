/*
 * Posts a NewsRequest and gets a list of NewsResponse items back; statistics go through the
 * Statistics sub-module.
 */
namespace WelnoFen.Client.Abstract.v1.Modules.News
{
    public interface INewsModule
    {
        INewsStatisticsModule Statistics { get; }

        Task<List<NewsResponse>> PostRequestAsync(
            NewsRequest newsRequest, CancellationToken ct = default);
    }
}
