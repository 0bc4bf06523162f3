/*
 * Extension methods on double that count the decimal and integer digits of a value, step it by
 * units in the last place through its IEEE 754 bit pattern, measure the gap to the next larger
 * value, and compare two values against a threshold. NextUp and NextDown call ChangeByUlp with +1
 * and -1, while GetUlp takes one upward step inline and subtracts. NaN and infinities come back
 * unchanged from the stepping methods and as -1 from the digit counters.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Siemens.TechTrace.Editor.Common.Extensions
{
    internal static class DoubleExtensions
    {
        /// <summary>
        /// The separator is a fixed '.' because DecimalPlaces formats with InvariantCulture,
        /// whatever the current culture is.
        /// </summary>
        private const char invariantDecimalSeparator = '.';

        public static int DecimalPlaces(this double val)
        {
            if (double.IsPositiveInfinity(val) || double.IsNegativeInfinity(val) || double.IsNaN(val))
            {
                return -1;
            }

            // Counts the digits after the '.' of the invariant round-trip text, e.g. 12.345 gives
            // 3 and 5 gives 0; in exponent text the exponent shifts them, so 1.5E-05 gives 6.
            var text = val.ToString(CultureInfo.InvariantCulture);
            var exponentIndex = text.IndexOf('E');
            var exponent = exponentIndex < 0 ? 0 : int.Parse(text.Substring(exponentIndex + 1), CultureInfo.InvariantCulture);
            // Math.Max clamps large positive exponents, e.g. 1.5E+20 has 1 fraction digit and
            // exponent 20, so 1 - 20 becomes 0.
            return Math.Max(0,
                text.SkipWhile(c => c != invariantDecimalSeparator)
                   .Skip(1)
                   .TakeWhile(c => c != 'E')
                   .Count() - exponent);
        }

        /// <summary>
        /// Counts the digits of the integer part after dropping the sign and truncating, e.g.
        /// -123.9 gives 3 and 0.5 gives 1 for its "0".
        /// </summary>
        public static int DigitPlaces(this double val)
        {
            if (double.IsPositiveInfinity(val) || double.IsNegativeInfinity(val) || double.IsNaN(val))
            {
                return -1;
            }

            // Digits before decimal point
            var firstPart = (long)Math.Abs(val);
            return firstPart.ToString(CultureInfo.InvariantCulture).Length;
        }

        /// <summary>
        /// double.MaxValue is returned as is so the result never steps onto positive infinity; NaN
        /// fails the comparison and is also returned unchanged.
        /// </summary>
        public static double NextUp(this double val)
        {
            if (val < double.MaxValue)
            {
                return val.ChangeByUlp(1);
            }

            return val;
        }

        /// <summary>
        /// double.MinValue is returned as is so the result never steps onto negative infinity.
        /// </summary>
        public static double NextDown(this double val)
        {
            if (val > double.MinValue)
            {
                return val.ChangeByUlp(-1);
            }

            return val;
        }

        /// <summary>
        /// Reads the bits as a signed long, where positive doubles grow with l and negative doubles
        /// grow in magnitude as l rises from long.MinValue, so each of the |ulp| steps moves one
        /// representable value; crossing zero costs one extra step, e.g. ChangeByUlp(0.0, -2) gives
        /// -0.0 and then -4.9E-324.
        /// </summary>
        public static double ChangeByUlp(this double val, int ulp)
        {
            if (!double.IsInfinity(val) && !double.IsNaN(val) && ulp != 0)
            {
                var current = val;
                if (ulp < 0)
                {
                    for (var i = ulp; i < 0; i++)
                    {
                        var l = BitConverter.DoubleToInt64Bits(current);
                        // Zero bits are +0.0, and l - 1 would be all ones, which is not a number,
                        // so the step lands on -0.0 instead.
                        if (l == 0)
                        {
                            // Negative zero
                            current = -0.0;
                        }
                        else if (l > 0)
                        {
                            // Positive numbers
                            current = BitConverter.Int64BitsToDouble(l - 1);
                        }
                        else
                        {
                            // Negative numbers
                            current = BitConverter.Int64BitsToDouble(l + 1);
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < ulp; i++)
                    {
                        var l = BitConverter.DoubleToInt64Bits(current);
                        // long.MinValue is the bit pattern of -0.0; l - 1 would wrap around to
                        // long.MaxValue, so the step lands on +0.0 instead.
                        if (l == long.MinValue)
                        {
                            current = 0.0; // Positive Zero
                        }
                        else if (l >= 0)
                        {
                            // Positive numbers
                            current = BitConverter.Int64BitsToDouble(l + 1);
                        }
                        else
                        {
                            // Negative numbers
                            current = BitConverter.Int64BitsToDouble(l - 1);
                        }
                    }
                }

                return current;
            }

            return val;
        }

        /// <summary>
        /// Returns the smallest gap between val and another floating-point value that is greater than val.
        /// </summary>
        /// <param name="val">The floating point value</param>
        public static double GetUlp(this double val)
        {
            if (!double.IsInfinity(val) && !double.IsNaN(val))
            {
                var l = BitConverter.DoubleToInt64Bits(val == 0.0 ? 0.0 : val);
                // Steps the bit pattern toward the next greater value; negative zero is treated as
                // positive zero, and negative values step toward zero.
                var current = BitConverter.Int64BitsToDouble(l < 0 ? l - 1 : l + 1);
                // The difference is the gap size, e.g. 2.220446049250313E-16 for 1.0 and
                // double.Epsilon for 0.0; for negative values the step goes toward zero, so the
                // gap stays positive.
                return current - val;
            }

            return val;
        }

        /// <summary>
        /// No positive double is below double.Epsilon, so the inner test holds only when val -
        /// comparative is zero, and this returns true for any two unequal finite values and when
        /// the difference is NaN.
        /// </summary>
        public static bool SignificantDifference(this double val, double comparative)
        {
            return !CompareTo(val, comparative, double.Epsilon);
        }

        /// <summary>
        /// The test is strict, e.g. 1.0 against 1.05 with threshold 0.1 gives true, and with
        /// threshold 0.05 gives false.
        /// </summary>
        public static bool CompareTo(this double val, double comparative, double compareThreshold)
        {
            return Math.Abs(val - comparative) < compareThreshold;
        }
    }
}
