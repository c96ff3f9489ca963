/*
 * Exception subclass whose three constructors each pass their arguments straight to the base
 * Exception.
 */
using System;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services
{
    public class DatahubTelemetryInitialisationException : Exception
    {
        public DatahubTelemetryInitialisationException(): base() { }
        
        public DatahubTelemetryInitialisationException(string message) : base(message) { }

        /// <summary>
        /// Keeps the causing exception as InnerException, so its own stack trace stays available.
        /// </summary>
        public DatahubTelemetryInitialisationException(string message, Exception innerException) : base (message, innerException) { }
    }
}
