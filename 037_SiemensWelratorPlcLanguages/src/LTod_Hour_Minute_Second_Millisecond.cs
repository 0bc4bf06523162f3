namespace Siemens.Welrator.PlcLanguages
{
using System;
using System.Text.RegularExpressions;

    /// <summary>
    /// Regular expression for a long time-of-day literal (LTOD# / LTIME_OF_DAY#) with the
    /// named parts LTod, Hour, Minute, Second and an optional Millisecond.
    /// </summary>
    public class LTod_Hour_Minute_Second_Millisecond : Regex
    {
        /// <summary>
        /// Anchored with ^ and $, so the whole input must be the literal. Each number allows single
        /// underscores only between digits: "1_2" matches, "1__2", "_1" and "12_" do not. Field
        /// values are not range-checked, so "LTOD#25:99:99" matches.
        /// </summary>
        private const string LTodPattern = @"^(?<LTod>LT(OD|IME_OF_DAY))\#(?<Hour>\d(_?\d)*)\:(?<Minute>\d(_?\d)*)\:(?<Second>\d(_?\d)*)(\.(?<Millisecond>\d(_?\d)*))?$";

        /// <summary>
        /// ExplicitCapture keeps the unnamed groups out of the results, leaving only the named
        /// parts.
        /// </summary>
        private const RegexOptions LTodOptions = ((RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture) | RegexOptions.CultureInvariant);

        /// <summary>
        /// Construct object with the literal's pattern and options and no match timeout.
        /// </summary>
        public LTod_Hour_Minute_Second_Millisecond() :
                base(LTodPattern, LTodOptions, Regex.InfiniteMatchTimeout)
        {
        }
        
        /// <summary>
        /// Construct object with the literal's pattern and options and the given match timeout.
        /// </summary>
        public LTod_Hour_Minute_Second_Millisecond(TimeSpan matchTimeout) : 
                base(LTodPattern, LTodOptions, matchTimeout)
        {
        }
    }
}
