using System.Runtime.CompilerServices;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking;

/// <summary>
/// Remembers which exception objects were already logged, so an exception caught and logged at
/// several levels is written once.
/// </summary>
public static class LoggedExceptionExtensions
{
    private static readonly ConditionalWeakTable<Exception, object> LoggedExceptions = new();

    public static bool IsAlreadyLogged(this Exception exception) => LoggedExceptions.TryGetValue(exception, out _);

    public static void MarkAsLogged(this Exception exception) => LoggedExceptions.AddOrUpdate(exception, true);
}
