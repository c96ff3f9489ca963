/*
 * Builds the closing import summary as lines joined with the platform's newline.
 */
using System.Globalization;

namespace Landeno.RalnerenBridge.Domain.Implementations.Services;

/// <summary>
/// The lines show the counts in a different order from the parameters. The hh specifier prints only
/// the hours component, so 25 hours and 3 minutes reads 01:03:00.
/// </summary>
public static class ImportLogger
{
    /// <summary>
    /// The summary shown at the end of the import log, one figure a line.
    /// </summary>
    public static string CreateFinalSummary(TimeSpan elapsed, int totalSuccessful, int totalFailed, int totalWarnings,
        int removedSuccess, int removedTotal, int updatedSuccess, int updatedTotal, int familiesCreated,
        int familiesTotal, int instancesPlaced, int instancesTotal) =>
        string.Join(Environment.NewLine,
            string.Format(CultureInfo.InvariantCulture, @"Import finished after {0:hh\:mm\:ss}.", elapsed),
            $"Luminaire types created: {familiesCreated} of {familiesTotal}",
            $"Luminaires placed: {instancesPlaced} of {instancesTotal}",
            $"Luminaires updated: {updatedSuccess} of {updatedTotal}",
            $"Luminaires removed: {removedSuccess} of {removedTotal}",
            $"Successful: {totalSuccessful}, failed: {totalFailed}, warnings: {totalWarnings}");
}
