/*
 * Represents a numeric lower bound, upper bound or interval whose kind is encoded by which of min,
 * max and factor are NaN. The kind properties read that pattern, and Minimum and Maximum derive
 * the effective bounds from it, multiplying the stored bound by the factor for min and max ranges.
 * IsValidValue rounds a value and checks it against those derived bounds.
 */
using System;

namespace Landeno.MathTypes
{
    public partial class ValueRange
    {
        /// <summary>
        /// NaN marks a field as unset, and the kind of range depends only on which fields are NaN.
        /// </summary>
        private double _min = double.NaN;
        private double _max = double.NaN;
        private double _factor = double.NaN;

        private ValueRange(double min, double max, double factor)
        {
            _min = min;
            _max = max;
            _factor = factor;
        }

        public ValueRange()
        {
            _min = double.NaN;
            _max = double.NaN;
            _factor = double.NaN;
        }

        /// <summary>
        /// The five patterns exclude one another. All fields NaN, only a factor set, or all three
        /// fields set match none of them.
        /// </summary>
        public bool IsMinimum => !double.IsNaN(_min) && double.IsNaN(_max) && double.IsNaN(_factor);
        public bool IsMaximum => double.IsNaN(_min) && !double.IsNaN(_max) && double.IsNaN(_factor);
        public bool IsFixedRange => !double.IsNaN(_min) && !double.IsNaN(_max) && double.IsNaN(_factor);
        public bool IsMinRange => !double.IsNaN(_min) && double.IsNaN(_max) && !double.IsNaN(_factor);
        public bool IsMaxRange => double.IsNaN(_min) && !double.IsNaN(_max) && !double.IsNaN(_factor);

        public bool IsRange => IsFixedRange || IsMinRange || IsMaxRange;

        public double Minimum
        {
            get
            {
                double min = double.NaN;

                // A max range derives its lower bound, so maximum 20 with factor 0.8 gives 16.
                // Patterns matching no kind return NaN.
                if (IsMinimum || IsFixedRange || IsMinRange)
                    min = _min;
                else if (IsMaxRange)
                    min = _max * _factor;

                return min;
            }
        }

        public double Maximum
        {
            get
            {
                double max = double.NaN;

                // A min range derives its upper bound, so minimum 10 with factor 1.5 gives 15.
                if (IsMaximum || IsFixedRange || IsMaxRange)
                    max = _max;
                else if (IsMinRange)
                    max = _min * _factor;

                return max;
            }
        }

        public double Min => _min;
        public double Max => _max;
        public double Factor => _factor;

        public double Value
        {
            get
            {
                double result;

                // Returns the stored anchor bound, not a derived one, and falls back to _min for
                // fixed or unmatched patterns, which may be NaN.
                if (IsMinimum || IsMinRange)
                    result = _min;
                else if (IsMaximum || IsMaxRange)
                    result = _max;
                else
                    result = _min;

                return result;
            }
        }

        public double MainThreshold
        {
            get
            {
                double result;

                // Max-type kinds report their upper bound and all others their lower one, the same
                // split ChangedThreshold uses when choosing which field to replace.
                if (IsMaximum || IsMaxRange)
                    result = Maximum;
                else
                    result = Minimum;

                return result;
            }
        }

        /// <summary>
        /// A factor alone does not make a range valid, while min and max both set with a factor
        /// count as valid even though they match no kind.
        /// </summary>
        public bool IsValid => !double.IsNaN(_min) || !double.IsNaN(_max);

        public bool IsValidValue(double value, int decimalPlaces)
        {
            // Rounding happens first, so with 2 decimal places 15.004 becomes 15 and passes an
            // upper bound of 15. NaN bounds are skipped, so a range with neither derived bound
            // accepts every value.
            double rValue = Math.Round(value, decimalPlaces);

            if (!double.IsNaN(Minimum) && rValue < Minimum)
                return false;

            if (!double.IsNaN(Maximum) && rValue > Maximum)
                return false;

            return true;
        }

        public override string ToString()
        {
            string output = "Invalid";

            if (IsMinimum)
                output = "Minimum: " + Minimum;
            else if (IsMaximum)
                output = "Maximum: " + Maximum;
            else if (IsRange)
                output = "Range: " + Minimum + " to " + Maximum;

            return output;
        }
    }
}
