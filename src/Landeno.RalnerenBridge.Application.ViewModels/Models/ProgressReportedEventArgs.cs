/*
 * Wraps one ProgressEvent in EventArgs so it can travel through a standard .NET event handler.
 */
using Landeno.RalnerenBridge.Domain.Abstractions;

namespace Landeno.RalnerenBridge.Application.ViewModels.Models;

public class ProgressReportedEventArgs : EventArgs
{
    public ProgressReportedEventArgs(ProgressEvent report)
    {
        Report = report;
    }

    public ProgressEvent Report { get; }
}
