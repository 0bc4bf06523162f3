// Stand-in for the host framework: Siemens.Automation.DataExchange.Export class RawXmlConverter, the type
// converter that marks an attribute's string value as XML to be exchanged as it stands (not escaped as text);
// here it converts between the value and its XML string unchanged.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Automation.DataExchange.Export
{
    public class RawXmlConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string ? value : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && (value == null || value is string))
            {
                return value;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
