namespace WelnoFen.Client.Abstract.v1.Modules.News
{
    /// <summary>
    /// News requests; read statistics are posted separately through Statistics.
    /// </summary>
    public interface INewsModule
    {
        INewsStatisticsModule Statistics { get; }

        System.Threading.Tasks.Task<System.Collections.Generic.List<NewsResponse>> PostRequestAsync(
            NewsRequest newsRequest, System.Threading.CancellationToken ct = default);
    }
}
