using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Converter for failsafe values of type System.DateTime.
    /// </summary>
    public class FailsafeDateTimeConverter : TypeConverter
    {
        /// <summary>
        /// Returns whether this converter can convert the object to the specifed type, using the specifed context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="Type"/> that specifies the type to convert from.</param>
        /// <returns>always <c>true</c></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        /// <summary>
        /// Tests whether the converter can convert the target to given type.
        /// </summary>
        /// <param name="context">the context of the call</param>
        /// <param name="destinationType">the type the should be tested to convert to</param>
        /// <returns>
        /// If it is destination type equals DateTime or if it
        /// the calling converter can convert to the given type.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(DateTime) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given <paramref name="value"/> to a <see cref="DateTime"/>.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The CultureInfo to use as the current culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>
        /// The <see cref="DateTime"/> represented by <paramref name="value"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">is thrown if the parameter value equals null.</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            
            // A DateTime is returned as is; other values are converted by the standard DateTime converter.
            if (value is DateTime)
            {
                return value;
            }

            return TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the given value object to the specified destination type object, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The <see cref="object"/> to convert.</param>
        /// <param name="destinationType">The <see cref="Type"/> object which setermins which was the value should be converted to.</param>
        /// <returns>The local time with its UTC offset as string, a "none" representation for an unset
        /// date or <c>null</c> if the value is null.</returns>
        /// <exception cref="InvalidOperationException">If the given <paramref name="value"/> is not of the type System.DateTime.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // If the value is null it should be handled by the portal
            if (value != null)
            {
                if (!(value is DateTime))
                {
                    // If so a wrong datatype has bound on the portal and is currently displayed
                    // This case should not occur
                    throw new InvalidOperationException("The given value is not of tpye DateTime!");
                }

                // Year 1 (the DateTime.MinValue year, the default value) is treated as unset and
                // shown with the "none" text.
                if (((DateTime)value).Year == 1)
                {
                    return new MultiLanguageString("MsgNoneRepresentation", typeof(FProgramResources));
                }

                return GetFailsafeTimeFormat((DateTime)value);
            }
            
            // If anything is wrong
            return null;
        }

        /// <summary>
        /// Returns the integrated string representation of the given <see cref="DateTime"/>.
        /// </summary>
        /// <param name="time">time for the string representation.</param>
        /// <returns>string representation of the given time.</returns>
        public static string GetFailsafeTimeFormat(DateTime time)
        {
            // An Unspecified kind is taken as local time so that ToUniversalTime and ToLocalTime
            // both treat it as local.
            if (time.Kind == DateTimeKind.Unspecified)
            {
                time = DateTime.SpecifyKind(time, DateTimeKind.Local);
            }

            var utcDateTime = time.ToUniversalTime();
            var localDateTime = time.ToLocalTime();
            // The offset in force at that date, so daylight saving time is taken into account; for
            // example UTC+2 in summer gives "(UTC +2:00)".
            var timeZoneDifference = localDateTime - utcDateTime;
            // Hours and minutes are made positive and the sign comes from the total ticks, so
            // -5:30 prints as "-5:30" and not "--5:-30".
            var timeZoneDifferenceStr = $"(UTC {(timeZoneDifference.Ticks >= 0 ? '+' : '-')}"
                                           + $"{Math.Abs(timeZoneDifference.Hours)}:{Math.Abs(timeZoneDifference.Minutes):00})";
            // The local part uses the current culture's default date and time format.
            var failsafeTimeConverionRes = $"{localDateTime} {timeZoneDifferenceStr}";
            return failsafeTimeConverionRes;
        }
    }
}
