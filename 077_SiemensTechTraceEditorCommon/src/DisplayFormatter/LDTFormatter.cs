/*
 * Shows a value as a date and time through LDT.GetInFormatDateAndTime. Values that don't fit in a
 * non-negative long go to the base hex fallback.
 */
using System;
using Siemens.TechTrace.Editor.Common.DataTypes;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class LDTFormatter : DateTimeFormatterBase
    {
        public override string Format(double value)
        {
            string inFormatDT;
            try
            {
                // Convert.ToUInt64 rounds, and it throws OverflowException for NaN, for values
                // that round below zero such as -1, and for values of 2^64 and above.
                var integerValue = Convert.ToUInt64(value);
                // This check also sends values between Int64.MaxValue and ulong.MaxValue to the
                // fallback.
                inFormatDT = (integerValue > Int64.MaxValue)
                    ? base.Format(value)
                    : LDT.GetInFormatDateAndTime(integerValue);
            }
            catch (OverflowException)
            {
                inFormatDT = base.Format(value);
            }
            return inFormatDT;
        }
    }
}
