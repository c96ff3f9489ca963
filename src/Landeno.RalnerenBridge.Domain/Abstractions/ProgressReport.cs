namespace Landeno.RalnerenBridge.Domain.Abstractions;

/// <summary>
/// A log line. An indeterminate report stands for a step the count did not foresee, so it also
/// moves the progress bar by one step.
/// </summary>
public sealed class ProgressReport(string message, ProgressMessageStatus status, bool indeterminate = false) : ProgressEvent
{
    public string Message { get; } = message;

    public ProgressMessageStatus Status { get; } = status;

    public bool MoveProgressBar { get; } = indeterminate;
}
