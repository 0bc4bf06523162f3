using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Tool class for converting between DateTime and internal format
    /// </summary>
    static class CompileDateTime
    {
        /// <summary>
        /// Converts the time value to a <see cref="System.DateTime"/> value.
        /// </summary>
        /// <param name="timeValue">Ticks, which contains date and time.</param>
        /// <returns>A <see cref="System.DateTime"/> instance.</returns>
        public static DateTime ConvertToUtc(long timeValue)
        {
            // The ticks are taken as UTC without any offset shift. Values outside the DateTime
            // tick range make the constructor throw ArgumentOutOfRangeException.
            return DateTime.SpecifyKind(new DateTime(timeValue), DateTimeKind.Utc);
        }

        /// <summary>
        /// Converts the <see cref="System.DateTime"/> value to ticks, treating it as UTC.
        /// </summary>
        public static long ConvertToUtc(DateTime dateTime)
        {
            // SpecifyKind relabels the value and does not convert it, so a Local or Unspecified
            // 10:00 yields the same ticks as 10:00 UTC.
            return (dateTime.Kind == DateTimeKind.Utc ? dateTime : DateTime.SpecifyKind(dateTime, DateTimeKind.Utc)).Ticks;
        }
    }
}
