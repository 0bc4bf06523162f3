/*
 * Converts a DateTime to local time and formats it with the general "G" pattern. DateTime.MinValue
 * and non-string targets go to the base UTC converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// A PeTypeConverter for converting to UTC based DateTime to/from string.
    /// </summary>
    internal sealed class UtcTypeConverter : Siemens.Automation.Basics.PeTypeConverter.UtcTypeConverter
    {
        public override object ConvertTo(
                ITypeDescriptorContext context, CultureInfo culture, object value,
                Type destinationType)
        {
            // The cast runs before any check, so value must be a boxed DateTime for every
            // destination type.
            var dt = (DateTime)value;

            if (destinationType == typeof(string) && (DateTime.MinValue != dt))
            {
                dt = dt.ToLocalTime();
                // "G" is short date plus long time, for example "6/15/2009 1:45:30 PM" in en-US.
                return dt.ToString("G", culture);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
