using System;
using System.Text;
using System.Text.RegularExpressions;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Common.DataTypes
{
    /// <summary>
    /// The TIA LTOD (Long Time of Day) data type representation
    /// This is an representation of LTime used for te signal configuration
    /// and as a NET structure this is redundant to LTime
    /// </summary>
    public struct LTOD
    {
        #region Constants

        /// <summary>
        /// The configuration signal type
        /// </summary>
        public const TraceConfigurationSignalTypeCode TypeCode = TraceConfigurationSignalTypeCode.LTime_of_Day;
        /// <summary>
        /// The minimum total nanoseconds
        /// </summary>
        public const UInt64 MinTotalNanoseconds = UInt64.MinValue;
        /// <summary>
        /// The maximum total nanoseconds
        /// </summary>
        public const UInt64 MaxTotalNanoseconds = 86399999999999UL;

        /// <summary>
        /// Gets the in format when total nanoseconds is exceeds value range.
        /// </summary>
        public const string FormatOutOfRange = "LTOD#OutOfRange";

        /// <summary>
        /// The format prefix based on TIA Documentation
        /// </summary>
        private const string FormatPrefix = "LTOD#";
        /// <summary>
        /// Accepted only by the parser; formatting always writes "LTOD#".
        /// </summary>
        private const string FormatPrefixLong = "LTIME_OF_DAY#";

        #region Regexp Tokens

        /// <summary>
        /// The TIA pattern
        /// </summary>
        private const string NotTheEndPattern = @"(?!$)";

        // In TIA openness TOD/LTOD time can have up to five digits in the hour part (e.g. 27h61m62s71ns)
        // This does not apply here, we require value ranges suitable for real-time - ranges according to IxsaLor
        private const string HourPattern = @"0?[0-9]|1[0-9]|2[0-3]";
        /// <summary>
        /// These are bare alternations; they depend on the (?&lt;name&gt;...) group added around
        /// them in LTODPattern to stay bounded.
        /// </summary>
        private const string MinutePattern = @"0?[0-9]|[1-5][0-9]";
        private const string SecondPattern = @"0?[0-9]|[1-5][0-9]";



        /// <summary>
        /// The TIA LTOD pattern TIA Openness Docs/Automation Interface
        /// </summary>
        private static readonly string LTODPattern =
        @"^(" + LTOD.FormatPrefix + @"|" + LTOD.FormatPrefixLong + @")" + @"(?<hours>" + HourPattern + ")" + @"(:(?<minutes>" + MinutePattern + "))" + @"(:(?<seconds>" + SecondPattern + "))" +
                               @"(?(?!$)\.)(?<ns>(((?<=\d)_)?\d){0,9})$";
        #endregion
        #endregion

        /// <summary>
        /// Gets the span of total nanoseconds.
        /// </summary>
        public UInt64 TotalNanoseconds { get; }

        #region Public constructors

        /// <summary>
        /// Initializes the instance of <see cref="LTOD"/> with specified total nanoseconds.
        /// </summary>
        /// <param name="totalNanoseconds">The total nanoseconds.</param>
        public LTOD(UInt64 totalNanoseconds)
        {
            // Unlike LTime, the constructor rejects values above 23:59:59.999999999 with
            // ArgumentOutOfRangeException.
            CheckOutOfRange(totalNanoseconds);

            TotalNanoseconds = totalNanoseconds;
        }

        #endregion

        #region Public static methods
        /// <summary>
        /// Gets the LTOD in format TOD.
        /// </summary>
        /// <param name="totalNanoseconds">The total nanoseconds.</param>
        /// <returns>The formated string representation.</returns>
        public static string GetInFormatTimeOfDay(UInt64 totalNanoseconds)
        {
            return GetInFormatTimeOfDayCommon(totalNanoseconds, false);
        }

        /// <summary>
        /// Gets the LTOD in format TOD.
        /// </summary>
        /// <returns>The formated string representation.</returns>
        public string GetInFormatTimeOfDay()
        {
            // An instance was checked on construction, so the check is skipped here.
            return GetInFormatTimeOfDayCommon(TotalNanoseconds, true);
        }

        /// <summary>
        /// Gets the LTOD in format TOD.
        /// </summary>
        /// <param name="totalNanoseconds">The total nanoseconds.</param>
        /// <param name="skipCheck">if set to <c>true</c> [skip check].</param>
        /// <returns>The formated string representation.</returns>
        private static string GetInFormatTimeOfDayCommon(UInt64 totalNanoseconds, Boolean skipCheck)
        {
            string inFormatTimeOfDay;
            try
            {
                if (!skipCheck)
                {
                    CheckOutOfRange(totalNanoseconds);
                }

                GetComponents(totalNanoseconds, out var hours, out var minutes, out var seconds, out var nanoseconds);

                //ReSharper disable once LocalizableElement
                var inFormatTimeOfDayBuilder = new StringBuilder(LTOD.FormatPrefix)
                    .Append(hours.ToString("D2")).Append(":")
                    .Append(minutes.ToString("D2")).Append(":")
                    .Append(seconds.ToString("D2"));

                if (nanoseconds > 0)
                {
                    var nanosecondsPart = DateTimeHelper.GetNanosecondsAsStringInThousandGroups(nanoseconds);
                    inFormatTimeOfDayBuilder.Append(".").Append(nanosecondsPart);
                }

                inFormatTimeOfDay = inFormatTimeOfDayBuilder.ToString();
            }
            catch (ArgumentOutOfRangeException)
            {
                // Only the range check is caught; any other exception propagates.
                inFormatTimeOfDay = FormatOutOfRange;
            }
            return inFormatTimeOfDay;
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <param name="totalNanoseconds">The total nanoseconds.</param>
        /// <param name="hours">The hours part.</param>
        /// <param name="minutes">The minutes part.</param>
        /// <param name="seconds">The seconds part.</param>
        /// <param name="nanoseconds">The nanoseconds part.</param>
        private static void GetComponents(
            UInt64 totalNanoseconds,
            out Int32 hours, out Int32 minutes, out Int32 seconds, out UInt64 nanoseconds)
        {
            // TimeSpan works from whole milliseconds here, and below 86400000 ms Hours never
            // passes 23.
            var nanosecondsTimeValue = TimeSpan.FromMilliseconds(totalNanoseconds / 1000000UL);
            //ReSharper disable RedundantAssignment
            hours = nanosecondsTimeValue.Hours;
            minutes = nanosecondsTimeValue.Minutes;
            seconds = nanosecondsTimeValue.Seconds;
            // The full fractional second in ns, so for 1.5 s this gives 500000000.
            nanoseconds = totalNanoseconds % 1000000000UL;
            //ReSharper restore RedundantAssignment
        }
        #endregion

        #region Static Parse Methods

        /// <summary>
        /// Parses to LTOD total nanoseconds.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>UInt64.</returns>
        /// <exception cref="FormatException">input - The exception is thrown when the pattern does not match</exception>
        /// <exception cref="FormatException">input</exception>
        public static UInt64 ParseToTotalNanoseconds(string input)
        {
            ExceptionHelper.ThrowIfEmpty(input, nameof(input));
            input = input.Trim();
            UInt64 totalNanoseconds;
            var matchLtod = RegExpLTOD.Match(input);
            if (matchLtod.Success)
            {
                // Precedence is important! Check hours, then minutes,... if finally nanoseconds are in range

                var hours = UInt64.Parse(matchLtod.Groups["hours"].Value);
                var minutes = UInt64.Parse(matchLtod.Groups["minutes"].Value);
                var seconds = UInt64.Parse(matchLtod.Groups["seconds"].Value);
                var nanoseconds = matchLtod.Groups["ns"].Success
                    ? UInt64.Parse(matchLtod.Groups["ns"].Value.Replace("_", string.Empty).PadRight(9, '0'))
                    : 0;

                totalNanoseconds = checked(
                                                             hours * 3600000000000UL +
                                                             minutes * 60000000000UL +
                                                             seconds * 1000000000UL +
                                                             nanoseconds);
            }
            else
            {
                throw new FormatException(nameof(input));
            }
            CheckOutOfRange(totalNanoseconds);

            return totalNanoseconds;
        }

        /// <summary>
        /// Parses the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>The LTOD instance.</returns>
        public static LTOD Parse(string input)
        {
            var totalNanoseconds = ParseToTotalNanoseconds(input);
            return new LTOD(totalNanoseconds);
        }

        /// <summary>
        /// Tries to parse the specified input using default culture.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="totalNanoseconds">Zero if string input was not valid, calculated total nanoseconds otherwise.</param>
        /// <returns>System.Boolean.</returns>
        public static bool TryParse(string input, out UInt64 totalNanoseconds)
        {
            // Zero is also a valid time of day, so callers have to test the return value.
            totalNanoseconds = 0;
            try
            {
                totalNanoseconds = ParseToTotalNanoseconds(input);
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
        /// <param name="ltod">LTOD.MinValue if string input was not valid, valid LTOD otherwise.</param>
        /// <returns>True if value returned by ltod is valid, false otherwise.</returns>
        public static bool TryParse(string input, out LTOD ltod)
        {
            ltod = LTOD.MinValue;
            try
            {
                ltod = Parse(input);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether the calculated value is &lt;= MaxTotalNanoseconds.
        /// </summary>
        /// <param name="totalNanoseconds">The total nanoseconds.</param>
        /// <exception cref="ArgumentOutOfRangeException">totalNanoseconds</exception>
        private static void CheckOutOfRange(UInt64 totalNanoseconds)
        {
            // The check is inclusive: 86399999999999 ns, which is 23:59:59.999999999, passes.
            if (totalNanoseconds > LTOD.MaxTotalNanoseconds)
            {
                throw new ArgumentOutOfRangeException(nameof(totalNanoseconds));
            }
        }
        #endregion

        #region Public static fields

        /// <summary>
        /// Represents the smallest possible value of LTOD. This field is constant.
        /// </summary>
        public static readonly LTOD MinValue = new LTOD(LTOD.MinTotalNanoseconds);

        /// <summary>
        /// Represents the largest possible value of LTOD. This field is constant.
        /// </summary>
        public static readonly LTOD MaxValue = new LTOD(LTOD.MaxTotalNanoseconds);

        #endregion

        #region Private static fields

        /// <summary>
        /// The TIA LTOD regular expression
        /// </summary>
        private static readonly Regex RegExpLTOD = new Regex(
            LTODPattern, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
        #endregion
    }
}
