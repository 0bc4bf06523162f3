/*
 * Defines a regex that fully matches LDT# or LDATE_AND_TIME# literals holding
 * year-month-day-hour:minute:second with an optional .millisecond, each part a digit run that may
 * have single underscores between digits. The constructor sets the pattern, options and group
 * tables and supplies a factory whose runner does the matching, and the second constructor adds a
 * validated timeout.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages
{
	using System;
	using System.Collections;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Runner factory for the 'LDT_Year_Month_Day__Hour_Minute_Second_Millisecond' expression.
	/// </summary>
	internal class LDT_Year_Month_Day__Hour_Minute_Second_MillisecondFactory48 : System.Text.RegularExpressions.RegexRunnerFactory
	{
		protected override System.Text.RegularExpressions.RegexRunner CreateInstance()
		{
			return new LDT_Year_Month_Day__Hour_Minute_Second_MillisecondRunner48();
		}
	}

	public class LDT_Year_Month_Day__Hour_Minute_Second_Millisecond : System.Text.RegularExpressions.Regex
	{
		public LDT_Year_Month_Day__Hour_Minute_Second_Millisecond()
		{
			// IgnorePatternWhitespace drops the embedded line breaks, tabs and spaces, so
			// "ldt#1_0-2-3-4:5:6.7" matches, with Year capturing "1_0".
			this.pattern = "^(?<LDT>LD(T|ATE_AND_TIME))\\#\r\n\t\t\t\t\t(?<Year>\\d(_?\\d)*)\\-(?<Month>\\d(_?\\d)*)\\-(?<Day>\\d(_?\\d)*)\\-" +
				"    \r\n\t\t\t\t\t(?<Hour>\\d(_?\\d)*)\\:(?<Minute>\\d(_?\\d)*)\\:(?<Second>\\d(_?\\d)*)(\\.(?<Millisecond>\\d(_?\\" +
				"d)*))?$";
			// ExplicitCapture stops the unnamed (_?\d) groups from capturing, leaving group 0 plus
			// eight named groups.
			this.roptions = ((System.Text.RegularExpressions.RegexOptions)((((System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.ExplicitCapture) 
				| System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace) 
				| System.Text.RegularExpressions.RegexOptions.CultureInvariant)));
			this.internalMatchTimeout = System.TimeSpan.FromTicks(-10000L);
			this.factory = new LDT_Year_Month_Day__Hour_Minute_Second_MillisecondFactory48();
			this.capnames = new System.Collections.Hashtable();
			this.capnames.Add("LDT", 1);
			this.capnames.Add("Millisecond", 8);
			this.capnames.Add("Minute", 6);
			this.capnames.Add("Year", 2);
			this.capnames.Add("Second", 7);
			this.capnames.Add("Day", 4);
			this.capnames.Add("Hour", 5);
			this.capnames.Add("Month", 3);
			this.capnames.Add("0", 0);
			// Order must follow the numbers in capnames, and capsize 9 is its length.
			this.capslist = new string[] {
					"0",
					"LDT",
					"Year",
					"Month",
					"Day",
					"Hour",
					"Minute",
					"Second",
					"Millisecond"};
			this.capsize = 9;
			InitializeReferences();
		}

		public LDT_Year_Month_Day__Hour_Minute_Second_Millisecond(TimeSpan matchTimeout) : this()
		{
			ValidateMatchTimeout(matchTimeout);
			// Replaces the chained constructor's default timeout only after validation succeeds.
			this.internalMatchTimeout = matchTimeout;
		}
	}
}
#pragma warning restore 1591
