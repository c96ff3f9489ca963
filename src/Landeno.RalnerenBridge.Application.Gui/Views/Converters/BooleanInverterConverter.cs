/*
 * Negates bool values in both directions. Any value that is not a bool, including null, is
 * returned unchanged, so the binding receives the original object back.
 */
using System.Globalization;
using System.Windows.Data;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Converters;

public class BooleanInverterConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool)
        {
            return !(bool)value;
        }

        return value;
    }

    public object? ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is bool)
        {
            return !(bool)value;
        }

        return value;
    }


}
