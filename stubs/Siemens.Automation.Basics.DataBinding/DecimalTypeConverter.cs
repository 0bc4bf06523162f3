// Stands in for the host framework's Siemens.Automation.Basics.DataBinding.DecimalTypeConverter: shows a number
// as text (with a fixed number of decimals, or as it is) and reads typed text back as a number of the input
// type (a non-negative or unsigned input type refuses negative numbers).
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Automation.Basics.DataBinding
{
    public class DecimalTypeConverter : TypeConverter
    {
        private readonly int? m_DecimalValues;

        public DecimalTypeConverter(InputType inputType, bool doShowExtension)
        {
            InputType = inputType;
            DoShowExtension = doShowExtension;
        }

        public DecimalTypeConverter(InputType inputType, int decimalValues)
        {
            InputType = inputType;
            m_DecimalValues = decimalValues;
        }

        public InputType InputType { get; }

        /// <summary>Whether the fraction of a number is shown (otherwise whole numbers only).</summary>
        public bool DoShowExtension { get; }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string) || value == null || value is string)
                return base.ConvertTo(context, culture, value, destinationType);
            decimal number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            culture = culture ?? CultureInfo.CurrentCulture;
            if (m_DecimalValues.HasValue)
                return number.ToString("F" + m_DecimalValues.Value, culture);
            return DoShowExtension ? number.ToString("G", culture) : decimal.Truncate(number).ToString("F0", culture);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string text))
                return base.ConvertFrom(context, culture, value);
            decimal number = decimal.Parse(text.Trim(), NumberStyles.Number, culture ?? CultureInfo.CurrentCulture);
            if ((InputType == InputType.NonNegative || InputType == InputType.Unsigned) && number < 0)
                throw new FormatException("A negative number is not allowed here: " + text);
            return number;
        }
    }
}
