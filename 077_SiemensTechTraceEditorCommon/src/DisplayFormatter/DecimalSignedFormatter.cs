/*
 * Shows an integer-typed signal as signed decimal. Utils first converts the value for the type
 * code and the DecimalSigned format, then a format string chosen by type code prints it.
 */
using System;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class DecimalSignedFormatter : IDisplayFormatter
    {
        private TraceConfigurationSignalTypeCode m_TypeCode;

        public DecimalSignedFormatter(TraceConfigurationSignalTypeCode typeCode)
        {
            // Only the codes that IsInteger accepts get past this check. Any other code throws an
            // ArgumentException.
            if (!typeCode.IsInteger())
                throw new ArgumentException($"Unsupported type '{typeCode}'", nameof(typeCode));

            m_TypeCode = typeCode;
        }

        public string Format(double value)
        {
            var convertedValue = Utils.ConvertSignedUnsignedDoubleValues(value, m_TypeCode, TraceDisplayFormat.DecimalSigned);
            string formatString;
            // G7 and G15 print up to 7 and 15 significant digits. F0 rounds to a whole number with
            // no decimal point, so 42.6 becomes "43".
            if (m_TypeCode == TraceConfigurationSignalTypeCode.FLOAT)
                formatString = "G7";
            else if (m_TypeCode == TraceConfigurationSignalTypeCode.DOUBLE)
                formatString = "G15";
            else
                formatString = "F0";
            // No culture is passed, so the current culture decides the minus sign and digit
            // grouping.
            return convertedValue.ToString(formatString);
        }
    }
}
