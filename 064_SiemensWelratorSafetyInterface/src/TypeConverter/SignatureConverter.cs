namespace Siemens.Welrator.Safety.Interface.TypeConverter
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Converts a signature between its value (an int) and its displayable form, "0x" and at least four upper-case hex
    /// digits, as BlockSignatureConverter shows it and a loadable binary's Checksum gives it. Callers use it as a
    /// type converter (ConvertFromString, ConvertToString, ConvertTo).
    /// </summary>
    public class SignatureConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>A text with or without "0x" gives its hex value as an int; a text that is no hex number gives null.</summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                text = text.Trim();
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    text = text.Substring(2);
                }
                return int.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out int signature) ? (object)signature : null;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType().IsPrimitive && !(value is bool))
            {
                return string.Format(CultureInfo.InvariantCulture, "0x{0:X04}", value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
