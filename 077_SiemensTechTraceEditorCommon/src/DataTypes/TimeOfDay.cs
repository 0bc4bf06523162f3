using System;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DataTypes
{
    /// <summary>
    /// The TIA TimeOfDay data type representation
    /// It's helper type of TIA Time data type (Signed variable length duration)
    /// </summary>
    public struct TimeOfDay
    {
        #region Constants

        /// <summary>
        /// The configuration signal type
        /// </summary>
        public const TraceConfigurationSignalTypeCode TypeCode = TraceConfigurationSignalTypeCode.Time_of_Day;


        /// <summary>
        /// The minimum total milliseconds
        /// </summary>
        public const UInt32 MinTotalMilliseconds = UInt32.MinValue;
        /// <summary>
        /// The maximum total milliseconds
        /// </summary>
        public const UInt32 MaxTotalMilliseconds = 86399999U;

        /// <summary>
        /// Gets the in format when total milliseconds is exceeds value range.
        /// </summary>
        public const string FormatOutOfRange = "TOD#OutOfRange";

        /// <summary>
        /// The format prefix based on TIA Documentation
        /// </summary>
        private const string FormatPrefix = "TOD#";
        /// <summary>
        /// Accepted only by the parser; formatting always writes "TOD#".
        /// </summary>
        private const string FormatPrefixLong = "TIME_OF_DAY#";

        #region Regexp Tokens
        // In TIA openness TOD/LTOD time can have up to five digits in the hour part (e.g. 27h61m62s71ns)
        // This does not apply here, we require value ranges suitable for real-time - ranges according to IxsaLor
        private const string HourPattern = @"0?[0-9]|1[0-9]|2[0-3]";
        /// <summary>
        /// These alternations are bounded only by the named group wrapped around them in
        /// TimeOfDayPattern.
        /// </summary>
        private const string MinutePattern = @"0?[0-9]|[1-5][0-9]";
        private const string SecondPattern = @"0?[0-9]|[1-5][0-9]";

        /// <summary>
        /// The TIA pattern
        /// </summary>
        private const string NotTheEndPattern = @"(?!$)";

        /// <summary>
        /// The TIA TOD pattern TIA Openness Docs/Automation Interface
        /// </summary>
        private static readonly string TimeOfDayPattern =
            @"^(" + TimeOfDay.FormatPrefix + @"|" + TimeOfDay.FormatPrefixLong + @")" + @"(?<hours>" + HourPattern + ")" + @"(:(?<minutes>" + MinutePattern + "))" + @"(:(?<seconds>" + SecondPattern + "))" +
                               @"(\." + NotTheEndPattern + @"(?<ms>\d{0,3}))?$";
        #endregion
        #endregion

        /// <summary>
        /// Gets the total milliseconds.
        /// </summary>
        public UInt32 TotalMilliseconds { get; }

        #region Public constructors

        /// <summary>
        /// Initializes a the instance of <see cref="TimeOfDay"/> with specified total milliseconds.
        /// </summary>
        /// <param name="totalMilliseconds">The total milliseconds.</param>
        public TimeOfDay(UInt32 totalMilliseconds)
        {
            // Values above 86399999 ms, which is 23:59:59.999, throw ArgumentOutOfRangeException.
            CheckOutOfRange(totalMilliseconds);

            TotalMilliseconds = totalMilliseconds;
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Gets the TimeOfDay as string to format TOD.
        /// </summary>
        /// <param name="totalMilliseconds">The total milliseconds.</param>
        /// <returns>The formated string representation.</returns>
        public static string GetInFormatTimeOfDay(UInt32 totalMilliseconds)
        {
            return GetInFormatTimeOfDayCommon(totalMilliseconds, false);
        }

        /// <summary>
        /// Gets the TimeOfDay as string by TOD format.
        /// </summary>
        /// <returns>The formatted string representation of TimeSpan instance.</returns>
        public string GetInFormatTimeOfDay()
        {
            // An instance has already passed the range check in the constructor.
            return GetInFormatTimeOfDayCommon(TotalMilliseconds, true);
        }

        /// <summary>
        /// Gets the TimeOfDay as string by TOD format.
        /// </summary>
        /// <param name="totalMilliseconds">The total milliseconds.</param>
        /// <param name="skipCheck">if set to <c>true</c> [skip check].</param>
        /// <returns>The formatted string representation of TimeSpan instance.</returns>
        private static string GetInFormatTimeOfDayCommon(UInt32 totalMilliseconds, Boolean skipCheck)
        {
            string inFormatTimeOfDay;
            try
            {
                if (!skipCheck)
                {
                    CheckOutOfRange(totalMilliseconds);
                }

                GetComponents(totalMilliseconds, out var hours, out var minutes, out var seconds, out var milliseconds);

                //ReSharper disable once LocalizableElement
                var inFormatTimeOfDayBuilder = new StringBuilder(TimeOfDay.FormatPrefix)
                    .Append(hours.ToString("D2")).Append(":")
                    .Append(minutes.ToString("D2")).Append(":")
                    .Append(seconds.ToString("D2"));

                if (milliseconds > 0)
                {
                    // Always three digits: 5 ms gives ".005", so the text reads back as the same
                    // value.
                    inFormatTimeOfDayBuilder.Append(".").Append(milliseconds.ToString("D3"));
                }

                inFormatTimeOfDay = inFormatTimeOfDayBuilder.ToString();
            }
            catch (Exception ex)
            when (ex is ArgumentOutOfRangeException or OverflowException)
            {
                inFormatTimeOfDay = FormatOutOfRange;
            }
            return inFormatTimeOfDay;
        }


        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <param name="totalMilliseconds">The total milliseconds.</param>
        /// <param name="hours">The hours part.</param>
        /// <param name="minutes">The min part.</param>
        /// <param name="seconds">The seconds part.</param>
        /// <param name="milliseconds">The milliseconds part.</param>
        private static void GetComponents(
            UInt32 totalMilliseconds,
            out Int32 hours, out Int32 minutes, out Int32 seconds, out Int32 milliseconds)
        {
            // Below 86400000 ms, Hours stays in 0 to 23 and Days is always 0.
            var timeSpan = TimeSpan.FromMilliseconds(totalMilliseconds);
            hours = timeSpan.Hours;
            minutes = timeSpan.Minutes;
            seconds = timeSpan.Seconds;
            milliseconds = timeSpan.Milliseconds;
        }
        #endregion

        #region Static Parse Methods


        /// <summary>
        /// Parses to TimeOfDay total milliseconds.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>UInt32.</returns>
        /// <exception cref="FormatException">input - The exception is thrown when the pattern does not match</exception>
        /// <exception cref="FormatException">input</exception>
        public static UInt32 ParseToTotalMilliseconds(string input)
        {
            ExceptionHelper.ThrowIfEmpty(input, "input");
            input = input.Trim();
            UInt32 totalMilliseconds;
            var matchTimeOfDay = RegExpTimeOfDay.Match(input);
            if (matchTimeOfDay.Success)
            {
                // Precedence is important! Check hours, then minutes,... if finally milliseconds are in range

                var hours = UInt32.Parse(matchTimeOfDay.Groups["hours"].Value);
                var minutes = UInt32.Parse(matchTimeOfDay.Groups["minutes"].Value);
                var seconds = UInt32.Parse(matchTimeOfDay.Groups["seconds"].Value);
                var milliseconds =
                    matchTimeOfDay.Groups["ms"].Success ?
                    UInt32.Parse(matchTimeOfDay.Groups["ms"].Value.PadRight(3, '0')) : 0;

                // The regex already bounds each field, so the sum is at most 86399999; checked and
                // the range check guard the limit all the same.
                totalMilliseconds = checked((hours * 3600000U) +
                                            (minutes * 60000U) +
                                            (seconds * 1000U) +
                                            milliseconds);
            }
            else
            {
                throw new FormatException("input");
            }
            CheckOutOfRange(totalMilliseconds);

            return totalMilliseconds;
        }

        /// <summary>
        /// Parses the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The TimeOfDay instance.</returns>
        public static TimeOfDay Parse(string input)
        {
            var totalMilliseconds = ParseToTotalMilliseconds(input);
            return new TimeOfDay(totalMilliseconds);
        }

        /// <summary>
        /// Tries to parse the specified input using default culture.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="totalMilliseconds">Zero if string input was not valid, calculated total milliseconds otherwise.</param>
        /// <returns>System.Boolean.</returns>
        public static bool TryParse(string input, out UInt32 totalMilliseconds)
        {
            // Zero, which is midnight, is also a valid result, so callers have to test the return
            // value.
            totalMilliseconds = 0;
            try
            {
                totalMilliseconds = ParseToTotalMilliseconds(input);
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
        /// <param name="timeOfDay">TimeOfDay.MinValue if string input was not valid, valid TimeOfDay otherwise.</param>
        /// <returns>True if value returned by TimeOfDay is valid, false otherwise.</returns>
        public static bool TryParse(string input, out TimeOfDay timeOfDay)
        {
            timeOfDay = TimeOfDay.MinValue;
            try
            {
                timeOfDay = Parse(input);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the calculated value is &lt;= MaxTotalMilliseconds
        /// </summary>
        /// <param name="totalMilliseconds">The total milliseconds.</param>
        /// <exception cref="ArgumentOutOfRangeException">totalMilliseconds</exception>
        private static void CheckOutOfRange(UInt32 totalMilliseconds)
        {
            // The check is inclusive: 86399999 passes and 86400000 throws.
            if (totalMilliseconds > TimeOfDay.MaxTotalMilliseconds)
            {
                throw new ArgumentOutOfRangeException(nameof(totalMilliseconds));
            }
        }
        #endregion
        #region Public static fields

        /// <summary>
        /// Represents the smallest possible value of TimeOfDay. This field is constant.
        /// </summary>
        public static readonly TimeOfDay MinValue = new TimeOfDay(TimeOfDay.MinTotalMilliseconds);

        /// <summary>
        /// Represents the largest possible value of TimeOfDay. This field is constant.
        /// </summary>
        public static readonly TimeOfDay MaxValue = new TimeOfDay(TimeOfDay.MaxTotalMilliseconds);

        #endregion

        #region Private static fields
        /// <summary>
        /// The TIA TOD regular expression
        /// </summary>
        private static readonly Regex RegExpTimeOfDay = new Regex(
            TimeOfDayPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
        #endregion
    }
}
