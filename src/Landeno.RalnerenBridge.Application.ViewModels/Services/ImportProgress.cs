/*
 * Adapts IProgress to an event: each Report raises ProgressReported directly on the caller's
 * thread. When no handler is subscribed, the report is dropped.
 */
using Landeno.RalnerenBridge.Application.ViewModels.Models;
using Landeno.RalnerenBridge.Domain.Abstractions;

namespace Landeno.RalnerenBridge.Application.ViewModels.Services;

public class ImportProgress : IProgress<ProgressEvent>
{
    public event EventHandler<ProgressReportedEventArgs>? ProgressReported;

    public void Report(ProgressEvent value)
    {
        ProgressReported?.Invoke(this, new ProgressReportedEventArgs(value));
    }
}
