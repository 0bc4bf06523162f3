using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.Safety.Interface.TypeConverter
{
    /// <summary>
    /// Converts an F-signature between its number and its text "0x" + hex digits (at least four, as 054's
    /// BlockSignatureConverter writes it). Text is read into an int (050 casts the result to int; 32-bit
    /// signatures above int.MaxValue keep their bits).
    /// </summary>
    public class SignatureConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }

            return unchecked((int)uint.Parse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && !(value is string))
            {
                return string.Format(CultureInfo.InvariantCulture, "0x{0:X04}", System.Convert.ToUInt32(value is int i ? unchecked((uint)i) : value, CultureInfo.InvariantCulture));
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
