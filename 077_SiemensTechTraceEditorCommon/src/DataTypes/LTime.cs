using System;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DataTypes
{
    /// <summary>
    /// The TIA LTime data type representation
    /// Described as "Signed variable length duration"
    /// </summary>
    public struct LTime
    {
        #region Constants

        /// <summary>
        /// The configuration signal type
        /// </summary>
        public const TraceConfigurationSignalTypeCode TypeCode = TraceConfigurationSignalTypeCode.LTime;
        /// <summary>
        /// The minimum total nanoseconds
        /// </summary>
        public const Int64 MinTotalNanoseconds = Int64.MinValue;
        /// <summary>
        /// The maximum total nanoseconds
        /// </summary>
        public const Int64 MaxTotalNanoseconds = Int64.MaxValue;

        /// <summary>
        /// Gets the in format when total nanoseconds exceeds value range.
        /// </summary>
        public const string FormatOutOfRange = "infinite";

        /// <summary>
        /// The format prefix based on TIA Documentation
        /// </summary>
        private const string FormatPrefix = "LT#";
        /// <summary>
        /// Accepted only by the parser; formatting always writes the short prefix.
        /// </summary>
        private const string FormatPrefixLong = "LTIME#";

        #region Regexp Tokens
        /// <summary>
        /// The delimiter pattern
        /// </summary>
        private const string DelimiterPattern = @"(_)?";
        /// <summary>
        /// The TIA pattern
        /// </summary>
        private const string NotTheEndPattern = @"(?!$)";
        /// <summary>
        /// Either prefix is accepted; the regex is case-insensitive, so "lt#" matches too.
        /// </summary>
        private const string PrefixPattern = @"(" + LTime.FormatPrefix + @"|" + LTime.FormatPrefixLong + @")";
        private const string SignPattern = @"(?<sign>[-\+])?";
        /// <summary>
        /// Each component is optional and may be followed by one underscore, so "LT#1d2h" and
        /// "LT#1d_2h" both match. Order is fixed: days before hours before minutes and so on.
        /// </summary>
        private const string DayPattern = @"((?<days>\d+)d" + DelimiterPattern + @")?";
        private const string HourPattern = @"((?<hours>\d+)h" + DelimiterPattern + @")?";
        private const string MinutePattern = @"((?<minutes>\d+)m" + DelimiterPattern + @")?";
        private const string SecondPattern = @"((?<seconds>\d+)s" + DelimiterPattern + @")?";
        private const string MsPattern = @"((?<ms>\d+)ms" + DelimiterPattern + @")?";
        private const string UsPattern = @"((?<us>\d+)us" + DelimiterPattern + @")?";
        /// <summary>
        /// The last component takes no trailing delimiter, so an input ending in "_" does not
        /// match.
        /// </summary>
        private const string NsPattern = @"((?<ns>\d+)ns)?";

        /// <summary>
        /// The TIA LTime pattern TIA Openness Docs/Automation Interface
        /// </summary>
        private const string LTimePattern =
        @"^" + LTime.PrefixPattern + LTime.SignPattern + LTime.NotTheEndPattern +
        LTime.DayPattern +
        LTime.HourPattern +
        LTime.MinutePattern +
        LTime.SecondPattern +
        LTime.MsPattern +
        LTime.UsPattern +
        LTime.NsPattern + @"$";

        /// <summary>
        /// Range constraints for all components - LTime
        /// </summary>
        private const Int32 MaxDays = 106751; // highest day count Int64 nanoseconds can hold
        /// <summary>
        /// Components other than days are limited to one unit below the next larger one, so
        /// "LT#25h" is rejected rather than carried into days.
        /// </summary>
        private const Int32 MaxHours = 23;
        private const Int32 MaxMinutes = 59;
        private const Int32 MaxSeconds = 59;
        private const Int32 MaxMs = 999;
        private const Int32 MaxUs = 999;
        private const Int32 MaxNs = 999;
        #endregion
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the total nanoseconds
        /// </summary>
        public Int64 TotalNanoseconds { get; }

        #endregion

        #region Public constructors

        /// <summary>
        /// Initializes a the instance of  <see cref="LTime"/> with specified total nanoseconds.
        /// </summary>
        /// <param name="totalNanoseconds">The total nanoseconds.</param>
        public LTime(Int64 totalNanoseconds)
        {
            // No range check: every Int64 is a valid LTime, including Int64.MinValue.
            TotalNanoseconds = totalNanoseconds;
        }

        #endregion

        #region Public static methods
        /// <summary>
        /// Gets the LTime in signed format.
        /// </summary>
        /// <param name="totalNanoseconds">The total nanoseconds.</param>
        /// <returns>The formated string representation.</returns>
        public static string GetInFormatSignedDuration(Int64 totalNanoseconds)
        {
            return GetInFormatSignedDurationCommon(totalNanoseconds);
        }

        /// <summary>
        /// Gets the LTime in signed format.
        /// </summary>
        /// <returns>The formated string representation.</returns>
        public string GetInFormatSignedDuration()
        {
            return GetInFormatSignedDurationCommon(TotalNanoseconds);
        }

        /// <summary>
        /// Gets the LTime in signed format.
        /// </summary>
        /// <param name="totalNanoseconds">The total nanoseconds.</param>
        /// <returns>The formated string representation.</returns>
        private static string GetInFormatSignedDurationCommon(Int64 totalNanoseconds)
        {
            string inFormatSignedDuration;
            try
            {
                // Int64.MaxValue nanoseconds = max duration of about 106751 days (292 years)                                                               
                GetComponents(totalNanoseconds, out var sign,
                              out var days, out var hours, out var minutes, out var seconds, out var milliseconds, out var microseconds, out var nanoseconds);

                var inFormatSignedDurationBuilder = new StringBuilder();

                // Zero components are skipped, so 90 seconds becomes "LT#1m_30s" and not
                // "LT#0d_0h_1m_30s".
                if (days > 0)
                {
                    inFormatSignedDurationBuilder.Append(days).Append("d");
                }

                if (hours > 0)
                {
                    inFormatSignedDurationBuilder.Append("_").Append(hours).Append("h");
                }

                if (minutes > 0)
                {
                    inFormatSignedDurationBuilder.Append("_").Append(minutes).Append("m");
                }

                if (seconds > 0)
                {
                    inFormatSignedDurationBuilder.Append("_").Append(seconds).Append("s");
                }

                if (milliseconds > 0)
                {
                    inFormatSignedDurationBuilder.Append("_").Append(milliseconds).Append("ms");
                }

                if (microseconds > 0)
                {
                    inFormatSignedDurationBuilder.Append("_").Append(microseconds).Append("us");
                }

                if (nanoseconds > 0)
                {
                    inFormatSignedDurationBuilder.Append("_").Append(nanoseconds).Append("ns");
                }

                // A zero duration leaves the builder empty; "LT#0ns" keeps the output parseable.
                if (inFormatSignedDurationBuilder.Length <= 0)
                {
                    inFormatSignedDurationBuilder.Append(0).Append("ns");
                }
                else
                {
                    // Every component after days is written with a leading "_", so when days are
                    // zero the first separator has to go.
                    var firstCharacter = inFormatSignedDurationBuilder[0];
                    if (firstCharacter.ToString().Equals("_"))
                    {
                        inFormatSignedDurationBuilder.Remove(0, 1);
                    }
                }

                // "-" for Int64.MinValue will be deleted by format - We have to do it manually
                inFormatSignedDurationBuilder.Insert(0, sign < 0 ? "-" : string.Empty);

                // Prefix add
                inFormatSignedDurationBuilder.Insert(0, FormatPrefix);

                inFormatSignedDuration = inFormatSignedDurationBuilder.ToString();
            }
            catch (Exception ex)
            when (ex is ArgumentOutOfRangeException or OverflowException)
            {
                // Overflow while splitting maps to the fixed text "infinite" instead of an
                // exception.
                inFormatSignedDuration = FormatOutOfRange;
            }
            return inFormatSignedDuration;
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <param name="totalNanoseconds">The total nanoseconds.</param>
        /// <param name="sign">The sign.</param>
        /// <param name="days">The days.</param>
        /// <param name="hours">The hours.</param>
        /// <param name="minutes">The minutes.</param>
        /// <param name="seconds">The seconds.</param>
        /// <param name="milliseconds">The milliseconds.</param>
        /// <param name="microseconds">The microseconds.</param>
        /// <param name="nanoseconds">The nanoseconds.</param>
        private static void GetComponents(
            Int64 totalNanoseconds,
            out Int32 sign,
            out Int32 days,
            out Int32 hours,
            out Int32 minutes,
            out Int32 seconds,
            out Int32 milliseconds,
            out Int32 microseconds,
            out Int32 nanoseconds)
        {
            // Math.Abs(Int64.MinValue) throws exception as a result of overflow, therefore
            // handling the value manually
            UInt64 nanosecondsValue;
            // Int64.MinValue has no positive Int64 counterpart; its magnitude 9223372036854775808
            // only fits in UInt64.
            if (totalNanoseconds == LTime.MinTotalNanoseconds)
            {
                nanosecondsValue = (UInt64)Int64.MaxValue;
                nanosecondsValue++;
            }
            else
            {
                nanosecondsValue = (UInt64)Math.Abs(totalNanoseconds);
            }

            // The sign is taken from the original value, since the magnitude above has lost it.
            sign = Math.Sign(totalNanoseconds);

            // Whole milliseconds go through TimeSpan; the sub-millisecond rest is split by hand
            // below. For 1500000123 ns: 1500 ms gives 1s_500ms, then 123 ns remain.
            var timeSpan = TimeSpan.FromMilliseconds(nanosecondsValue / 1000000UL);
            //ReSharper disable RedundantAssignment
            days = timeSpan.Days;
            hours = timeSpan.Hours;
            minutes = timeSpan.Minutes;
            seconds = timeSpan.Seconds;
            milliseconds = timeSpan.Milliseconds;
            // For 1234567 ns, 1234567 % 1000000 = 234567, divided by 1000 gives 234 us.
            microseconds = (Int32)((nanosecondsValue % 1000000UL) / 1000UL);
            nanoseconds = (Int32)(nanosecondsValue % 1000UL);
            //ReSharper restore RedundantAssignment
        }
        #endregion

        #region Static Parse Methods

        /// <summary>
        /// Parses to LTime total nanoseconds.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="displayFormat">The display format.</param>
        /// <returns>Int64.</returns>
        /// <exception cref="FormatException">input</exception>
        public static Int64 ParseToTotalNanoseconds(string input, TraceDisplayFormat displayFormat = TraceDisplayFormat.Auto)
        {
            ExceptionHelper.ThrowIfEmpty(input, "input");
            input = input.Trim();
            Int64 totalNanoseconds;
            var matchLTime = RegExpLTime.Match(input);
            if (matchLTime.Success)
            {
                var err = 0;
                var lessParameters = 0;
                //Parse and check ranges...
                var days = DateTimeHelper.GetParsedValue(matchLTime.Groups["days"], 0, MaxDays, ref lessParameters, ref err);
                var hours = DateTimeHelper.GetParsedValue(matchLTime.Groups["hours"], 0, MaxHours, ref lessParameters, ref err);
                var minutes = DateTimeHelper.GetParsedValue(matchLTime.Groups["minutes"], 0, MaxMinutes, ref lessParameters, ref err);
                var seconds = DateTimeHelper.GetParsedValue(matchLTime.Groups["seconds"], 0, MaxSeconds, ref lessParameters, ref err);
                var milliseconds = DateTimeHelper.GetParsedValue(matchLTime.Groups["ms"], 0, MaxMs, ref lessParameters, ref err);
                var microseconds = DateTimeHelper.GetParsedValue(matchLTime.Groups["us"], 0, MaxUs, ref lessParameters, ref err);
                var nanoseconds = DateTimeHelper.GetParsedValue(matchLTime.Groups["ns"], 0, MaxNs, ref lessParameters, ref err);

                //Check ltime is not empty or just minus as result of regexp change to pass 
                if (err >= 1 && lessParameters > 1)
                {
                    throw new FormatException("input");
                }

                // Unsigned arithmetic so that the magnitude of Int64.MinValue, 2^63, can be held.
                // checked turns a larger sum into OverflowException.
                var totalParsedPositive = checked(
                      days * 86400000000000UL +
                      hours * 3600000000000UL +
                      minutes * 60000000000UL +
                      seconds * 1000000000UL +
                      milliseconds * 1000000UL +
                      microseconds * 1000UL +
                      nanoseconds);

                if (matchLTime.Groups["sign"].Value == "-")
                {
                    // "-" with a magnitude of exactly 2^63 is the only negative value whose
                    // positive form is outside Int64, so it is mapped directly.
                    if (totalParsedPositive == Convert.ToUInt64(Int64.MaxValue) + 1)
                    {
                        totalNanoseconds = Int64.MinValue;
                    }
                    else
                    {
                        // Convert.ToInt64 throws OverflowException for magnitudes above
                        // Int64.MaxValue.
                        var greaterTotalNanoseconds = Convert.ToInt64(totalParsedPositive);
                        totalNanoseconds = checked(0 - greaterTotalNanoseconds);
                    }
                }
                else
                {
                    totalNanoseconds = Convert.ToInt64(totalParsedPositive);
                }
            }
            else
            {
                // A plain integer is read in milliseconds under Auto or Milliseconds display, and
                // otherwise already in nanoseconds. For example "5" becomes 5000000 ns.
                if (Int64.TryParse(input, out totalNanoseconds))
                {
                    if (displayFormat == TraceDisplayFormat.Milliseconds || displayFormat == TraceDisplayFormat.Auto)
                    {
                        // checked: a millisecond count above about 9.2e12 overflows Int64
                        // nanoseconds and throws.
                        totalNanoseconds = checked(totalNanoseconds * 1000000L);
                    }
                }
                else if ((new DisplayFormatter.HexParser()).TryParse(input, out var totalNanosecondsDouble))
                {
                    // The hex result is a double; Convert.ToInt64 rounds it and throws if it is
                    // outside Int64.
                    totalNanoseconds = Convert.ToInt64(totalNanosecondsDouble);
                }
                else
                {
                    throw new FormatException("input");
                }

            }
            return totalNanoseconds;
        }

        /// <summary>
        /// Parses the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="displayFormat">The display format.</param>
        /// <returns>The LTime instance.</returns>
        public static LTime Parse(string input, TraceDisplayFormat displayFormat = TraceDisplayFormat.Auto)
        {
            var totalNanoseconds = ParseToTotalNanoseconds(input, displayFormat);
            return new LTime(totalNanoseconds);
        }

        /// <summary>
        /// Tries to parse the specified input using default culture.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="totalNanoseconds">Returns Int64.MinValue if string input was not valid, calculated total nanoseconds otherwise.</param>
        /// <param name="displayFormat">The display format.</param>
        /// <returns>System.Boolean.</returns>
        public static bool TryParse(string input, out Int64 totalNanoseconds, TraceDisplayFormat displayFormat = TraceDisplayFormat.Auto)
        {
            // The out value on failure is Int64.MinValue, which is itself a valid duration, so
            // callers have to test the return value.
            totalNanoseconds = LTime.MinTotalNanoseconds;
            try
            {
                totalNanoseconds = ParseToTotalNanoseconds(input, displayFormat);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Tries to parse the specified input using default culture.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="time">Returns LTime.MinValue if string input was not valid, valid LTime otherwise.</param>
        /// <param name="displayFormat">The display format.</param>
        /// <returns>True if value returned by time is valid, false otherwise.</returns>
        public static bool TryParse(string input, out LTime time, TraceDisplayFormat displayFormat = TraceDisplayFormat.Auto)
        {
            time = LTime.MinValue;
            try
            {
                time = Parse(input, displayFormat);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Public static fields

        /// <summary>
        /// Represents the smallest possible value of LTime. This field is constant.
        /// </summary>
        public static readonly LTime MinValue = new LTime(LTime.MinTotalNanoseconds);

        /// <summary>
        /// Represents the largest possible value of LTime. This field is constant.
        /// </summary>
        public static readonly LTime MaxValue = new LTime(LTime.MaxTotalNanoseconds);

        #endregion

        #region Private static fields

        /// <summary>
        /// The TIA Time regular expression
        /// </summary>
        private static readonly Regex RegExpLTime = new Regex(
            LTimePattern, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
        #endregion
    }
}
