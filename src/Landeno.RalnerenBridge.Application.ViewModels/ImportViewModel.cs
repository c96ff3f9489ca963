/*
 * Runs one import into a Revit document for the UI and reports how it ended. StartImportProcess
 * sets the progress step count, stamps the start time on the tracking model, and hands the command
 * data, progress sink, prototypes and a free-placement flag to a new ImportService, which fills a
 * shared ImportStatistics. Cancellation and other exceptions are caught and turned into a status
 * on the tracking model plus a warning or error message. Whatever the outcome, the finally block
 * stamps the finish time, tries to send tracking, sets InfoText and reports a summary built from
 * the statistics.
 */
using System.Globalization;
using Autodesk.Revit.UI;
using Microsoft.Extensions.Logging;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels.Models;
using Landeno.RalnerenBridge.Domain.Abstractions;
using Landeno.RalnerenBridge.Domain.Ifc2x3;
using Landeno.RalnerenBridge.Domain.Implementations.Services;
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Services;
using Landeno.RalnerenBridge.Infrastructure.Tracking.Enums;
using CancellationToken = System.Threading.CancellationToken;
using IProgress = System.IProgress<Landeno.RalnerenBridge.Domain.Abstractions.ProgressEvent>;

namespace Landeno.RalnerenBridge.Application.ViewModels;
public class ImportViewModel : ProgressViewModelBase
{
    private readonly IProgress _progress;
    private readonly ILogger<ImportViewModel> _logger;
    private readonly ILoggerFactory _loggerFactory;
    private readonly RalnerenBridgeForRevitTrackingModelV1 _tracking;

    public ImportViewModel(
        IProgress progress,
        ILogger<ImportViewModel> logger,
        ILoggerFactory loggerFactory,
        RalnerenBridgeForRevitTrackingModelV1 tracking)
    {
        _progress = progress;
        _logger = logger;
        _loggerFactory = loggerFactory;
        _tracking = tracking;
    }

    internal void StartImportProcess(
        int progressSteps,
        ExternalCommandData data,
        CreatePrototypesResult createPrototypesResult,
        ImportTypeReferencePlane selectedReferencePlane,
        CancellationToken cancellationToken
        )
    {
        _logger.MethodCalled();

        // Without command data the method returns at once, so no tracking times, status or summary
        // are recorded.
        if (data == null)
            return;

        var startedOn = DateTime.UtcNow;
        // Filled by the service as it works and read in the finally block even after a failure, so
        // a cancelled or faulted import still reports the counts it reached.
        var importStatistics = new ImportStatistics();

        try
        {
            SetProgressSteps(progressSteps);

            _tracking.ImportStartedAt = startedOn;
            // Only the FreePlaced reference plane sets the flag to true; any other choice passes
            // false.
            new ImportService(_loggerFactory, _tracking).Import(
                data,
                _progress,
                createPrototypesResult,
                selectedReferencePlane == ImportTypeReferencePlane.FreePlaced,
                importStatistics,
                cancellationToken);

            // Reached only when Import returns without throwing, and it is the only place the
            // status becomes Completed.
            _tracking.ImportStatus = RalnerenBridgeForRevitProcessStatus.Completed;
        }
        catch (OperationCanceledException)
        {
            _tracking.ImportStatus = RalnerenBridgeForRevitProcessStatus.Cancelled;

            ReportProgressEvent(new ProgressReport(
                    Translations.ImportCancelledByUser,
                    ProgressMessageStatus.Warning,
                    indeterminate: false));
        }
        catch (Exception ex)
        {
            _tracking.ImportStatus = RalnerenBridgeForRevitProcessStatus.Faulted;

            // The user-facing message carries only ex.Message formatted into the translated Error
            // text, and falls back to an empty format if that text is null.
            _logger.UnhandledException(ex);
            ReportProgressEvent(new ProgressReport(
                    string.Format(CultureInfo.CurrentCulture, Translations.Error ?? "", ex.Message),
                    ProgressMessageStatus.Error,
                    indeterminate: false));
        }
        finally
        {
            _tracking.ImportFinishedAt = DateTime.UtcNow;
            _tracking.TryTrack();

            // Only a completed import says so; a cancelled or failed one shows the message its
            // catch logged.
            var completed = _tracking.ImportStatus == RalnerenBridgeForRevitProcessStatus.Completed;
            InfoText = completed ? Translations.ImportComplete : LogEntries[^1].Text;

            // With zero steps the bar is given one step, and the summary below is then marked
            // indeterminate.
            if (progressSteps == 0)
                ProgressSteps = 1;

            // Elapsed time runs from startedOn, taken before the try block, so it includes the
            // step setup and the whole import.
            var summary = ImportLogger.CreateFinalSummary(
                DateTime.UtcNow - startedOn,
                importStatistics.TotalSuccessful, importStatistics.TotalFailed, importStatistics.TotalWarnings,
                importStatistics.RemovedSuccess, importStatistics.RemovedTotal,
                importStatistics.UpdatedSuccess, importStatistics.UpdatedTotal,
                importStatistics.FamiliesCreated, importStatistics.FamiliesTotal,
                importStatistics.InstancesPlaced, importStatistics.InstancesTotal);

            ReportProgressEvent(new ProgressReport(
                summary,
                completed ? ProgressMessageStatus.Success : ProgressMessageStatus.Warning,
                indeterminate: progressSteps == 0));
        }

        _logger.MethodFinished();
    }

    /// <summary>
    /// Adds call logging around the base behaviour and changes nothing else.
    /// </summary>
    public override void ReportProgressEvent(ProgressEvent report)
    {
        _logger.MethodCalled();
        base.ReportProgressEvent(report);
        _logger.MethodFinished();
    }
}
