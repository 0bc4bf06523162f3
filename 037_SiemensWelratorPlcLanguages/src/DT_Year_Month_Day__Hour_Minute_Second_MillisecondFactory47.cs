/*
 * Recognizes a date-and-time literal: DT# or DATE_AND_TIME#, then
 * year-month-day-hour:minute:second and an optional .millisecond, each field made of digits
 * optionally split by single underscores. The constructor fills the Regex base fields directly,
 * and the factory supplies the runner that does the matching.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
    internal class DT_Year_Month_Day__Hour_Minute_Second_MillisecondFactory47 : RegexRunnerFactory
    {
        protected override RegexRunner CreateInstance() => new DT_Year_Month_Day__Hour_Minute_Second_MillisecondRunner47();
        public DT_Year_Month_Day__Hour_Minute_Second_MillisecondFactory47()
        {
        }
    }

    public class DT_Year_Month_Day__Hour_Minute_Second_Millisecond : Regex
    {
        public DT_Year_Month_Day__Hour_Minute_Second_Millisecond() : base()
        {
            // Line breaks and tabs inside the pattern are ignored under IgnorePatternWhitespace;
            // for example "dt#1_9-1-2-3:4:5.6" matches, giving Year "1_9" and Millisecond "6".
            pattern = "^(?<DT>D(T|ATE_AND_TIME))\\#\r\n\t\t\t\t\t(?<Year>\\d(_?\\d)*)\\-(?<Month>\\d(_?\\d)*)\\-(?<Day>\\d(_?\\d)*)\\-\r\n\t\t\t\t\t(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\d)*))?$";
            roptions = RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
            internalMatchTimeout = TimeSpan.FromTicks(-10000L);
            factory = new DT_Year_Month_Day__Hour_Minute_Second_MillisecondFactory47();
            // ExplicitCapture leaves the unnamed underscore groups uncaptured, so only named
            // groups get numbers, 1 to 8 after match 0; capslist and capsize must agree with this
            // table.
            capnames = new Hashtable();
            capnames.Add("Month", 3);
            capnames.Add("Millisecond", 8);
            capnames.Add("Minute", 6);
            capnames.Add("Year", 2);
            capnames.Add("Second", 7);
            capnames.Add("Day", 4);
            capnames.Add("DT", 1);
            capnames.Add("Hour", 5);
            capnames.Add("0", 0);
            capslist = new string[]{
            "0",
            "DT",
            "Year",
            "Month",
            "Day",
            "Hour",
            "Minute",
            "Second",
            "Millisecond"
            };
            capsize = 9;
            InitializeReferences();
        }

        public DT_Year_Month_Day__Hour_Minute_Second_Millisecond(TimeSpan matchTimeout) : this()
        {
            // An invalid timeout throws here, before it replaces the default.
            Regex.ValidateMatchTimeout(matchTimeout);
            this.internalMatchTimeout = matchTimeout;
        }
    }

}
