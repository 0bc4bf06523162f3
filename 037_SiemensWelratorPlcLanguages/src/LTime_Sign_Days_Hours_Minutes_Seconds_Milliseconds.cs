/*
 * Matches a whole string as a duration literal. It starts with a T, TIME, LT or LTIME prefix, a
 * hash and an optional sign. Then come optional day, hour, minute, second, millisecond,
 * microsecond and nanosecond parts in that order, each a number with an optional fraction and its
 * unit letters in any case. The class only fills in the pattern, the options and the group tables,
 * and its factory builds the runner that does the match.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
	internal class LTime_Sign_Days_Hours_Minutes_Seconds_MillisecondsFactory43 : RegexRunnerFactory
	{
		protected override RegexRunner CreateInstance() { return new LTime_Sign_Days_Hours_Minutes_Seconds_MillisecondsRunner43(); }
	}

	public class LTime_Sign_Days_Hours_Minutes_Seconds_Milliseconds : Regex
	{
		public LTime_Sign_Days_Hours_Minutes_Seconds_Milliseconds()
		{
			// A lookahead needs at least one number with a unit before any part is read, so T#
			// alone fails. M(?!S) keeps the minute unit from taking the M of MS, so in T#5ms the 5
			// skips minutes and seconds and lands in Milleseconds.
			pattern = "^(?<LTime>(?:L)?T(?:IME)?)\\#(?=[\\+\\-]?\\d(?:_?\\d)*(\\.\\d(?:_?\\d)*)?((D_?)|(H_?)|(M(?!S)_?)|(S_?)|(MS_?)|(US_?)|(NS)))(?<Sign>[\\+\\-])?\r\n\t\t\t\t\t\t\t\t(?:(?<Days>\\d(?:_?\\d)*)(?:\\.(?<DFrac>\\d(?:_?\\d)*))?D_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Hours>\\d(?:_?\\d)*)(?:\\.(?<HFrac>\\d(?:_?\\d)*))?H_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Minutes>\\d(?:_?\\d)*)(?:\\.(?<MFrac>\\d(?:_?\\d)*))?M(?!S)_?)?\r\n\t\t\t\t\t\t\t\t     (?:(?<Seconds>\\d(?:_?\\d)*)(?:\\.(?<SFrac> \\d(?:_?\\d)*))?S_?)?\r\n\t\t\t\t\t\t\t\t(?:(?<Milleseconds>\\d(?:_?\\d)*)(?:\\.(?<MSFrac>\\d(?:_?\\d)*))?MS_?)?\r\n                                (?:(?<Microseconds>\\d(?:_?\\d)*)(?:\\.(?<USFrac>\\d(?:_?\\d)*))?US_?)?\r\n                                 (?:(?<Nanoseconds>\\d(?:_?\\d)*)(?:\\.(?<NSFrac>\\d(?:_?\\d)*))?NS)?$";
			// IgnorePatternWhitespace makes the engine drop the line breaks, tabs and spaces
			// inside the pattern, including the space after the SFrac name.
			roptions = RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
			internalMatchTimeout = System.TimeSpan.FromTicks(-10000L);
			factory = new LTime_Sign_Days_Hours_Minutes_Seconds_MillisecondsFactory43();
			// The nine unnamed groups of the lookahead take numbers 1 to 9 ahead of the named
			// groups. The named groups run from LTime at 10 to NSFrac at 25.
			capnames = new System.Collections.Hashtable();
			capnames.Add("Nanoseconds", 24);
			capnames.Add("7", 7);
			capnames.Add("8", 8);
			capnames.Add("Seconds", 18);
			capnames.Add("9", 9);
			capnames.Add("Hours", 14);
			capnames.Add("Minutes", 16);
			capnames.Add("NSFrac", 25);
			capnames.Add("0", 0);
			capnames.Add("Microseconds", 22);
			capnames.Add("Days", 12);
			capnames.Add("6", 6);
			capnames.Add("MSFrac", 21);
			capnames.Add("4", 4);
			capnames.Add("HFrac", 15);
			capnames.Add("5", 5);
			capnames.Add("Milleseconds", 20);
			capnames.Add("SFrac", 19);
			capnames.Add("DFrac", 13);
			capnames.Add("MFrac", 17);
			capnames.Add("Sign", 11);
			capnames.Add("LTime", 10);
			capnames.Add("1", 1);
			capnames.Add("2", 2);
			capnames.Add("USFrac", 23);
			capnames.Add("3", 3);
			capslist = new string[26];
			capslist[0] = "0";
			capslist[1] = "1";
			capslist[2] = "2";
			capslist[3] = "3";
			capslist[4] = "4";
			capslist[5] = "5";
			capslist[6] = "6";
			capslist[7] = "7";
			capslist[8] = "8";
			capslist[9] = "9";
			capslist[10] = "LTime";
			capslist[11] = "Sign";
			capslist[12] = "Days";
			capslist[13] = "DFrac";
			capslist[14] = "Hours";
			capslist[15] = "HFrac";
			capslist[16] = "Minutes";
			capslist[17] = "MFrac";
			capslist[18] = "Seconds";
			capslist[19] = "SFrac";
			capslist[20] = "Milleseconds";
			capslist[21] = "MSFrac";
			capslist[22] = "Microseconds";
			capslist[23] = "USFrac";
			capslist[24] = "Nanoseconds";
			capslist[25] = "NSFrac";
			capsize = 26;
			InitializeReferences();
		}

		public LTime_Sign_Days_Hours_Minutes_Seconds_Milliseconds(TimeSpan matchTimeout) : this()
		{
			ValidateMatchTimeout(matchTimeout);
			internalMatchTimeout = matchTimeout;
		}
	}
}
