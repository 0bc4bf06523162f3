/*
 * Shows FLOAT and DOUBLE signals in decimal with the invariant culture. When the converter reports
 * the value's bytes as denormal, it shows the raw bytes as hex instead. A FLOAT value is first
 * narrowed to 32 bits so that its own bit pattern is the one tested.
 */
using System;
using System.Globalization;
using Siemens.TechTrace.Editor.Common._Helper;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class FloatFormatter : IDisplayFormatter
    {
        private readonly IByteArrayConverter m_ByteArrayConverter;

        private readonly TraceConfigurationSignalTypeCode m_TypeCode;

        public FloatFormatter(TraceConfigurationSignalTypeCode typeCode)
        {
            // Only FLOAT and DOUBLE are accepted, which guarantees that one branch of Format runs.
            if (typeCode != TraceConfigurationSignalTypeCode.FLOAT && typeCode != TraceConfigurationSignalTypeCode.DOUBLE)
                throw new ArgumentException($"Unsupported type '{typeCode}'", nameof(typeCode));

            m_TypeCode = typeCode;
            // The shared ByteArrayConverter instance both tests for denormals and produces the hex
            // text.
            m_ByteArrayConverter = ByteArrayConverter.Instance;
        }

        public string Format(double value)
        {
            // Because of the constructor check, this null is always replaced before it is
            // returned.
            string outputString = null;

            if (m_TypeCode == TraceConfigurationSignalTypeCode.FLOAT)
            {
                // The cast to float rounds the double to single precision, so the test sees the
                // 4-byte float pattern rather than the 8-byte double pattern.
                var bytes = BitConverter.GetBytes((float)value);
                // The invariant culture always uses "." as the decimal separator. The float cast
                // is applied again so that the text matches the tested bits.
                outputString = m_ByteArrayConverter.IsDenormal(bytes) ? m_ByteArrayConverter.ToHexString(bytes) : ((float)value).ToString(CultureInfo.InvariantCulture);
            }
            else if (m_TypeCode == TraceConfigurationSignalTypeCode.DOUBLE)
            {
                // The DOUBLE branch tests and prints all 8 bytes of the value unchanged.
                var bytes = BitConverter.GetBytes(value);
                outputString = m_ByteArrayConverter.IsDenormal(bytes) ? m_ByteArrayConverter.ToHexString(bytes) : value.ToString(CultureInfo.InvariantCulture);
            }

            return outputString;
        }
    }
}
