/*
 * Shared fallback for the date and time formatters: it shows the raw value as hex with a
 * QWORD-sized digit count. If that formatting throws, it returns "OutOfRange".
 */
using System;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    internal class DateTimeFormatterBase : IDisplayFormatter
    {
        /// <summary>
        /// Built with QWORD, so the fallback pads to QWORD's digit count whatever the signal's own
        /// type. Because QWORD is not FLOAT or DOUBLE, the value is not reinterpreted as float
        /// bits.
        /// </summary>
        private readonly HexFormatter m_HexFormatter;

        public DateTimeFormatterBase()
        {
            m_HexFormatter = new HexFormatter(TraceConfigurationSignalTypeCode.QWORD);
        }

        public virtual string Format(double value)
        {
            try
            {
                return m_HexFormatter.Format(value);
            }
            catch (Exception)
            {
                // Any exception is caught here, not just overflow.
                return "OutOfRange";
            }
        }
    }
}
