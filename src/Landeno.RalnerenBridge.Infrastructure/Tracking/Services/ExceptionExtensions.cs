/*
 * Reports a telemetry setup failure on the console by writing a UTC-timestamped header, any
 * validation messages and the exception. Unless in test mode, it then throws an initialisation
 * exception that carries the collected text and the original exception.
 */
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Text;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

/// <summary>
/// Provides extension methods for exceptions.
/// </summary>
public static class ExceptionExtensions
{
    public static void TerminatingException(this Exception e, IEnumerable<ValidationResult> validationResults = null, bool isTest = false)
    {
        var errorMessage = new StringBuilder();
        // Any error while writing to the console or waiting for a key is swallowed, so the
        // exception below is still thrown.
        try
        {
            errorMessage.AppendLine(CultureInfo.InvariantCulture, $"{DateTime.UtcNow}: An error occurred during telemetry setup.");
            // Only the header is printed here, because each validation line is printed as it is
            // appended.
            Console.WriteLine(errorMessage.ToString());
            if (validationResults != null)
            {
                foreach (var validationResult in validationResults)
                {
                    errorMessage.AppendLine(CultureInfo.InvariantCulture, $"Validation error: {validationResult.ErrorMessage}");
                    Console.WriteLine($"Validation error: {validationResult.ErrorMessage}");
                }
            }

            Console.WriteLine(e);

            if (Environment.UserInteractive && !isTest)
            {
                // Check if the terminal is interactive
                Console.ReadKey(true);
            }
        }
        catch (Exception)
        {
            // Ignored
        }

        if (!isTest)
        {
            throw new DatahubTelemetryInitialisationException(errorMessage.ToString(), e);
        }
    }
}
