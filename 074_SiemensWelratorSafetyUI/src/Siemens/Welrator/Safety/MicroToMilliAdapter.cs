using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.Safety
{
    /// <summary>
    /// Shows a time the object holds in microseconds in milliseconds (the cycle, phase shift and
    /// warn times of the F-runtime groups of the PLCs that count them in microseconds), and takes
    /// an entered number of milliseconds back as microseconds.
    /// </summary>
    internal class MicroToMilliAdapter : TypeConverter
    {
        private const decimal MicrosecondsPerMillisecond = 1000m;

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// The entered milliseconds as whole microseconds; text that is no number throws, as the
        /// adapters' validation expects of a converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                decimal milliseconds = decimal.Parse(text.Trim(), NumberStyles.Number, culture ?? CultureInfo.CurrentCulture);
                return (int)Math.Round(milliseconds * MicrosecondsPerMillisecond, MidpointRounding.AwayFromZero);
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// The microseconds as milliseconds (with the fraction a microsecond count leaves).
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && !(value is string))
            {
                decimal microseconds = System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                return (microseconds / MicrosecondsPerMillisecond).ToString(culture ?? CultureInfo.CurrentCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
