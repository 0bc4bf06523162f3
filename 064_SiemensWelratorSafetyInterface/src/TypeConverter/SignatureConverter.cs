using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.Safety.Interface.TypeConverter
{
    /// <summary>
    /// Converts a signature (an int, as the signature cells and safety mode services hand it) to the text the editors show,
    /// eight hex digits ("X8", as 074's editor logic formats signatures), and a checksum text back to its value (a block's
    /// checksum reads "0x" and hex digits, 009's ClassicLoadableBinary.Checksum).
    /// </summary>
    public class SignatureConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                text = text.Trim();
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    text = text.Substring(2);
                }
                return int.Parse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && (value is int || value is uint))
            {
                return ((IFormattable)value).ToString("X8", CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
