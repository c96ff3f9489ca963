using System.Globalization;
using Autodesk.Revit.DB;
using Landeno.RalnerenBridge.Domain.Ifc2x3;

namespace Landeno.RalnerenBridge.Domain.Implementations.Services;

/// <summary>
/// Maps TM-32 values onto the type parameters of the same names, by the parameter's storage type
/// (lengths in feet; yes/no as 1/0).
/// </summary>
internal static class Tm32ParameterValues
{
    /// <summary>
    /// Returns whether a given value differs from the type's parameter (one without a value always
    /// differs) and, with write, sets it.
    /// Values the family has no parameter for are added to missing.
    /// </summary>
    public static bool Apply(Element type, Tm32Parameter values, bool write, List<string>? missing = null)
    {
        var differs = false;
        foreach (var property in typeof(Tm32Parameter).GetProperties())
        {
            if (property.GetValue(values) is not { } value)
                continue;
            if (type.LookupParameter(property.Name) is not { } parameter)
            {
                missing?.Add(property.Name);
                continue;
            }
            var same = parameter.HasValue && parameter.StorageType switch
            {
                StorageType.Double => Math.Abs(parameter.AsDouble() - Convert.ToDouble(value, CultureInfo.InvariantCulture)) < 1e-9,
                StorageType.Integer => parameter.AsInteger() == Convert.ToInt32(value, CultureInfo.InvariantCulture),
                _ => parameter.AsString() == Convert.ToString(value, CultureInfo.InvariantCulture)
            };
            differs |= !same;
            if (write && !same)
                _ = parameter.StorageType switch
                {
                    StorageType.Double => parameter.Set(Convert.ToDouble(value, CultureInfo.InvariantCulture)),
                    StorageType.Integer => parameter.Set(Convert.ToInt32(value, CultureInfo.InvariantCulture)),
                    _ => parameter.Set(Convert.ToString(value, CultureInfo.InvariantCulture))
                };
        }
        return differs;
    }
}
