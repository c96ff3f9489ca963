namespace Landeno.RalnerenBridge.Domain.Abstractions;

/// <summary>
/// Advances the progress bar by Count steps.
/// </summary>
public sealed class ProgressTick(int count) : ProgressEvent
{
    public int Count { get; } = count;
}
