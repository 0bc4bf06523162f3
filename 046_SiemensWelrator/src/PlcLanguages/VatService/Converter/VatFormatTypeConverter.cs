/*
 * Serves as a StringConverter for a watch table line's format cell. ConvertFrom and ConvertTo
 * accept either a plain string or a MultiLanguageString and pass each to the line's conversion
 * helper, which alone decides the mapping. A null value converts to null in both directions. Any
 * other source or destination type falls back to the base StringConverter. The settings object is
 * only stored and exposed here, never read.
 */
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Converter
{
    /// <summary>
    /// TypeConverter of a watch table line's display format: maps between the internal format
    /// name and its localized text through the line's <see cref="VatFormatConversionHelper"/>,
    /// and offers the formats allowed for the line's operand as standard values.
    /// </summary>
    internal class VatFormatTypeConverter : StringConverter
    {
        /// <summary>
        /// Given at construction; the helper is later built from this same line, so converter and
        /// helper always refer to one line.
        /// </summary>
        private readonly IVarLineInternal m_Line;
        private readonly object m_Settings;
        private VatFormatConversionHelper m_FormatConversionHelper;

        /// <summary>
        /// Creates the converter of one line; the settings are those of the line's service.
        /// </summary>
        public VatFormatTypeConverter(IVarLineInternal line, object settings)
        {
            m_Line = line;
            m_Settings = settings;
        }

        /// <summary>The line whose format is converted.</summary>
        internal IVarLineInternal Line
        {
            get { return m_Line; }
        }

        /// <summary>The settings of the line's service, as given at construction.</summary>
        internal object Settings
        {
            get { return m_Settings; }
        }

        /// <summary>
        /// The conversion helper; created on first use and then kept.
        /// </summary>
        internal VatFormatConversionHelper FormatConversionHelper
        {
            get
            {
                // Built on first use, so a converter that is never asked to convert creates no
                // helper; every later conversion reuses this one instance.
                if (m_FormatConversionHelper == null)
                {
                    m_FormatConversionHelper = new VatFormatConversionHelper(m_Line);
                }

                return m_FormatConversionHelper;
            }
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            // A null source type is answered false here, before the base check is reached.
            if (null == sourceType)
            {
                return false;
            }

            if (sourceType == typeof(string) || sourceType == typeof(MultiLanguageString))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (null == value)
            {
                return null;
            }

            // A MultiLanguageString input is tested first and a string second; any other input
            // type, such as an int, goes to the base StringConverter.
            MultiLanguageString multiLanguageString = value as MultiLanguageString;
            if (multiLanguageString != null)
            {
                return FormatConversionHelper.ConvertFromMultiLangugeString(multiLanguageString);
            }

            string text = value as string;
            if (text != null)
            {
                return FormatConversionHelper.ConvertFromString(text);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // Null yields null for every destination type, because this check runs before the
            // destination type is looked at.
            if (null == value)
            {
                return null;
            }

            // When the caller passes no culture, the helper receives the current UI culture to
            // choose the text.
            CultureInfo cultureForText = culture ?? CultureInfo.CurrentUICulture;

            if (destinationType == typeof(string))
            {
                string text = value as string;
                if (text != null)
                {
                    return FormatConversionHelper.ConvertToString(text, cultureForText);
                }

                MultiLanguageString multiLanguageString = value as MultiLanguageString;
                if (multiLanguageString != null)
                {
                    return FormatConversionHelper.ConvertToString(multiLanguageString, cultureForText);
                }
            }

            // A string is wrapped into a MultiLanguageString by the helper, while a value that
            // already is one is returned unchanged.
            if (destinationType == typeof(MultiLanguageString))
            {
                string text = value as string;
                if (text != null)
                {
                    return FormatConversionHelper.ConvertToMultiLanguageString(text);
                }

                if (value is MultiLanguageString)
                {
                    return value;
                }
            }

            // Reached for any other destination type, and also for a string or MultiLanguageString
            // destination when the value is of neither of those types.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Free text is allowed; it goes through ConvertFrom(string).
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // A new collection is built from the helper's list on each call, so the offered values
            // are whatever the helper reports at that moment.
            return new StandardValuesCollection(FormatConversionHelper.SupportedMultiLanguageStrings);
        }
    }
}
