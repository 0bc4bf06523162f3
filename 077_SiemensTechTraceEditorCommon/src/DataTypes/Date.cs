/*
 * Stores an IEC 61131-3 DATE as a 16-bit count of days after 1990-01-01 and converts it to and
 * from text. Formatting goes through GetComponents, which adds the day count to that base date,
 * and prints "D#yyyy-MM-dd". Parsing goes through ParseToTotalDays, which tries the date regex
 * first, then a plain decimal, then DisplayFormatter.HexParser. Parse and both TryParse overloads
 * are thin wrappers around it.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

using Siemens.TechTrace.Editor.Interfaces.TraceManagement;


namespace Siemens.TechTrace.Editor.Common.DataTypes
{
    /// <summary>
    /// IEC 61131-3 DATE, days-since-1990 datatype
    /// MaxValue is on the 65535th day.
    /// </summary>
    public struct Date
    {

        /// <summary>
        /// Word is the 16-bit unsigned signal type, which matches the UInt16 day count.
        /// </summary>
        public const TraceConfigurationSignalTypeCode TypeCode = TraceConfigurationSignalTypeCode.Word;

        public const UInt16 MinTotalDays = UInt16.MinValue;
        public const UInt16 MaxTotalDays = UInt16.MaxValue;

        public static readonly Date MinValue = new Date(MinTotalDays);
        /// <summary>
        /// 65535 days after 1990-01-01 is 2169-06-06, so MaxValue formats as "D#2169-06-06".
        /// </summary>
        public static readonly Date MaxValue = new Date(MaxTotalDays);

        public const string FormatOutOfRange = "D#OutOfRange";

        private const string FormatPrefix = "D#";
        private const string FormatPrefixLong = "DATE#";

        private const UInt16 MinDateYearComponent = 1990;
        private const Byte MinDateMonthComponent = 1;
        private const Byte MinDateDayComponent = 1;

        /// <summary>
        /// Years 1990 to 2169 pass the regex. Dates later in 2169 than the day reached by MaxValue
        /// still match, but they make Convert.ToUInt16 throw OverflowException during parsing.
        /// </summary>
        private const string YearPattern = @"199[0-9]|20[0-9]{2}|21[0-6][0-9]";
        private const string MonthPattern = @"0?[1-9]|1[0-2]";
        private const string DayPattern = @"0?[1-9]|[1-2][0-9]|3[0-1]";

        /// <summary>
        /// Either prefix is accepted, and the match ignores case. Month and day may have one or two
        /// digits, e.g. "date#2000-1-5". ExplicitCapture stops the unnamed prefix group from
        /// capturing, so only the three named groups carry values. The ^ and $ anchors reject any
        /// extra text left after trimming.
        /// </summary>
        private static readonly string DatePattern = "^(" + FormatPrefix + "|" + FormatPrefixLong + ")" +
                                           "(?<" + DateTimeHelper.GroupingNameYears + ">" + YearPattern + ")" +
                                           "" + DateTimeHelper.DelimiterDash + "(?<" + DateTimeHelper.GroupingNameMonths + ">" + MonthPattern + ")" +
                                           "" + DateTimeHelper.DelimiterDash + "(?<" + DateTimeHelper.GroupingNameDays + ">" + DayPattern + ")" + "$";
        private static readonly Regex RegExpDate = 
            new Regex(DatePattern, 
                RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);


        public UInt16 TotalDays { get; }


        /// <summary>
        /// Every UInt16 is a valid day count, so no range check is done here.
        /// </summary>
        public Date(UInt16 totalDays)
        {
            TotalDays = totalDays;
        }


        public static string GetInFormatYearMonthDay(UInt16 totalDays)
        {
            return GetInFormatYearMonthDayCommon(totalDays);
        }

        public string GetInFormatYearMonthDay()
        {
            return GetInFormatYearMonthDayCommon(TotalDays);
        }

        /// <summary>
        /// Output always uses the short prefix, a four-digit year and a two-digit month and day,
        /// e.g. 3652 gives "D#2000-01-01". Any ArgumentOutOfRangeException raised while building it
        /// yields FormatOutOfRange instead.
        /// </summary>
        private static string GetInFormatYearMonthDayCommon(UInt16 totalDays)
        {
            string formatted;
            try
            {
                int years, months, days;
                GetComponents(totalDays, out years, out months, out days);

                formatted = new StringBuilder(FormatPrefix).Append(years.ToString("D4"))
                                                            .Append(DateTimeHelper.DelimiterDash)
                                                            .Append(months.ToString("D2"))
                                                            .Append(DateTimeHelper.DelimiterDash)
                                                            .Append(days.ToString("D2"))
                                                            .ToString();
            }
            catch (ArgumentOutOfRangeException)
            {
                formatted = FormatOutOfRange;
            }

            return formatted;
        }

        private static void GetComponents(UInt16 totalDays, out int years, out int months, out int days)
        {
            // The count is added as whole days from midnight of the base date, e.g. 1 gives
            // 1990-01-02.
            DateTime fullDateTime = new DateTime(MinDateYearComponent, MinDateMonthComponent, MinDateDayComponent).AddDays(totalDays);
            years = fullDateTime.Year;
            months = fullDateTime.Month;
            days = fullDateTime.Day;
        }

        public static UInt16 ParseToTotalDays(string input)
        {
            ExceptionHelper.ThrowIfEmpty(input, "input");

            // Surrounding whitespace is removed before any of the three parse attempts.
            input = input.Trim();

            Match match = RegExpDate.Match(input);
            UInt16 totalDays;
            if (match.Success)
            {
                UInt16 years = UInt16.Parse(match.Groups[DateTimeHelper.GroupingNameYears].Value);
                UInt16 months = UInt16.Parse(match.Groups[DateTimeHelper.GroupingNameMonths].Value);
                UInt16 days = UInt16.Parse(match.Groups[DateTimeHelper.GroupingNameDays].Value);

                // Subtracting two midnights gives a whole number of days, e.g. 2000-01-01 minus
                // 1990-01-01 is 3652 (3650 plus two leap days). A date the regex accepts but the
                // calendar lacks, such as 2021-02-30, makes the DateTime constructor throw
                // ArgumentOutOfRangeException, and that exception propagates out of
                // ParseToTotalDays.
                totalDays = Convert.ToUInt16((new DateTime(years, months, days) - new DateTime(MinDateYearComponent, MinDateMonthComponent, MinDateDayComponent)).TotalDays);
            }
            else if (UInt16.TryParse(input, out totalDays))
            {
            }
            else
            {
                // Input that is neither a date literal nor a plain decimal from 0 to 65535 goes to
                // DisplayFormatter.HexParser. Its double result is converted with
                // Convert.ToUInt16, which rounds and throws OverflowException when the rounded
                // value is outside 0 to 65535.
                double uint16HexResult;
                if (new DisplayFormatter.HexParser().TryParse(input, out uint16HexResult))
                {
                    totalDays = Convert.ToUInt16(uint16HexResult);
                }
                else
                {
                    throw new FormatException("input");
                }
            }

            return totalDays;
        }

        public static Date Parse(string input)
        {
            return new Date(ParseToTotalDays(input));
        }

        public static bool TryParse(string input, out UInt16 totalDays)
        {
            // On failure the out value stays 0. Every exception from parsing, including format and
            // overflow errors, is caught and reported as false.
            totalDays = MinTotalDays;
            try
            {
                totalDays = ParseToTotalDays(input);
                return true;
            }
            catch (Exception) { }
            return false;
        }

        public static bool TryParse(string input, out Date date)
        {
            // On failure the out value is MinValue, which is day 0.
            date = MinValue;
            try
            {
                date = Date.Parse(input);
                return true;
            }
            catch (Exception) { }
            return false;
        }
    }

}
