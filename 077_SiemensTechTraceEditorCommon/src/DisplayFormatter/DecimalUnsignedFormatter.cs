/*
 * Shows an integer-typed signal as unsigned decimal. Utils converts the value with
 * DecimalUnsigned, then G7, G15 or F0 prints the result, chosen by type code.
 */
using System;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class DecimalUnsignedFormatter : IDisplayFormatter
    {
        private TraceConfigurationSignalTypeCode m_TypeCode;

        public DecimalUnsignedFormatter(TraceConfigurationSignalTypeCode typeCode)
        {
            if (!typeCode.IsInteger())
                throw new ArgumentException($"Unsupported type '{typeCode}'", nameof(typeCode));

            m_TypeCode = typeCode;
        }

        public string Format(double value)
        {
            var convertedValue = Utils.ConvertSignedUnsignedDoubleValues(value, m_TypeCode, TraceDisplayFormat.DecimalUnsigned);
            string formatString;
            // FLOAT takes 7 significant digits, DOUBLE takes 15, and every other code prints as a
            // rounded whole number through F0.
            if (m_TypeCode == TraceConfigurationSignalTypeCode.FLOAT)
                formatString = "G7";
            else if (m_TypeCode == TraceConfigurationSignalTypeCode.DOUBLE)
                formatString = "G15";
            else
                formatString = "F0";
            // This uses the current culture, because no IFormatProvider is given.
            return convertedValue.ToString(formatString);
        }
    }
}
