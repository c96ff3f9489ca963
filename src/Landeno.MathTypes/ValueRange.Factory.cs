/*
 * Builds ValueRange instances from raw numbers, from a condition string plus a value, or from four
 * possibly-NaN numbers, and encodes each kind of range by which of its three fields are NaN. The
 * checked factories call MathTypesModule.Assert with their precondition and return null instead of
 * a range when it does not hold. Parse splits the condition type on ';' and dispatches to those
 * factories. From picks a factory from the NaN pattern of its arguments.
 */
using System;
using System.Globalization;

namespace Landeno.MathTypes
{
    public partial class ValueRange
    {
        /// <summary>
        /// No checks are made, so any NaN pattern can be built this way, including ones that match
        /// none of the kind properties.
        /// </summary>
        public static ValueRange CreateRaw(double minimum, double maximum, double factor)
        {
            return new ValueRange(minimum, maximum, factor);
        }

        public static ValueRange CreateMin(double minimum)
        {
            return new ValueRange(minimum, double.NaN, double.NaN);
        }

        /// <summary>
        /// The factor must be above 1 because Maximum is derived as minimum * factor: minimum 10
        /// with factor 1.5 gives an upper bound of 15. A factor of 1 or less yields null.
        /// </summary>
        public static ValueRange CreateMinRange(double minimum, double factor)
        {
            ValueRange? result = null;
            MathTypesModule.Assert(typeof(ValueRange), factor > 1);
            if (factor > 1)
                result = new ValueRange(minimum, double.NaN, factor);
            return result;
        }

        public static ValueRange CreateMax(double maximum)
        {
            return new ValueRange(double.NaN, maximum, double.NaN);
        }

        /// <summary>
        /// The factor must be below 1 because Minimum is derived as maximum * factor: maximum 20
        /// with factor 0.8 gives a lower bound of 16. A factor of 1 or more yields null.
        /// </summary>
        public static ValueRange CreateMaxRange(double maximum, double factor)
        {
            ValueRange? result = null;

            MathTypesModule.Assert(typeof(ValueRange), factor < 1);
            if (factor < 1)
                result = new ValueRange(double.NaN, maximum, factor);

            return result;
        }

        /// <summary>
        /// Equal or reversed bounds yield null, so a fixed range made here always has its minimum
        /// strictly below its maximum.
        /// </summary>
        public static ValueRange CreateRange(double minimum, double maximum)
        {
            ValueRange? result = null;
            MathTypesModule.Assert(typeof(ValueRange), minimum < maximum);
            if (minimum < maximum)
                result = new ValueRange(minimum, maximum, double.NaN);
            return result;
        }

        /// <summary>
        /// Keeps old min <-> max bounds, but sets a new threshold.
        /// </summary>
        public static ValueRange? ChangedThreshold(ValueRange valueRange, double threshold)
        {
            ValueRange? result = null;
            MathTypesModule.Assert(typeof(ValueRange), valueRange != null);
            if (valueRange != null)
            {
                // Max-type ranges get the threshold as their stored maximum, and every other kind,
                // fixed ranges included, gets it as the stored minimum. The factor is carried
                // over, so a min range's derived upper bound moves with the new threshold.
                if (valueRange.IsMaximum || valueRange.IsMaxRange)
                    result = new ValueRange(valueRange._min, threshold, valueRange._factor);
                else
                    result = new ValueRange(threshold, valueRange._max, valueRange._factor);
            }

            return result;
        }

        public static ValueRange? Parse(string? conditionType, double conditionValue, CultureInfo? locale = null)
        {
            ValueRange? valueRange = null;

            // A blank type or a NaN or infinite value returns null without calling Fail.
            if (!string.IsNullOrWhiteSpace(conditionType) && !double.IsNaN(conditionValue) && !double.IsInfinity(conditionValue))
            {
                string[] attributes = conditionType!.Split(';');

                // A single token "min" or "max", in any case, makes a bound without a factor, and
                // any other single token calls Fail. Three or more segments match neither branch
                // and return null silently.
                if (attributes.Length == 1)
                {
                    if (conditionType.ToLowerInvariant() == "min")
                        valueRange = CreateMin(conditionValue);
                    else if (conditionType.ToLowerInvariant() == "max")
                        valueRange = CreateMax(conditionValue);
                    else
                        MathTypesModule.Fail(typeof(ValueRange), "conditionType ist unbekannt");
                }
                else if (attributes.Length == 2)
                {
                    double factor;

                    // With a locale, the factor is parsed using that culture's number format, and
                    // otherwise double.TryParse uses the current culture. A failed parse sets the
                    // factor to NaN so that no range is built.
                    if (locale != null)
                    {
                        if (!double.TryParse(attributes[1], NumberStyles.Float, locale.NumberFormat, out factor))
                        {
                            factor = double.NaN;
                            MathTypesModule.Fail(typeof(ValueRange), "Schlechtes Faktor-Format!");
                        }
                    }
                    else
                    {
                        if (!double.TryParse(attributes[1], out factor))
                        {
                            factor = double.NaN;
                            MathTypesModule.Fail(typeof(ValueRange), "Schlechtes Faktor-Format!");
                        }
                    }

                    // For example, "minrange;1.5" with value 10 gives a min range from 10 to 15.
                    // "maxrange;1.5" reaches CreateMaxRange, which returns null because the factor
                    // is not below 1.
                    if (!double.IsNaN(factor))
                    {
                        if (attributes[0].ToLowerInvariant() == "minrange")
                            valueRange = CreateMinRange(conditionValue, factor);
                        else if (attributes[0].ToLowerInvariant() == "maxrange")
                            valueRange = CreateMaxRange(conditionValue, factor);
                        else
                            MathTypesModule.Fail(typeof(ValueRange), "ConditionType ist unbekannt");
                    }
                }
            }

            return valueRange;
        }

        public static ValueRange? From(double minimum, double maximum, double minimumFactor, double maximumFactor)
        {
            ValueRange? result = null;

            // Each branch needs an exact NaN pattern: a fixed range needs both bounds and no
            // factors, a min range uses only maximumFactor (above 1), and a max range uses only
            // minimumFactor (below 1). Anything else, such as both bounds with a factor, or a
            // minimum not below the maximum, returns null.
            if (!double.IsNaN(minimum) && !double.IsNaN(maximum) && double.IsNaN(minimumFactor) && double.IsNaN(maximumFactor) && minimum < maximum)
                result = CreateRange(minimum, maximum);
            else if (!double.IsNaN(minimum) && double.IsNaN(maximum) && double.IsNaN(minimumFactor) && !double.IsNaN(maximumFactor) && maximumFactor > 1)
                result = CreateMinRange(minimum, maximumFactor);
            else if (double.IsNaN(minimum) && !double.IsNaN(maximum) && !double.IsNaN(minimumFactor) && double.IsNaN(maximumFactor) && minimumFactor < 1)
                result = CreateMaxRange(maximum, minimumFactor);
            else if (!double.IsNaN(minimum) && double.IsNaN(maximum) && double.IsNaN(minimumFactor) && double.IsNaN(maximumFactor))
                result = CreateMin(minimum);
            else if (double.IsNaN(minimum) && !double.IsNaN(maximum) && double.IsNaN(minimumFactor) && double.IsNaN(maximumFactor))
                result = CreateMax(maximum);

            return result;
        }

    }
}
