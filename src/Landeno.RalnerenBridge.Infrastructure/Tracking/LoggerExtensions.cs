using Microsoft.Extensions.Logging;
using System;
using System.Runtime.CompilerServices;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking;

/// <summary>
/// Source-generated logging extensions for enhanced debugging and tracing with Microsoft.Extensions.Logging.
/// These extensions provide efficient, structured logging with automatic caller information.
/// </summary>
public static partial class LoggerExtensions
{
    #region Debugging and Tracing Methods

    /// <summary>
    /// Logs the current state of a property with caller information.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="propertyName">The name of the property.</param>
    /// <param name="state">The current state or value of the property.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Trace, Message = "Property {PropertyName} is in {State} [in {MemberName}:{LineNumber}]")]
    public static partial void PropertyState(
        this ILogger logger,
        string propertyName,
        string state,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0);

    /// <summary>
    /// Logs validation failure with detailed information.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="userId">Relevant information about the source.</param>
    /// <param name="reason">The reason the validation failed.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Warning, Message = "License validation failed for user {UserId}: {Reason} [in {MemberName}:{LineNumber}]")]
    public static partial void LicenseValidationFailed(
        this ILogger logger,
        string userId,
        string reason,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0);

    /// <summary>
    /// Logs method entrance for tracing with caller information.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Trace, Message = "Method called [in {MemberName}:{LineNumber}]")]
    public static partial void MethodCalled(
        this ILogger logger,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0);

    /// <summary>
    /// Logs method exit for tracing with caller information.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Trace, Message = "Method finished [in {MemberName}:{LineNumber}]")]
    public static partial void MethodFinished(
        this ILogger logger,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0);

    /// <summary>
    /// Logs selection statement evaluation (if-else, switch) for decision tracing.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="decision">The decision that was reached.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Trace, Message = "Decision {Decision} taken [in {MemberName}:{LineNumber}]")]
    public static partial void SelectionStatementCase(
    this ILogger logger,
    string decision,
    [CallerMemberName] string memberName = "",
    [CallerLineNumber] int lineNumber = 0);

    /// <summary>
    /// Logs authentication failure with detailed information.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="userId">Relevant information about the source.</param>
    /// <param name="reason">The reason the authentication failed.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Warning, Message = "Authentication failed for user {UserId}: {Reason} [in {MemberName}:{LineNumber}]")]
    public static partial void AuthenticationFailed(
        this ILogger logger,
        string userId,
        string reason,
         [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0);

    #endregion

    #region Exception Handling Extensions

    /// <summary>
    /// Logs unhandled exceptions (crashes) with full context and caller information.
    /// Automatically prevents duplicate logging of the same exception.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="exception">The exception to log.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    public static void UnhandledException(
        this ILogger logger,
        Exception exception,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
    {
        // Prevent duplicate logging
        if (exception.IsAlreadyLogged())
            return;

        // The mark is set only after the write, so an exception thrown while logging is not
        // flagged and can be logged again by an outer handler.
        UnhandledExceptionCore(logger, exception, memberName, lineNumber);
        exception.MarkAsLogged();
    }

    /// <summary>
    /// Logs recoverable exceptions (caught and handled errors) with full context and caller information.
    /// Automatically prevents duplicate logging of the same exception.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="exception">The exception to log.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    public static void RecoverableError(
        this ILogger logger,
        Exception exception,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0)
    {
        // Prevent duplicate logging
        if (!logger.IsEnabled(LogLevel.Warning) || exception.IsAlreadyLogged())
            return;

           // Unlike UnhandledException, this checks IsEnabled first, so when Warning is filtered
           // out the exception is not marked and a later UnhandledException call still records it
           // at Error level.
           logger.LogWarning(
            exception,
            "Recoverable error in [in {MemberName}:{LineNumber}]",
            memberName, lineNumber);
        // Marking here means a later UnhandledException for the same exception object is skipped,
        // so an error first reported as recoverable never reappears as a crash.
        exception.MarkAsLogged();
    }

    /// <summary>
    /// Logs the unhandled exception with caller information.
    /// Implementation of the method - should not be called directly by consumers.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="exception">The exception to log.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Error, Message= "Unhandled exception [in {MemberName}:{LineNumber}]")]
    private static partial void UnhandledExceptionCore(
        this ILogger logger,
        Exception exception,
        string memberName,
        int lineNumber);

    #endregion

    #region Datahub  Tracking

    /// <summary>
    /// Logs a tracking message together with its type.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="trackingMessage">The tracking message content.</param>
    /// <param name="trackingMessageType">The type of tracking message.</param>
    [LoggerMessage(Level = LogLevel.Information, Message = "{TrackingMessage}")]
    public static partial void TrackingMessage(this ILogger logger, string trackingMessage, string trackingMessageType = "");

    #endregion

    #region Application Lifecycle

    /// <summary>
    /// Logs application startup with version and environment information.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="version">The application version.</param>
    /// <param name="environment">The runtime environment.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Information,
        Message = "Application starting up. Version: {Version}, Environment: {Environment} [in {MemberName}:{LineNumber}]")]
    public static partial void ApplicationStarting(
        this ILogger logger,
        string version,
        string environment,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0);

    /// <summary>
    /// Logs application startup completion with timing information.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="elapsedMilliseconds">The startup time in milliseconds.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Information, 
        Message = "Application started successfully in {ElapsedMilliseconds}ms [in {MemberName}:{LineNumber}]")]
    public static partial void ApplicationStarted(
        this ILogger logger,
        long elapsedMilliseconds,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0);

    /// <summary>
    /// Logs application shutdown initiation.
    /// </summary>
    /// <param name="logger">The logger instance.</param>
    /// <param name="memberName">The calling method name (automatically populated).</param>
    /// <param name="lineNumber">The calling line number (automatically populated).</param>
    [LoggerMessage(Level = LogLevel.Information, 
        Message = "Application shutting down gracefully [in {MemberName}:{LineNumber}]")]
    public static partial void ApplicationShuttingDown(
        this ILogger logger,
        [CallerMemberName] string memberName = "",
        [CallerLineNumber] int lineNumber = 0);

    #endregion    
}
