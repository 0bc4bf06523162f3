/*
 * Shows a value as a time of day through TimeOfDay. Values that are negative, NaN or above the
 * bound fall back to base hex.
 */
using System;
using Siemens.TechTrace.Editor.Common.DataTypes;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class TimeOfDayFormatter : DateTimeFormatterBase
    {
        public override string Format(double value)
        {
            string inFormatTimeOfDay;

            try
            {
                var convertedValue = Convert.ToUInt32(value);
                // 86399999 is one less than 86,400,000. Values up to that bound, after rounding,
                // are formatted and larger ones show as hex.
                inFormatTimeOfDay = (convertedValue > 86399999u)
                    ? base.Format(value)
                    : TimeOfDay.GetInFormatTimeOfDay(convertedValue);
            }
            catch (OverflowException)
            {
                inFormatTimeOfDay = base.Format(value);
            }

            return inFormatTimeOfDay;
        }
    }
}
