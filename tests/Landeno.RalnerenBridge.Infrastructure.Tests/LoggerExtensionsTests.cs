/*
 * These tests check that the logging extensions write each exception object at most once,
 * whichever of the two methods sees it first.
 */
using Landeno.RalnerenBridge.Infrastructure.Tracking;
using Microsoft.Extensions.Logging;

namespace Landeno.RalnerenBridge.Infrastructure.Tests;

public class LoggerExtensionsTests
{
    private sealed class CountingLogger : ILogger
    {
        public List<LogLevel> Levels { get; } = [];
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        /// <summary>
        /// Only the level is recorded, and IsEnabled always returns true, so nothing is filtered
        /// before Log.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter) => Levels.Add(logLevel);
    }

    [Fact]
    public void UnhandledException_logs_an_exception_once()
    {
        var logger = new CountingLogger();
        var unhandled = new InvalidOperationException();
        var recovered = new InvalidOperationException();

        logger.UnhandledException(unhandled);
        logger.UnhandledException(unhandled);
        // This exception was already logged as unhandled, so it is not logged again as
        // recoverable.
        logger.RecoverableError(unhandled);
        // Logged as recoverable first, it is not logged again as unhandled.
        logger.RecoverableError(recovered);
        logger.UnhandledException(recovered);

        // The expected result is one Error for the first exception and one Warning for the second.
        Assert.Equal([LogLevel.Error, LogLevel.Warning], logger.Levels);
    }
}
