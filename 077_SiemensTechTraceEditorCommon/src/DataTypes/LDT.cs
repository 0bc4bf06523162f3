/*
 * Stores an IEC 61131-3 LDT as an unsigned count of nanoseconds after 1970-01-01, capped at
 * Int64.MaxValue, and converts it to and from "LDT#yyyy-MM-dd-HH:mm:ss" text with an optional
 * fraction. The constructor, the static formatter and the end of ParseToTotalNanoseconds all call
 * CheckOutOfRange, which throws ArgumentOutOfRangeException above the cap. Formatting takes the
 * calendar fields from a whole-millisecond DateTime offset and the fraction from the sub-second
 * nanosecond remainder. Parsing tries the regex first, then a plain decimal, then
 * DisplayFormatter.HexParser.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using Siemens.TechTrace.Editor.Interfaces.TraceManagement;


namespace Siemens.TechTrace.Editor.Common.DataTypes
{

    /// <summary>
    /// IEC 61131-3 LDT, unix-epoch-time-like datatype (signed value actually)
    /// </summary>
    public struct LDT
    {
        /// <summary>
        /// Lword is the 64-bit unsigned signal type that holds the nanosecond count.
        /// </summary>
        public const TraceConfigurationSignalTypeCode TypeCode = TraceConfigurationSignalTypeCode.Lword;

        public const UInt64 MinTotalNanoseconds = UInt64.MinValue;
        /// <summary>
        /// The cap at Int64.MaxValue keeps the count valid as a signed 64-bit value; the cap
        /// formats as LDT#2262-04-11-23:47:16.854775807.
        /// </summary>
        public const UInt64 MaxTotalNanoseconds = (UInt64)Int64.MaxValue;

        public static readonly LDT MinValue = new LDT(MinTotalNanoseconds);
        public static readonly LDT MaxValue = new LDT(MaxTotalNanoseconds);

        public const string FormatOutOfRange = "LDT#OutOfRange";

        private const string FormatPrefix = "LDT#";

        private const UInt16 MinLDTYearComponent = 1970;
        private const Byte MinLDTMonthComponent = 1;
        private const Byte MinLDTDayComponent = 1;

        /// <summary>
        /// Years 1970 to 2262 pass the regex, which covers everything up to MaxValue. Dates later
        /// in 2262 still match but are rejected by CheckOutOfRange after parsing.
        /// </summary>
        private const string YearPattern = @"19[7-9][0-9]|2[01][0-9]{2}|22[0-5][0-9]|226[0-2]";
        private const string MonthPattern = @"0?[1-9]|1[0-2]";
        private const string DayPattern = @"0?[1-9]|[1-2][0-9]|3[0-1]";
        private const string HourPattern = @"0?[0-9]|1[0-9]|2[0-3]";
        private const string MinutePattern = @"0?[0-9]|[1-5][0-9]";
        private const string SecondPattern = @"0?[0-9]|[1-5][0-9]";
        private const string NotTheEndPattern = @"(?!$)";

        /// <summary>
        /// Fields are separated by '-', except that minutes and seconds follow ':', and every field
        /// up to the seconds must be present. The last conditional group requires a dot only when
        /// text follows the seconds, then takes up to nine fraction digits. When nothing follows
        /// the seconds, the ns group matches an empty string. For example, both
        /// "ldt#2000-1-1-0:0:0" and "LDT#2000-01-01-00:00:00.5" match.
        /// </summary>
        private static readonly string LDTPattern = @"^(LDT#)" +
                                          @"((?<" + DateTimeHelper.GroupingNameYears + ">" + YearPattern + "))" +
                                          @"(" + DateTimeHelper.DelimiterDash + @"(?<" + DateTimeHelper.GroupingNameMonths + ">" + MonthPattern + "))" +
                                          @"(" + DateTimeHelper.DelimiterDash + @"(?<" + DateTimeHelper.GroupingNameDays + ">" + DayPattern + "))" +
                                          @"(" + DateTimeHelper.DelimiterDash + @"(?<" + DateTimeHelper.GroupingNameHours + ">" + HourPattern + "))" +
                                          @"(:(?<" + DateTimeHelper.GroupingNameMinutes + ">" + MinutePattern + "))" +
                                          @"(:(?<" + DateTimeHelper.GroupingNameSeconds + ">" + SecondPattern + "))" +
                                          @"((?(" + NotTheEndPattern + ")" + DateTimeHelper.DelimiterDotForRegex + ")(?<" + DateTimeHelper.GroupingNameNs + @">\d{0,9}))$";
        private static readonly Regex RegExpLDT = 
            new Regex(LDTPattern, 
                RegexOptions.IgnoreCase  | RegexOptions.ExplicitCapture | RegexOptions.Compiled);


        public UInt64 TotalNanoseconds { get; }


        public LDT(UInt64 totalNanoseconds)
        {
            // Values above Int64.MaxValue are rejected here, so any LDT built through this
            // constructor can be formatted without a further range check.
            CheckOutOfRange(totalNanoseconds);
            TotalNanoseconds = totalNanoseconds;
        }

        public static string GetInFormatDateAndTime(UInt64 totalNanoseconds)
        {
            return GetInFormatDateAndTimeCommon(totalNanoseconds, false);
        }

        /// <summary>
        /// skipCheck is true because the constructor has already validated TotalNanoseconds.
        /// </summary>
        public string GetInFormatDateAndTime()
        {
            return GetInFormatDateAndTimeCommon(TotalNanoseconds, true);
        }

        /// <summary>
        /// Any ArgumentOutOfRangeException raised while formatting, including the one from
        /// CheckOutOfRange, yields FormatOutOfRange instead of an exception.
        /// </summary>
        private static string GetInFormatDateAndTimeCommon(UInt64 totalNanoseconds, bool skipCheck)
        {
            string formatted;
            try
            {
                if (!skipCheck)
                {
                    CheckOutOfRange(totalNanoseconds);
                }

                int years, months, days, hours, minutes, seconds;
                UInt64 nanoseconds;
                GetComponents(totalNanoseconds, out years, out months, out days, out hours, out minutes, out seconds, out nanoseconds);

                StringBuilder format = new StringBuilder(FormatPrefix).Append(years.ToString("D4"))
                                                                      .Append(DateTimeHelper.DelimiterDash)
                                                                      .Append(months.ToString("D2"))
                                                                      .Append(DateTimeHelper.DelimiterDash)
                                                                      .Append(days.ToString("D2"))
                                                                      .Append(DateTimeHelper.DelimiterDash)
                                                                      .Append(hours.ToString("D2"))
                                                                      .Append(DateTimeHelper.DelimiterColon)      // :
                                                                      .Append(minutes.ToString("D2"))
                                                                      .Append(DateTimeHelper.DelimiterColon)      // :
                                                                      .Append(seconds.ToString("D2"));

                // The fraction is appended only when it is non-zero, and trailing zero groups are
                // dropped. For example, 1500000000 gives "LDT#1970-01-01-00:00:01.500" and
                // 1000000000 gives "LDT#1970-01-01-00:00:01".
                if (nanoseconds > 0)
                {
                    string nanosecondsAsStringInThousandGroups = DateTimeHelper.GetNanosecondsAsStringInThousandGroups(nanoseconds);

                    format.Append(DateTimeHelper.DelimiterDot)       // .
                          .Append(nanosecondsAsStringInThousandGroups);
                }

                formatted = format.ToString();
            }
            catch (ArgumentOutOfRangeException)
            {
                formatted = FormatOutOfRange;
            }

            return formatted;
        }

        private static void GetComponents(UInt64 totalNanoseconds, out int years, out int months, out int days, out int hours, out int minutes, out int seconds, out UInt64 nanoseconds)
        {
            // The sub-second part comes from this remainder; the DateTime only supplies whole
            // seconds and the larger fields.
            nanoseconds = totalNanoseconds % DateTimeHelper.NsPerSec;   // (ns)

            // Integer division drops the sub-millisecond digits before the offset is added, e.g.
            // 1500000000 ns adds 1500 ms.
            DateTime fullDateTime = new DateTime(MinLDTYearComponent, MinLDTMonthComponent, MinLDTDayComponent).AddMilliseconds(totalNanoseconds / (UInt64)DateTimeHelper.NsPerMs);
            years = fullDateTime.Year;
            months = fullDateTime.Month;
            days = fullDateTime.Day;
            hours = fullDateTime.Hour;
            minutes = fullDateTime.Minute;
            seconds = fullDateTime.Second;
        }

        public static UInt64 ParseToTotalNanoseconds(string input)
        {
            ExceptionHelper.ThrowIfEmpty(input, "input");

            input = input.Trim();

            Match match = RegExpLDT.Match(input);
            UInt64 totalNanoseconds;
            if (match.Success)
            {
                int years = int.Parse(match.Groups[DateTimeHelper.GroupingNameYears].Value);
                int months = int.Parse(match.Groups[DateTimeHelper.GroupingNameMonths].Value);
                int days = int.Parse(match.Groups[DateTimeHelper.GroupingNameDays].Value);

                // The date part becomes whole milliseconds since midnight on 1970-01-01. A date
                // the calendar lacks, such as 2021-02-30, makes the DateTime constructor throw
                // ArgumentOutOfRangeException.
                UInt64 msPart = Convert.ToUInt64((new DateTime(years, months, days) - new DateTime(MinLDTYearComponent, MinLDTMonthComponent, MinLDTDayComponent)).TotalMilliseconds);

                UInt64 hoursPart = UInt64.Parse(match.Groups[DateTimeHelper.GroupingNameHours].Value);
                UInt64 minutesPart = UInt64.Parse(match.Groups[DateTimeHelper.GroupingNameMinutes].Value);
                UInt64 secondsPart = UInt64.Parse(match.Groups[DateTimeHelper.GroupingNameSeconds].Value);
                // The fraction is read as left-aligned decimal digits, so ".5" becomes 500000000
                // ns and ".000001" becomes 1000 ns. An empty fraction pads to 0.
                UInt64 nsPart = match.Groups[DateTimeHelper.GroupingNameNs].Success ? UInt64.Parse(match.Groups[DateTimeHelper.GroupingNameNs].Value.PadRight(9, '0')) : 0UL;

                // The parts are summed in a checked context, so a total past UInt64.MaxValue
                // throws OverflowException. For example, "LDT#1970-01-02-01:00:00.25" gives
                // 86400000 ms × 1000000 + 1 × NsPerHour + 250000000 = 90000250000000.
                totalNanoseconds = checked(msPart * (UInt64)DateTimeHelper.NsPerMs +
                                   hoursPart * (UInt64)DateTimeHelper.NsPerHour +
                                   minutesPart * (UInt64)DateTimeHelper.NsPerMinute +
                                   secondsPart * (UInt64)DateTimeHelper.NsPerSec +
                                   nsPart);
            }
            else if (UInt64.TryParse(input, out totalNanoseconds))
            {
            }
            else
            {
                // Input that is neither a literal nor a plain decimal UInt64 goes to
                // DisplayFormatter.HexParser. Its double result is converted with
                // Convert.ToUInt64, which rounds and throws OverflowException when the rounded
                // value is outside the UInt64 range.
                double uint64HexResult;
                if (new DisplayFormatter.HexParser().TryParse(input, out uint64HexResult))
                {
                    totalNanoseconds = Convert.ToUInt64(uint64HexResult);
                }
                else
                {
                    throw new FormatException("input");
                }
            }

            // Applies the Int64.MaxValue cap to all three parse paths, so, for example, the
            // decimal 9223372036854775808 is rejected here.
            CheckOutOfRange(totalNanoseconds);

            return totalNanoseconds;
        }

        public static LDT Parse(string input)
        {
            return new LDT(ParseToTotalNanoseconds(input));
        }

        public static bool TryParse(string input, out UInt64 totalNanoseconds)
        {
            // On failure the out value stays 0. Every exception from parsing, including range,
            // overflow and format errors, is caught and reported as false.
            totalNanoseconds = MinTotalNanoseconds;
            try
            {
                totalNanoseconds = ParseToTotalNanoseconds(input);
                return true;
            }
            catch (Exception) { }
            return false;
        }

        public static bool TryParse(string input, out LDT ldt)
        {
            // On failure the out value is MinValue, which is 0 ns.
            ldt = MinValue;
            try
            {
                ldt = Parse(input);
                return true;
            }
            catch (Exception) { }
            return false;
        }
        
        /// <summary>
        /// Only the upper bound is checked, because the unsigned value cannot go below 0.
        /// </summary>
        private static void CheckOutOfRange(UInt64 totalNanoseconds)
        {
            if (MaxTotalNanoseconds < totalNanoseconds)
            {
                throw new ArgumentOutOfRangeException("totalNanoseconds");
            }
        }

    }

}
