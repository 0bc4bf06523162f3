using System;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.TechTrace.Editor.Common.DisplayFormatter;
using Siemens.TechTrace.Editor.Interfaces.Presentation;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DataTypes
{
    /// <summary>
    /// The TIA Time data type representation
    /// Described as "Signed variable length duration"
    /// </summary>
    public struct Time
    {
        #region Constants

        /// <summary>
        /// The configuration signal type
        /// </summary>
        public const TraceConfigurationSignalTypeCode TypeCode = TraceConfigurationSignalTypeCode.Time;

        /// <summary>
        /// The minimum total milliseconds
        /// </summary>
        public const Int32 MinTotalMilliseconds = Int32.MinValue;
        /// <summary>
        /// The maximum total milliseconds
        /// </summary>
        public const Int32 MaxTotalMilliseconds = Int32.MaxValue;

        /// <summary>
        /// Gets the in format when total milliseconds exceeds value range.
        /// </summary>
        public const string FormatOutOfRange = "T#OutOfRange";

        /// <summary>
        /// The format prefix based on TIA Documentation
        /// </summary>
        private const string FormatPrefix = "T#";
        /// <summary>
        /// Accepted only by the parser; formatting always writes "T#".
        /// </summary>
        private const string FormatPrefixLong = "TIME#";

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
        /// Either prefix is accepted, in any case, and an optional sign follows.
        /// </summary>
        private const string PrefixPattern = @"(" + Time.FormatPrefix + @"|" + Time.FormatPrefixLong + @")";
        private const string SignPattern = @"(?<sign>[-\+])?";
        private const string DayPattern = @"((?<days>\d+)d" + DelimiterPattern + @")?";
        /// <summary>
        /// Each component may be followed by one "_"; the order is fixed from days down to ms.
        /// </summary>
        private const string HourPattern = @"((?<hours>\d+)h" + DelimiterPattern + @")?";
        private const string MinutePattern = @"((?<minutes>\d+)m" + DelimiterPattern + @")?";
        private const string SecondPattern = @"((?<seconds>\d+)s" + DelimiterPattern + @")?";
        private const string MsPattern = @"((?<ms>\d+)ms" + DelimiterPattern + @")?";

        /// <summary>
        /// The TIA Time pattern TIA Openness Docs/Automation Interface
        /// </summary>
        private const string TimePattern =
            @"^" + Time.PrefixPattern + Time.SignPattern + Time.NotTheEndPattern +
            Time.DayPattern +
            Time.HourPattern +
            Time.MinutePattern +
            Time.SecondPattern +
            Time.MsPattern + @"$";

        /// <summary>
        /// Range constraints for all components - Time
        /// </summary>
        private const Int32 MaxDays = 24; // highest day count Int32 milliseconds can hold
        /// <summary>
        /// Components other than days may not carry into the next unit; "T#60s" is rejected.
        /// </summary>
        private const Int32 MaxHours = 23;
        private const Int32 MaxMinutes = 59;
        private const Int32 MaxSeconds = 59;
        private const Int32 MaxMs = 999;

        #endregion
        #endregion
        #region Public properties

        /// <summary>
        /// Gets the total milliseconds.
        /// </summary>
        public Int32 TotalMilliseconds { get; }

        #endregion
        #region Public constructors

        /// <summary>
        /// Initializes a the instance of <see cref="Time"/> with specified total milliseconds.
        /// </summary>
        /// <param name="totalMilliseconds">The total milliseconds.</param>
        public Time(Int32 totalMilliseconds)
        {
            // No range check: every Int32 is a valid Time, including Int32.MinValue.
            TotalMilliseconds = totalMilliseconds;
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Gets the Time as string in signed format.
        /// </summary>
        /// <param name="totalMilliseconds">The total milliseconds.</param>
        /// <returns>The formated string representation.</returns>
        public static string GetInFormatSignedDuration(Int32 totalMilliseconds)
        {
            return GetInFormatSignedDurationCommon(totalMilliseconds);
        }

        /// <summary>
        /// Gets the Time as string in signed format.
        /// </summary>
        public string GetInFormatSignedDuration()
        {
            return GetInFormatSignedDurationCommon(TotalMilliseconds);
        }

        /// <summary>
        ///  Gets the Time as string in signed format.
        /// </summary>
        /// <param name="totalMilliseconds">The total milliseconds.</param>
        private static string GetInFormatSignedDurationCommon(Int32 totalMilliseconds)
        {
            string inFormatString;
            try
            {
                GetComponents(totalMilliseconds, out var sign,
                              out var days, out var hours, out var minutes, out var seconds, out var milliseconds);

                var inFormatStringBuilder = new StringBuilder();
                // Zero components are dropped: 61000 ms gives "T#1m_1s".
                if (days > 0)
                {
                    inFormatStringBuilder.Append(days).Append("d");
                }

                if (hours > 0)
                {
                    inFormatStringBuilder.Append("_").Append(hours).Append("h");
                }

                if (minutes > 0)
                {
                    inFormatStringBuilder.Append("_").Append(minutes).Append("m");
                }

                if (seconds > 0)
                {
                    inFormatStringBuilder.Append("_").Append(seconds).Append("s");
                }

                if (milliseconds > 0)
                {
                    inFormatStringBuilder.Append("_").Append(milliseconds).Append("ms");
                }

                // A zero duration would otherwise produce "T#" alone.
                if (inFormatStringBuilder.Length <= 0)
                {
                    inFormatStringBuilder.Append(0).Append("ms");
                }
                else
                {
                    // Components after days carry a leading "_", which has to be dropped when days
                    // are zero.
                    var firstCharacter = inFormatStringBuilder[0];
                    if (firstCharacter.ToString().Equals("_"))
                    {
                        inFormatStringBuilder.Remove(0, 1);
                    }
                }

                // "-" for Int32.MinValue will be deleted by format - We have to do it manually
                inFormatStringBuilder.Insert(0, sign < 0 ? "-" : string.Empty);

                // Prefix add
                inFormatStringBuilder.Insert(0, FormatPrefix);

                inFormatString = inFormatStringBuilder.ToString();
            }
            catch (Exception ex)
            when (ex is ArgumentOutOfRangeException or OverflowException)
            {
                inFormatString = FormatOutOfRange;
            }
            return inFormatString;
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <param name="totalMilliseconds">The total milliseconds.</param>
        /// <param name="sign">The sign.</param>
        /// <param name="days">The days.</param>
        /// <param name="hours">The hours.</param>
        /// <param name="minutes">The minutes.</param>
        /// <param name="seconds">The seconds.</param>
        /// <param name="milliseconds">The milliseconds.</param>
        private static void GetComponents(
            Int32 totalMilliseconds,
            out Int32 sign,
            out Int32 days,
            out Int32 hours,
            out Int32 minutes,
            out Int32 seconds,
            out Int32 milliseconds)
        {
            sign = Math.Sign(totalMilliseconds);

            // Math.Abs(Int32.MinValue) throws exception as a result of overflow, therefore
            // handling the value manually
            var timeSpan = TimeSpan.FromMilliseconds(Math.Abs((Int64)totalMilliseconds));
            //ReSharper disable RedundantAssignment
            days = timeSpan.Days;
            hours = timeSpan.Hours;
            //ReSharper restore RedundantAssignment
            minutes = timeSpan.Minutes;
            seconds = timeSpan.Seconds;
            milliseconds = timeSpan.Milliseconds;
        }
        #endregion

        #region Static Parse Methods

        /// <summary>
        /// Parses to Time total milliseconds.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Int32.</returns>
        /// <exception cref="FormatException">input</exception>
        public static Int32 ParseToTotalMilliseconds(string input)
        {
            ExceptionHelper.ThrowIfEmpty(input, "input");
            input = input.Trim();
            Int32 totalMilliseconds;
            var matchTime = RegExpTime.Match(input);
            if (matchTime.Success)
            {
                var err = 0;
                var lessParameters = 0;
                //Parse and check ranges...
                var days = DateTimeHelper.GetParsedValue(matchTime.Groups["days"], 0, MaxDays, ref lessParameters, ref err);
                var hours = DateTimeHelper.GetParsedValue(matchTime.Groups["hours"], 0, MaxHours, ref lessParameters, ref err);
                var minutes = DateTimeHelper.GetParsedValue(matchTime.Groups["minutes"], 0, MaxMinutes, ref lessParameters, ref err);
                var seconds = DateTimeHelper.GetParsedValue(matchTime.Groups["seconds"], 0, MaxSeconds, ref lessParameters, ref err);
                var milliseconds = DateTimeHelper.GetParsedValue(matchTime.Groups["ms"], 0, MaxMs, ref lessParameters, ref err);

                //Check time is not empty or just minus as result of regexp change to pass 
                if (err >= 1 && lessParameters > 1)
                {
                    throw new FormatException("input");
                }

                // The sum is made in UInt64 and then moved to Int64 so that the sign can be
                // applied before narrowing.
                var totalParsedPositive = Convert.ToInt64(checked((days * 86400000UL) + (hours * 3600000UL) + (minutes * 60000UL) + (seconds * 1000UL) + milliseconds));
                if (matchTime.Groups["sign"].Value == "-")
                {
                    totalParsedPositive = checked(0 - totalParsedPositive);
                }

                // Throws OverflowException outside Int32. "-" with 2147483648 ms still fits, since
                // that value is Int32.MinValue.
                totalMilliseconds = Convert.ToInt32(totalParsedPositive);
            }
            else if (Int32.TryParse(input, out totalMilliseconds))
            {
            }
            else if ((new DisplayFormatter.HexParser()).TryParse(input, out var totalMillisecondsDouble))
            {
                // The double from the hex parser is rounded, and throws if it is outside Int32.
                totalMilliseconds = Convert.ToInt32(totalMillisecondsDouble);
            }
            else
            {
                throw new FormatException("input");
            }
            return totalMilliseconds;
        }

        /// <summary>
        /// Parses the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The Time instance.</returns>
        public static Time Parse(string input)
        {
            var totalMilliseconds = ParseToTotalMilliseconds(input);
            return new Time(totalMilliseconds);
        }

        /// <summary>
        /// Tries to parse the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="totalMilliseconds">Returns Int32.MinValue if string input was not valid, calculated total milliseconds otherwise.</param>
        /// <returns>System.Boolean.</returns>
        public static bool TryParse(string input, out Int32 totalMilliseconds)
        {
            // Int32.MinValue is also a valid Time, so only the return value tells failure apart.
            totalMilliseconds = Time.MinTotalMilliseconds;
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
        /// <param name="input">The input.</param>
        /// <param name="time">Returns Time.MinValue if string input was not valid, valid Time otherwise.</param>
        /// <returns>True if value returned by time is valid, false otherwise.</returns>
        public static bool TryParse(string input, out Time time)
        {
            time = Time.MinValue;
            try
            {
                time = Parse(input);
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
        /// Represents the smallest possible value of Time. This field is constant.
        /// </summary>
        public static readonly Time MinValue = new Time(Time.MinTotalMilliseconds);

        /// <summary>
        /// Represents the largest possible value of Time. This field is constant.
        /// </summary>
        public static readonly Time MaxValue = new Time(Time.MaxTotalMilliseconds);

        #endregion

        #region Private static fields
        /// <summary>
        /// The TIA Time regular expression
        /// </summary>
        private static readonly Regex RegExpTime = new Regex(
            TimePattern, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

        #endregion
    }
}
