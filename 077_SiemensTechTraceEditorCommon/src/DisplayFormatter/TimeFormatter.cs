/*
 * Shows a value as a signed duration. It tries Time with the value as an int first. If that
 * overflows, it retries LTime with the value multiplied by 1,000,000, and as a last resort it
 * falls back to base hex.
 */
using System;
using Siemens.TechTrace.Editor.Common.DataTypes;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class TimeFormatter : DateTimeFormatterBase
    {
        public override string Format(double value)
        {
            try
            {
                // Convert.ToInt32 rounds, and it throws OverflowException for NaN and for values
                // outside the int range.
                return Time.GetInFormatSignedDuration(Convert.ToInt32(value));
            }
            catch (OverflowException)
            {
                try
                {
                    // The product is rounded to a long. NaN throws again here, which leads to the
                    // hex fallback.
                    return LTime.GetInFormatSignedDuration(Convert.ToInt64(value * 1000000.0));
                }
                catch (OverflowException)
                {
                    return base.Format(value);
                }
            }
        }
    }
}
