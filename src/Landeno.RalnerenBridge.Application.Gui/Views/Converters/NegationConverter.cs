/*
 * Returns true for a non-blank string and false for null, empty or whitespace. A non-string value
 * throws InvalidCastException, and ConvertBack is unsupported.
 */
using System.Globalization;
using System.Windows.Data;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Converters;

public class NegationConverter : IValueConverter
{
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value == null || string.IsNullOrWhiteSpace((string)value) ? false : true;
    }


    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    #endregion IValueConverter Members
}
