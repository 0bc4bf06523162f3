// Stand-in for the host framework: Siemens.Automation.Basics.DataBinding.TypeConverters class
// MultiLanguageStringTypeConverter, the converter of properties of type MultiLanguageString: shown as their text.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Automation.Basics.DataBinding.TypeConverters
{
    public class MultiLanguageStringTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is MultiLanguageString text)
            {
                return text.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
