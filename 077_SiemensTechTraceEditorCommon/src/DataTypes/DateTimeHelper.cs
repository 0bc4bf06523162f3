/*
 * Shared constants and small routines for the date and time types. The constants cover unit
 * factors in nanoseconds and milliseconds, unit suffixes, delimiters and the regex group names
 * used to build and read parse patterns. The routines print a sub-second nanosecond value in
 * three-digit groups, read and range-check a captured regex group, and pick a nanosecond factor
 * for each date-time signal type.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DataTypes
{
    public static class DateTimeHelper
    {
        public const long NsPerNs = 1L;
        public const long NsPerUs = 1000L;
        public const long NsPerMs = 1000000L;
        public const long NsPerSec = 1000000000L;
        /// <summary>
        /// Each factor builds on the one before: 60 × NsPerSec, then 60 × NsPerMinute, then 24 ×
        /// NsPerHour. These three exceed the int range, so the literals are typed long.
        /// </summary>
        public const long NsPerMinute = 60000000000;
        public const long NsPerHour = 3600000000000;
        public const long NsPerDay = 86400000000000;

        public const int MsPerMs = 1;
        public const int MsPerSec = 1000;
        public const int MsPerMinute = 60000;
        public const int MsPerHour = 3600000;
        /// <summary>
        /// 86400000 is 24 × 3600 × 1000.
        /// </summary>
        public const int MsPerDay = 86400000;

        public const string UnitNs = "ns";
        public const string UnitUs = "us";
        public const string UnitMs = "ms";
        public const string UnitSec = "s";
        public const string UnitMinute = "m";
        public const string UnitHour = "h";
        public const string UnitDay = "d";

        public const string DelimiterUnderscore = "_";
        public const string DelimiterColon = ":";
        public const string DelimiterDot = ".";
        /// <summary>
        /// DelimiterDash is a char, unlike the other delimiters, so it is concatenated into
        /// patterns and appended to a StringBuilder as a single character.
        /// </summary>
        public const char DelimiterDash = '-';
        /// <summary>
        /// This is the escaped dot for use inside a regex, where a bare dot would match any
        /// character.
        /// </summary>
        public const string DelimiterDotForRegex = @"\.";

        public const string GroupingNameYears = "years";
        public const string GroupingNameMonths = "months";
        public const string GroupingNameDays = "days";

        public const string GroupingNameHours = "hours";
        public const string GroupingNameMinutes = "minutes";
        public const string GroupingNameSeconds = "seconds";
        /// <summary>
        /// The millisecond, microsecond and nanosecond group names reuse the unit suffixes.
        /// </summary>
        public const string GroupingNameMs = UnitMs;
        public const string GroupingNameUs = UnitUs;
        public const string GroupingNameNs = UnitNs;

        public const string GroupingNameSingleUnit = "single";

        public const string GroupingNameSign = "sign";
        public const string MinusSign = "-";

        public const string OutOfRangeInFormat = "OutOfRange";


        /// <summary>
        /// Builds the digits from the lowest group upward and drops trailing groups that are all
        /// zero. Once a non-zero group has been seen, every higher group is printed padded to three
        /// digits. For example, 123456789 gives "123456789", 120000000 gives "120", 5000 gives
        /// "000005", and 0 gives an empty string.
        /// </summary>
        public static string GetNanosecondsAsStringInThousandGroups(ulong nanoseconds)
        {
            StringBuilder format = new StringBuilder();
            bool skipZeros = false;

            int nanosecondsComponent = (int)(nanoseconds % NsPerUs);                          // (ns)
            int microsecondsComponent = (int)((nanoseconds % NsPerMs) / NsPerUs);             // (us)
            // This group is not reduced modulo 1000, so an input of one second or more prints more
            // than three digits here. LDT passes only the sub-second remainder.
            int millisecondsComponent = (int)(nanoseconds / NsPerMs);                         // (ms)

            if (nanosecondsComponent > 0)
            {
                format.Append(nanosecondsComponent.ToString("D3"));
                skipZeros = true;
            }

            if (skipZeros || microsecondsComponent > 0)
            {
                format.Insert(0, microsecondsComponent.ToString("D3"));
                skipZeros = true;
            }

            if (skipZeros || millisecondsComponent > 0)
            {
                format.Insert(0, millisecondsComponent.ToString("D3"));
            }

            return format.ToString();
        }

        /// <summary>
        /// When the group is null or did not match, returns 0 and leaves both counters unchanged.
        /// Otherwise it counts the capture and parses the text as a decimal ulong; UInt64.Parse
        /// throws on non-digit text or overflow. A value outside intervalMin to intervalMax
        /// (inclusive) increments intervalExceeded but is still returned.
        /// </summary>
        public static ulong GetParsedValue(Group group, uint intervalMin, uint intervalMax, ref int numOfCaptures, ref int intervalExceeded)
        {
            ulong value = 0;
            if (group != null && group.Success)
            {
                ++numOfCaptures;
                value = UInt64.Parse(group.Value);
                if (value < intervalMin || intervalMax < value)
                {
                    ++intervalExceeded;
                }
            }

            return value;
        }

        /// <summary>
        /// Dt and Time map to NsPerMs and Tod maps to NsPerDay. Any other code, such as Dtl, Dtls,
        /// Todl or None, keeps the factor of 1.
        /// </summary>
        public static long DateTimeTypesMultiplierCorrectionInNs(DateTimeSignalTypeCode dateTimeTypeCode)
        {

            long signalDateTimeTypeMillisecondsCorrectionValue = 1;  // Ns = 1ns
            switch (dateTimeTypeCode)
            {
                case DateTimeSignalTypeCode.Dt:
                    signalDateTimeTypeMillisecondsCorrectionValue = NsPerMs;                   // Dt = 1ms
                    break;
                case DateTimeSignalTypeCode.Time:
                    signalDateTimeTypeMillisecondsCorrectionValue = NsPerMs;                   // Time = 1ms
                    break;
                case DateTimeSignalTypeCode.Tod:
                    signalDateTimeTypeMillisecondsCorrectionValue = NsPerDay;                  // Tod = 1ms * NsPerDay
                    break;
            }

            return signalDateTimeTypeMillisecondsCorrectionValue;
        }

        /// <summary>
        /// Midnight of 1970-01-01, with DateTimeKind.Unspecified.
        /// </summary>
        public static DateTime UnixEpoch = new DateTime(1970, 1, 1);
    }
}
