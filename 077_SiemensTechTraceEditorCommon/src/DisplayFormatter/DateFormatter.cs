/*
 * Shows a value as a year-month-day date through Date. It falls back to the base hex text when the
 * value can't become a ushort.
 */
using System;
using Siemens.TechTrace.Editor.Common.DataTypes;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class DateFormatter : DateTimeFormatterBase
    {
        public override string Format(double value)
        {
            try
            {
                // Convert.ToUInt16 rounds to the nearest integer. It throws OverflowException for
                // NaN and for results outside 0..65535, which sends the value to the fallback.
                return Date.GetInFormatYearMonthDay(Convert.ToUInt16(value));
            }
            catch (OverflowException)
            {
                return base.Format(value);
            }
        }
    }
}
