/*
 * Flattens a collection of table sections into one observable list of tuples. Each section adds a
 * header (name, "", true) followed by one (key, value, false) tuple per item. For example, section
 * "A" with items x=1 and y=2 becomes (A,"",true), (x,1,false), (y,2,false).
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Data;

using Landeno.RalnerenBridge.Application.ViewModels.Models;

namespace Landeno.RalnerenBridge.Application.Gui.Views.Converters;

public class SectionsToListConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value passes the cast but throws NullReferenceException in the loop; any other
        // type throws InvalidCastException.
        var sections = (ObservableCollection<TableSection>)value!;

        var items = new List<Tuple<string, string, bool>>();

        foreach (var section in sections)
        {
            items.Add(new Tuple<string, string, bool>(section.Name, string.Empty, true));

            foreach (var keyValuePair in section.Items)
            {
                items.Add(new Tuple<string, string, bool>(keyValuePair.Key, keyValuePair.Value, false));
            }
        }

        return new ObservableCollection<Tuple<string, string, bool>>(items);
    }

    public object? ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
