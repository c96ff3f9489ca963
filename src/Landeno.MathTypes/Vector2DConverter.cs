/*
 * Lets designer tooling show a Vector2D as expandable X and Y entries, render it as "(X; Y)" text
 * and rebuild it from edited X and Y values, and adds per-axis approximate equality checks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;


namespace Landeno.MathTypes
{
    #region Vector2D Converter

    public class Vector2DConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // For X = 1.5 and Y = -2 this yields "(1.5; -2)", with numbers formatted by the
            // current culture.
            if (destType == typeof(string) && value is Vector2D)
            {
                // Get Vector2D instance
                var v = (Vector2D)value;

                // Use string.format with conversion. 
                return string.Format("({0}; {1})", v.X, v.Y);
            }

            // Always call the base to see if it can perform the conversion.
            return base.ConvertTo(context, culture, value, destType);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true makes edits to X or Y be applied by building a new Vector2D through
            // CreateInstance.
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Both values go through their string form and are parsed with the current culture.
            return new Vector2D(double.Parse(propertyValues["X"].ToString()!), double.Parse(propertyValues["Y"].ToString()!));
        }

        #region Helper ApproxEquals

        public static bool ApproxEqual(Vector2D v, Vector2D u)
        {
            // The default tolerance is 2^-52, the gap between 1.0 and the next larger double.
            return ApproxEqual(v, u, 2.220446049250313e-16);
        }
        public static bool ApproxEqual(Vector2D v, Vector2D u, double tolerance)
        {
            // Each axis is checked on its own and the bound is inclusive, so (0, 0) and (0.1, 0.1)
            // match at tolerance 0.1.
            return Math.Abs(v.Y - u.Y) <= tolerance && Math.Abs(v.X - u.X) <= tolerance;

        }
        #endregion
    }

    #endregion
}
