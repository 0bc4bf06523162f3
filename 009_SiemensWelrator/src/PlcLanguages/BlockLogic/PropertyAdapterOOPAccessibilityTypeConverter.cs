/*
 * Converts OOP accessibility values, held as MultiLanguageString, to MultiLanguageString or plain
 * text, and offers the entries of PropertyAdapterProviderOOPAccessibility.s_Accessibilities as
 * standard values for property editors.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Automation = Siemens.Automation;
using ComponentModel = System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Type converter for section of class member element
    /// </summary>
    class PropertyAdapterOOPAccessibilityTypeConverter : ComponentModel.TypeConverter
    {
        #region TypeConverter Members

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Besides MultiLanguageString and String, any target the base TypeConverter supports
            // is also reported as convertible.
            return destinationType == typeof(Automation.Basics.MultiLanguageString) ||
                    destinationType == typeof(String) ||
                    base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            object value,
            Type destinationType)
        {
            if (null == destinationType)
            {
                throw new ArgumentNullException(nameof(destinationType));
            }

            // enviroment independenmt value is stored in member attribute
            Automation.Basics.MultiLanguageString stringValue = value as Automation.Basics.MultiLanguageString;

            // Any value that is not a MultiLanguageString, including null, becomes an empty value
            // of the requested type.
            if (destinationType == typeof(Automation.Basics.MultiLanguageString))
            {
                return stringValue == null ? new Automation.Basics.MultiLanguageString(String.Empty) : stringValue;
            }
            else if (destinationType == typeof(String))
            {
                // Text output is localized by calling ToString with the given culture.
                return stringValue == null ? String.Empty : stringValue.ToString(culture);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }



        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Standard values are offered, but since GetStandardValuesExclusive is not overridden
            // the base class still allows free input.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Built from the dictionary's Values, so editors see the mapped accessibility values
            // rather than the enum keys.
            return new StandardValuesCollection(PropertyAdapterProviderOOPAccessibility.s_Accessibilities.Values);
        }



        #endregion // TypeConverter Members
    }
}
