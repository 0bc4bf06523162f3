/*
 * Shows a value as a time of day through LTOD. Values that are negative, NaN or past the upper
 * bound fall back to base hex.
 */
using System;
using Siemens.TechTrace.Editor.Common.DataTypes;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class LTODFormatter : DateTimeFormatterBase
    {
        public override string Format(double value)
        {
            string inFormatTimeOfDay;
            try
            {
                var integerValue = Convert.ToUInt64(value);
                // The limit is one less than 86,400 × 10^9. A value of exactly 86,400 × 10^9 is
                // shown as hex.
                inFormatTimeOfDay = (integerValue > 86399999999999UL)
                    ? base.Format(value)
                    : LTOD.GetInFormatTimeOfDay(integerValue);
            }
            catch (OverflowException)
            {
                inFormatTimeOfDay = base.Format(value);
            }
            return inFormatTimeOfDay;
        }
    }
}
