namespace Landeno.RalnerenBridge.Infrastructure.Abstractions;

/// <summary>
/// Supplies attributes that are appended to every exported log record.
/// </summary>
public interface ICustomAttributesProvider
{
    /// <summary>
    /// The attributes currently set.
    /// </summary>
    IReadOnlyList<KeyValuePair<string, object?>> Attributes { get; }

    /// <summary>
    /// Sets an attribute; the first value set for a key wins.
    /// </summary>
    /// <returns>False when the key is already set.</returns>
    bool SetAttribute(string key, object? value);

    /// <summary>
    /// Removes all attributes.
    /// </summary>
    void Clear();
}
