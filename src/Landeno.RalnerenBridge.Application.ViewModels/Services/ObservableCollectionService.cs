/*
 * Turns a Tm32Parameter into table rows of a translated label and display text. Each section
 * dictionary maps property names to a unit suffix. ToObservableCollection reads only the named
 * properties by reflection, translates labels and values through Translations, and for rows with a
 * unit rounds numbers and appends the unit.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Domain.Ifc2x3;

namespace Landeno.RalnerenBridge.Application.ViewModels.Services;

public static class ObservableCollectionService
{
    public static ObservableCollection<KeyValuePair<string, string>> ToObservableCollection(
        this Tm32Parameter model,
        Dictionary<string, string>? propertyNamesWithUnits)
    {
        // A null section dictionary gives an empty collection.
        if (propertyNamesWithUnits is null)
        {
            return [];
        }

        var collection = new ObservableCollection<KeyValuePair<string, string>>();

        // Rows follow the order GetProperties returns, not the dictionary's order. A key naming no
        // public property adds no row.
        var keyValues = typeof(Tm32Parameter)
            .GetProperties()
            .Where(prop => propertyNamesWithUnits.ContainsKey(prop.Name))
            .Select(prop => new KeyValuePair<string, object?>(
                prop.Name,
                prop.GetValue(model)));

        foreach (var keyValue in keyValues)
        {
            // Without a resource string under the property's name, the raw name becomes the label.
            var propertyName = Translations.ResourceManager.GetString(keyValue.Key, CultureInfo.CurrentUICulture)
                               ?? keyValue.Key;

            // The Where filter guarantees the key exists. Unitless entries give an empty unit.
            propertyNamesWithUnits.TryGetValue(keyValue.Key, out var unit);

            var value = GetTranslatedValue(keyValue);

            // A null property gives an empty cell without a unit. Unitless rows such as Dimmable
            // keep their text, e.g. Yes.
            if (!string.IsNullOrEmpty(unit) && !string.IsNullOrEmpty(value))
            {
                // ToString and TryParse both use the current culture, so the text round-trips. For
                // example, 0.9144 with unit m becomes "0.914 m". Text that is not a number still
                // gets the unit.
                if (double.TryParse(value, out var numericValue))
                {
                    value = RoundToCountingDecimals(numericValue)
                        .ToString(CultureInfo.CurrentCulture);
                }

                value = $"{value} {unit}";
            }

            collection.Add(new KeyValuePair<string, string>(propertyName, value));
        }
        return collection;
    }

    private static string GetTranslatedValue(KeyValuePair<string, object?> kvp)
    {
        // Surface, Recessed and Suspended map to translations. Other mounting values fall through
        // to the checks below.
        if (string.Equals(kvp.Key, nameof(Tm32Parameter.MountingType), StringComparison.Ordinal))
        {
            switch (kvp.Value?.ToString())
            {
                case "Surface":
                    return Translations.MountingSurface;
                case "Recessed":
                    return Translations.MountingRecessed;
                case "Suspended":
                    return Translations.MountingSuspended;
            }
        }

        // Booleans print as True or False, so they show as the translated Yes or No.
        if (string.Equals(kvp.Value?.ToString(), bool.TrueString, StringComparison.Ordinal))
        {
            return Translations.Yes;
        }

        if (string.Equals(kvp.Value?.ToString(), bool.FalseString, StringComparison.Ordinal))
        {
            return Translations.No;
        }

        return kvp.Value?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Length entries carry the given unit. The empty units on the others mean no rounding and no
    /// suffix.
    /// </summary>
    public static Dictionary<string, string> GetGeneralSectionProperties(string unit)
    {
        return new Dictionary<string, string>
        {
            { nameof(Tm32Parameter.Description), string.Empty },
            { nameof(Tm32Parameter.Diameter), unit },
            { nameof(Tm32Parameter.DiameterOfLuminousArea), unit },
            { nameof(Tm32Parameter.Height), unit },
            { nameof(Tm32Parameter.HeightOfLuminousArea), unit },
            { nameof(Tm32Parameter.LastUpdated), string.Empty },
            { nameof(Tm32Parameter.Length), unit },
            { nameof(Tm32Parameter.LengthOfLuminousArea), unit },
            { nameof(Tm32Parameter.Manufacturer), string.Empty },
            { nameof(Tm32Parameter.ManufacturerUrl), string.Empty },
            { nameof(Tm32Parameter.ProductName), string.Empty },
            { nameof(Tm32Parameter.Width), unit },
            { nameof(Tm32Parameter.WidthOfLuminousArea), unit },
        };
    }

    /// <summary>
    /// Each read builds a fresh dictionary, as do the section properties below.
    /// </summary>
    public static Dictionary<string, string> GetPhotometricSectionProperties => new()
    {
        { nameof(Tm32Parameter.ColorRenderingIndex), string.Empty },
        { nameof(Tm32Parameter.CorrelatedColorTemperature), "K" },
        { nameof(Tm32Parameter.LightLossFactor), string.Empty },
        { nameof(Tm32Parameter.PhotometricWebFile), string.Empty }
    };

    public static Dictionary<string, string> GetMountingSectionProperties => new()
    {
        { nameof(Tm32Parameter.MountingType), string.Empty }
    };

    public static Dictionary<string, string> GetMechanicalSectionProperties => new()
    {
        { nameof(Tm32Parameter.NumberOfLightOutputs), string.Empty }
    };

    public static Dictionary<string, string> GetElectricalSectionProperties => new()
    {
        { nameof(Tm32Parameter.ApparentLoad), "W" },
        { nameof(Tm32Parameter.Dimmable), string.Empty },
        { nameof(Tm32Parameter.DimmingMethodProtocol), string.Empty },
        { nameof(Tm32Parameter.DimmingRange), "%" },
        { nameof(Tm32Parameter.LedModuleReplaceable), string.Empty },
        { nameof(Tm32Parameter.LightSource), string.Empty },
        { nameof(Tm32Parameter.RatedInputPower), "W" },
        { nameof(Tm32Parameter.VoltageNominal), "V" },
    };

    /// <summary>
    /// Smaller numbers keep more decimals: 12.345 gives 12.3, 3.14159 gives 3.14, and anything
    /// below 1, negatives included, keeps three.
    /// </summary>
    internal static double RoundToCountingDecimals(double value) => value switch
    {
        >= 10 => Math.Round(value, 1),
        >= 1 and < 10 => Math.Round(value, 2),
        _ => Math.Round(value, 3)
    };
}
