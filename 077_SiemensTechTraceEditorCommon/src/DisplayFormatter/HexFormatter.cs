/*
 * Hex formatter with base 16 and 4 bits per digit. For FLOAT and DOUBLE it shows the IEEE bit
 * pattern, not the numeric value.
 */
using System;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class HexFormatter : FormatterBase
    {
        public HexFormatter(TraceConfigurationSignalTypeCode typeCode)
            : base(16, 4, typeCode)
        {
        }

        public override string Format(double value)
        {
            double correctedValue;

            // The float is reinterpreted as its 32-bit pattern, so 1.0 becomes 0x3F800000 and
            // prints as "16#3F80_0000" when the digit count is 8.
            if (m_TypeCode == TraceConfigurationSignalTypeCode.FLOAT)
                correctedValue = BitConverter.ToUInt32(BitConverter.GetBytes((float)value), 0);
            else if (m_TypeCode == TraceConfigurationSignalTypeCode.DOUBLE)
                correctedValue = BitConverter.ToUInt64(BitConverter.GetBytes(value), 0);
            else
                correctedValue = value;
            return base.Format(correctedValue);
        }
    }
}
