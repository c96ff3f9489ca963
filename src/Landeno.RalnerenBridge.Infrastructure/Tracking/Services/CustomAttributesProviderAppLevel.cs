/*
 * Keeps application-level log attributes in a thread-safe dictionary. SetAttribute adds a key only
 * the first time, Attributes returns a new list copied from the current pairs, and Clear empties
 * the store.
 */
using Landeno.RalnerenBridge.Infrastructure.Abstractions;
using System.Collections.Concurrent;

namespace Landeno.RalnerenBridge.Infrastructure.Tracking.Services;


/// <inheritdoc/>
public sealed class CustomAttributesProviderAppLevel : ICustomAttributesProvider
{
    /// <inheritdoc/>
    public IReadOnlyList<KeyValuePair<string, object?>> Attributes
    {
        get
        {
            return [.. _attributes];
        }
    }

    /// <inheritdoc/>
    public bool SetAttribute(string key, object? value)
    {
        // When the key already exists, TryAdd returns false and keeps the earlier value.
        return _attributes.TryAdd(key, value);
    }

    /// <inheritdoc/>
    public void Clear()
    {
        _attributes.Clear();
    }

    /// <summary>
    /// Thread-safe collection holding the attributes at application level.
    /// </summary>
    private readonly ConcurrentDictionary<string, object?> _attributes = new();
}
