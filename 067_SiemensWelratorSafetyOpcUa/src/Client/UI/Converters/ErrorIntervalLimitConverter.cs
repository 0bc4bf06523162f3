/*
 * Converts between a fixed list of minute values stored as ushort and invariant decimal text for a
 * property editor. GetStandardValues offers the list, and marking it exclusive keeps free text
 * out. ConvertFrom accepts only text that parses to a listed value, while ConvertTo writes a
 * ushort back as digits. Other types fall to TypeConverter's default handling.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI.Converters
{
    /// <summary>
    /// The choices of a consumer's SafetyErrorIntervalLimit (minutes) for its combo box: the values OPC UA Safety
    /// allows, 6, 60 and 600 (600 the default the adapter shows), and none else; shown and parsed as decimal text.
    /// </summary>
    public class ErrorIntervalLimitConverter : TypeConverter
    {
        private static readonly ushort[] s_Values = { 6, 60, 600 };

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) => new StandardValuesCollection(s_Values);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // NumberStyles.None rejects signs and spaces, so "+60" or " 60" fail; a parsed but
                // unlisted value such as 30 fails the IndexOf check.
                if (ushort.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out ushort minutes) && Array.IndexOf(s_Values, minutes) >= 0)
                {
                    return minutes;
                }
                // Both a parse failure and an unlisted value end here, with the rejected text as
                // the message.
                throw new FormatException(text);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ushort minutes)
            {
                // The invariant culture makes the digits parse back through ConvertFrom.
                return minutes.ToString(CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
