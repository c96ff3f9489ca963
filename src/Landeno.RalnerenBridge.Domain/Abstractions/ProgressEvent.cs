namespace Landeno.RalnerenBridge.Domain.Abstractions;

/// <summary>
/// What the import reports through IProgress: a tick of the bar or a line of the log.
/// </summary>
public abstract class ProgressEvent;
