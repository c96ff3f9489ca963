namespace WelnoFen.Client.Abstract.v1.Modules.News
{
    /// <summary>
    /// Posts news statistics; the bool reports whether they were accepted.
    /// </summary>
    public interface INewsStatisticsModule
    {
        System.Threading.Tasks.Task<bool> PostSaveAsync(
            NewsStatisticsRequest statisticsRequest, System.Threading.CancellationToken ct = default);
    }
}
