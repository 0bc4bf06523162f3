using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

using Siemens.TechTrace.Editor.Common.CultureVariant;
using Siemens.TechTrace.Editor.Common.DisplayFormatter;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;


namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Converts value to display format and back for SignalDataValue. 
    /// </summary>
    public class NvtSignalDisplayFormatTypeConverter : SignalDisplayFormatTypeConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NvtSignalDisplayFormatTypeConverter"/> class.
        /// </summary>
        /// <param name="signal">The signal.</param>
        public NvtSignalDisplayFormatTypeConverter(ISignal signal)
            : base(signal)
        {
            ExceptionHelper.ThrowIfNull(signal, "signal");

            // The signal's own format and data type are captured before the base values are
            // adjusted below; named-value lookup and formatting keep using these originals.
            m_OriginalDisplayFormat = signal.DisplayFormat;
            m_OriginalDataType = signal.DataTypeCode;
            // Only INvtSignal carries named values; for other signals the dictionary stays null.
            INvtSignal namedValueSignal = signal as INvtSignal;
            if (namedValueSignal != null)
            {
                m_NamedValues = namedValueSignal.NvtValues;
            }
            m_DisplayFormatFactory = DisplayFormatterFactory.Instance;
            m_NamedValueFormatterHelper = _Helper.NamedValueFormatterHelper.Instance;

            //Get Display format and actual solved data type.
            TraceDisplayFormat actualDisplayFormat;
            TraceConfigurationSignalTypeCode actualDataType;
            // The helper may widen the inherited format and data type so the base converter
            // accepts double values; the resolved pair replaces the base properties.
            m_NamedValueFormatterHelper.AllowDoubleValues(DisplayFormat, DataType, out actualDisplayFormat, out actualDataType);
            DisplayFormat = actualDisplayFormat;
            DataType = actualDataType;
        }

        #region TypeConverter member overrides

        /// <summary>
        /// Convert from a display value to a single value. 
        /// </summary>
        /// <param name="context">Input context.</param>
        /// <param name="culture">Input culture info.</param>
        /// <param name="value">Input value.</param>
        /// <returns>Output value.</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Null has no display form, so it is reported as an invalid format rather than passed
            // to the base converter.
            if (value == null)
                throw new TypeConversionException(new MultiLanguageString("TypeConverter_InvalidFormat", typeof(CommonResource)));
            
            // if value is a string, first check if this is a string representation of a named value
            if (value is string)
            {
                var stringValue = value.ToString();
                string normalizedText;
                // When the text matches a named value it is swapped for its normalized text before
                // the base conversion; other text goes to the base unchanged.
                if (m_NamedValueFormatterHelper.TryGetNamedValueFromText(stringValue, m_NamedValues, m_OriginalDisplayFormat, m_OriginalDataType, out normalizedText))
                {
                    return base.ConvertFrom(context, culture, normalizedText);
                }
            }
            return base.ConvertFrom(context, culture, value);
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
            double doubleValue;
            // Only double input is formatted; anything else, including null, is rejected.
            if (value != null && value is double)
                doubleValue = (double)value;
            else
                throw new TypeConversionException(new MultiLanguageString("TypeConverter_InvalidFormat", typeof(CommonResource)));
           
            // A string target is always formatted with the named-value formatter, but a
            // MultiLanguageString target only for non-NaN values; NaN for that target falls
            // through to the base converter.
            if (destinationType == typeof(string)
                || (destinationType == typeof(MultiLanguageString) && !double.IsNaN(doubleValue)))
            {
                return m_DisplayFormatFactory.GetNvtDisplayFormatter(m_OriginalDisplayFormat, m_OriginalDataType, m_NamedValues).Format(doubleValue);
            }

            return base.ConvertTo(context, culture, doubleValue, destinationType);
        }

        #endregion

        private readonly IDictionary<string, ValueUnion> m_NamedValues;
        private readonly IDisplayFormatterFactory m_DisplayFormatFactory;
        private readonly _Helper.INamedValueFormatterHelper m_NamedValueFormatterHelper;
        private readonly TraceConfigurationSignalTypeCode m_OriginalDataType;
        private readonly TraceDisplayFormat m_OriginalDisplayFormat;

    }
}
