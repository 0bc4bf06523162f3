/*
 * Formats a non-minimum DateTime as local time, using the culture's short date pattern, a " - "
 * separator and its long time pattern extended with milliseconds. DateTime.MinValue and
 * non-DateTime values go to the standard DateTimeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    class DateTimeTypeConverter : DateTimeConverter
    {
        public override Object ConvertTo( ITypeDescriptorContext context,
                                          CultureInfo culture,
                                          Object value,
                                          Type destinationType )
        {
            if( (value is System.DateTime) && (System.DateTime.MinValue != (System.DateTime)value) )
            {
                var currentCulture = CultureInfo.CurrentCulture;
                // With a null culture the current culture supplies the patterns.
                var dateTimeFormat = (DateTimeFormatInfo)(culture ?? currentCulture).GetFormat(typeof(DateTimeFormatInfo));

                // Spaces become narrow no-break spaces, so the time part such as "1:05:09 PM"
                // cannot be split across lines.
                String      sLongTimePattern    = dateTimeFormat.LongTimePattern.Replace(' ', '\u202F');

                // Displaying "ss.fff" instead of "ss".
                String      dateTimeStr         = sLongTimePattern.Replace("ss", "ss.fff");

                String      formatDateTimePattern = dateTimeFormat.ShortDatePattern + " - " + dateTimeStr;

            	var dt = TimeZone.CurrentTimeZone.ToLocalTime ((DateTime)value);

            	return dt.ToLocalTime().ToString( formatDateTimePattern, culture );
            }

            return base.ConvertTo( context, culture, value, destinationType );
        }
    }
}
