using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using OpenTelemetry;
using OpenTelemetry.Logs;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;

/// <summary>
/// Processes log records by enriching them with custom attributes obtained from a custom attributes
/// provider. Be sure that class is registered in the dependency injection container before usage.
/// </summary>
/// <param name="provider">The custom attributes provider used to supply additional attributes to log records. Cannot be null.</param>
public sealed class CustomAttributesProcessor(ICustomAttributesProvider provider) : BaseProcessor<LogRecord>
{

    private ICustomAttributesProvider _provider = provider;

    /// <summary>
    /// Processes the specified log record by enriching its attributes with custom attributes from the provider.
    /// </summary>
    /// <param name="data">The log record to process. Cannot be null.</param>
    public override void OnEnd(LogRecord data)
    {
        // A null record or provider is passed through unchanged rather than throwing, so
        // enrichment never breaks the log pipeline.
        if (data is null || _provider is null)
        {
            return;
        }

        // With no attributes to add, the record keeps its original attribute list and no copy is
        // made.
        if (_provider.Attributes.Count == 0)
        {
            return;
        }

        // The existing attributes are copied into a new list because the record's own list may be
        // read-only; a null list is treated as empty. Provider entries are appended, so duplicate
        // keys can appear twice.
        var newAttributes = new List<KeyValuePair<string, object?>>(data.Attributes ?? []);
        newAttributes.AddRange(_provider.Attributes);

        data.Attributes = newAttributes;
    }
}
