using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;

using Siemens.TechTrace.Editor.Interfaces.Presentation;


namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Type converter class to convert timestamp value to display format and back.
    /// </summary>
    internal class TimestampTypeConverter : TypeConverter
    {
        #region TypeConverter member overrides

        /// <summary>
        /// Can convert from sourceType value? 
        /// </summary>
        /// <param name="context">Input context.</param>
        /// <param name="sourceType">Input destination type.</param>
        /// <returns>canConvertTo.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(string));
        }

        /// <summary>
        /// Can convert to destinationType value? 
        /// </summary>
        /// <param name="context">Input context.</param>
        /// <param name="destinationType">Input destination type.</param>
        /// <returns>canConvertTo.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string));
        }

        /// <summary>
        /// Convert from a display value to a single value. 
        /// </summary> 
        /// <param name="context">Input context.</param>
        /// <param name="culture">Input culture info.</param>
        /// <param name="value">Input value.</param>
        /// <returns>Output value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string stringValue = value as string;
            DateTime dateTimeValue;
            // Unparsable or non-string input yields 0 instead of an error. DateTime ticks are 100
            // ns, so multiplying by 100 gives the value in units a hundredth of a tick; for
            // example, 1 tick becomes 100.
            return (ulong)(stringValue != null && DateTime.TryParse(stringValue, out dateTimeValue)
                ? dateTimeValue.Ticks * 100 : 0);
        }

        /// <summary>
        /// Convert from a single value to a display value. 
        /// </summary>
        /// <param name="context">Input context.</param>
        /// <param name="culture">Input culture info.</param>
        /// <param name="value">Input value.</param>
        /// <param name="destinationType">Input destination type.</param>
        /// <returns>Output value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ulong ulongValue;
            // Anything other than a boxed ulong, including null, shows as empty text.
            if (value is ulong)
                ulongValue = (ulong)value;
            else
            {
                return string.Empty;
            }

            // The value is converted through TraceTime and shown in local time with millisecond
            // precision using a fixed pattern, independent of culture.
            return string.Format("{0:yyyy-MM-dd HH.mm.ss.fff}", TraceTime.ConvertTraceTime(ulongValue).ToLocalTime());
        }

        #endregion
    }
}
