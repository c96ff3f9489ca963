/*
 * Kinds of status a progress message reports, from start to outcome.
 */
namespace Landeno.RalnerenBridge.Domain.Abstractions;

public enum ProgressMessageStatus
{
    Initialization,
    Step,
    Success,
    Error,
    Warning,
    Skipped
}
