/*
 * Translates between the two localized import-type texts and their ImportTypeReferencePlane values
 * through a two-entry dictionary, in both directions.
 */
using System.Globalization;
using System.Windows.Data;
using Landeno.RalnerenBridge.Application.Resources.Resources;
using Landeno.RalnerenBridge.Application.ViewModels.Models;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Converters;

public class LuminairePlacedTextToEnumConverter : IValueConverter
{
    private readonly Dictionary<string, ImportTypeReferencePlane> _map = new()
    {
        { Translations.ImportTypeWorkPlaneBased, ImportTypeReferencePlane.ReferencePlane },
        { Translations.ImportTypeFreePlaced, ImportTypeReferencePlane.FreePlaced }
    };


    public object? Convert(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        // This is a reverse lookup by value. A null value becomes the enum default, and a value
        // missing from the map yields the default pair, whose Key is null. A non-enum value throws
        // on the cast.
        return _map.FirstOrDefault(x =>
            x.Value == (ImportTypeReferencePlane)(value ?? default(ImportTypeReferencePlane))).Key;
    }

    public object? ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null or non-string value is replaced with "0", which throws KeyNotFoundException
        // unless one of the translations equals "0".
        return _map[value as string ?? "0"];
    }
}
