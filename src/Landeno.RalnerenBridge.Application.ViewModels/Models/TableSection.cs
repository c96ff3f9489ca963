using System.Collections.ObjectModel;

namespace Landeno.RalnerenBridge.Application.ViewModels.Models;

/// <summary>
/// A titled section of rows in the parameter table.
/// </summary>
/// <param name="Name">Section header (Parameter set, Instance parameters, type parameters).</param>
/// <param name="Items">Rows inside the section.</param>
public sealed record TableSection
{
    public TableSection(string Name, ObservableCollection<KeyValuePair<string, string>> Items)
    {
        this.Name = Name;
        this.Items = Items;
    }

    public string Name { get; init; }
    /// <summary>
    /// Record equality compares this collection by reference, so sections with identical rows in
    /// separate collections are unequal, and editing rows never changes equality.
    /// </summary>
    public ObservableCollection<KeyValuePair<string, string>> Items{ get; init; }

    public void Deconstruct(out string Name, out ObservableCollection<KeyValuePair<string, string>> Items)
    {
        Name = this.Name;
        Items = this.Items;
    }
}
