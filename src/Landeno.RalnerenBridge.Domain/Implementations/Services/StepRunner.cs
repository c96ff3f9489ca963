using Landeno.RalnerenBridge.Domain.Abstractions;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Domain.Implementations.Services;

/// <summary>
/// Runs the import's steps: each is one tick, a success line or an error line, and a count.
/// </summary>
internal sealed class StepRunner(IProgress<ProgressEvent> progress, ImportStatistics statistics, ILogger logger,
    CancellationToken cancellationToken)
{
    public void Phase(string text, int count)
    {
        if (count > 0)
            progress.Report(new ProgressReport($"{text} ({count})", ProgressMessageStatus.Step));
    }

    /// <summary>
    /// Returns whether the step succeeded; a failure is logged and reported, not thrown. A cancel
    /// is checked before the step starts.
    /// </summary>
    public bool Run(string done, string failed, Action action)
    {
        cancellationToken.ThrowIfCancellationRequested();
        try
        {
            action();
            statistics.TotalSuccessful++;
            progress.Report(new ProgressReport(done, ProgressMessageStatus.Success));
            return true;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            logger.RecoverableError(ex);
            statistics.TotalFailed++;
            progress.Report(new ProgressReport($"{failed}: {ex.Message}", ProgressMessageStatus.Error));
            return false;
        }
        finally
        {
            progress.Report(new ProgressTick(1));
        }
    }

    public void Warn(string message)
    {
        statistics.TotalWarnings++;
        progress.Report(new ProgressReport(message, ProgressMessageStatus.Warning));
    }
}
