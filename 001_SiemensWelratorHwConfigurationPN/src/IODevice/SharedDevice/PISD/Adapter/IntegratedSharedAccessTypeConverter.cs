/*
 * Wraps another type converter and forwards every query to it, with one exception: ConvertFrom
 * turns the text "---", whether given as a string or a MultiLanguageString, into ObjectId.Null
 * instead of passing it on. This lets a displayed "---" entry map back to the null object id
 * during parsing, while all other conversions, standard values and capability checks keep the
 * wrapped converter's behaviour unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Adapter
{
    /// <summary>
    /// Enables comparison for a NamedValue with "---" string when the value is "ObjectId.Null"
    /// </summary>
    /// <seealso cref="System.ComponentModel.TypeConverter" />
    sealed internal class IntegratedSharedAccessTypeConverter : TypeConverter
    {
        /// <summary>
        /// The wrapped base type converter
        /// </summary>
        private readonly TypeConverter m_WrappedBaseTypeConverter;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegratedSharedAccessTypeConverter"/> class.
        /// </summary>
        /// <param name="wrappedBaseTypeConverter">The wrapped base type converter.</param>
        /// <inheritdoc />
        public IntegratedSharedAccessTypeConverter(TypeConverter wrappedBaseTypeConverter)
        {
            m_WrappedBaseTypeConverter = wrappedBaseTypeConverter;
        }

        /// <inheritdoc />
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return m_WrappedBaseTypeConverter.CanConvertFrom(context, sourceType);
        }

        /// <inheritdoc />
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return m_WrappedBaseTypeConverter.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc />
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return m_WrappedBaseTypeConverter.GetStandardValues(context);
        }

        /// <inheritdoc />
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return m_WrappedBaseTypeConverter.GetStandardValuesSupported(context);
        }

        /// <inheritdoc />
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var stringValue = value as string;
            // Only string or MultiLanguageString input is tested for the marker text; any other
            // type, such as an ObjectId, goes straight to the wrapped converter.
            if (stringValue != null || value is MultiLanguageString)
            {
                // The comparison is exact, on the text from ToString: "---" gives ObjectId.Null,
                // while " --- " or "--" falls through to the wrapped converter.
                if (Equals("---", value.ToString()))
                {
                    return ObjectId.Null;
                }
            }

            return m_WrappedBaseTypeConverter.ConvertFrom(context, culture, value);
        }

        /// <inheritdoc />
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // There is no reverse mapping here, so how ObjectId.Null is turned back into text is
            // decided by the wrapped converter alone.
            return m_WrappedBaseTypeConverter.ConvertTo(context, culture, value, destinationType);
        }
    }
}
