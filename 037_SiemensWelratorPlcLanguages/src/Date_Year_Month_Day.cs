/*
 * Matches a whole string as a date literal, D# or DATE# in any case followed by year-month-day,
 * where each number may hold single underscores between digits. The Regex subclass sets up the
 * pattern and the group tables and hands matching to the factory. The factory's runner matches by
 * hand in Go and records Date, Year, Month and Day as groups 1 to 4.
 */
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
	internal class Date_Year_Month_DayRunner44 : RegexRunner
	{
		protected override void Go()
		{
			int start_position = runtextpos;
			string text = runtext;
			int text_end = runtextend;
			CheckTimeout();
			// The ^ anchor is enforced by rejecting any start after runtextbeg. Each failed step
			// resets runtextpos and returns without captures, which means no match.
			if (start_position > runtextbeg || start_position >= text_end || char.ToLower(text[start_position], CultureInfo.InvariantCulture) != 'd')
			{
				runtextpos = start_position;
				return;
			}
			int position = start_position + 1;
			CheckTimeout();
			// The optional ATE is taken only when all three letters follow. date_end marks where
			// the Date group ends.
			if (text_end - position >= 3
				&& char.ToLower(text[position], CultureInfo.InvariantCulture) == 'a'
				&& char.ToLower(text[position + 1], CultureInfo.InvariantCulture) == 't'
				&& char.ToLower(text[position + 2], CultureInfo.InvariantCulture) == 'e')
			{
				position += 3;
			}
			int date_end = position;
			if (position >= text_end || text[position] != '#')
			{
				runtextpos = start_position;
				return;
			}
			position++;
			int year_start = position;
			// For DATE#2024-01-15, MatchDigits spans 2024 and the hyphen after it is required. A
			// result of -1 means no digit was found.
			int year_end = MatchDigits(position);
			if (year_end < 0 || year_end >= text_end || text[year_end] != '-')
			{
				runtextpos = start_position;
				return;
			}
			int month_start = year_end + 1;
			int month_end = MatchDigits(month_start);
			if (month_end < 0 || month_end >= text_end || text[month_end] != '-')
			{
				runtextpos = start_position;
				return;
			}
			int day_start = month_end + 1;
			int day_end = MatchDigits(day_start);
			// This acts as $: the day must end the input or be followed by one final newline.
			// D#1-2-3\n matches, with group 0 ending before the newline, while D#1-2-3x fails.
			if (day_end < 0 || day_end < text_end - 1 || (day_end < text_end && text[day_end] != '\n'))
			{
				runtextpos = start_position;
				return;
			}
			CheckTimeout();
			Capture(1, start_position, date_end);
			Capture(2, year_start, year_end);
			Capture(3, month_start, month_end);
			Capture(4, day_start, day_end);
			Capture(0, start_position, day_end);
			runtextpos = day_end;
		}

		/// <summary>
		/// Returns the index just past the last digit, or -1 if no digit starts here. An underscore
		/// counts only when a digit follows it, so 1_2__3 stops after the 2.
		/// </summary>
		private int MatchDigits(int position)
		{
			CheckTimeout();
			if (position >= runtextend || !char.IsDigit(runtext[position]))
			{
				return -1;
			}
			position++;
			while (true)
			{
				CheckTimeout();
				int next = position;
				if (next < runtextend && runtext[next] == '_')
				{
					next++;
				}
				if (next < runtextend && char.IsDigit(runtext[next]))
				{
					position = next + 1;
				}
				else
				{
					return position;
				}
			}
		}

		/// <summary>
		/// A match can begin only at runtextbeg, so any later start ends the scan at once.
		/// </summary>
		protected override bool FindFirstChar()
		{
			if (runtextpos > runtextbeg)
			{
				runtextpos = runtextend;
				return false;
			}
			return true;
		}

		protected override void InitTrackCount()
		{
			runtrackcount = 23;
		}
	}

	internal class Date_Year_Month_DayFactory44 : RegexRunnerFactory
	{
		protected override RegexRunner CreateInstance() { return new Date_Year_Month_DayRunner44(); }
	}

	public class Date_Year_Month_Day : Regex
	{
		public Date_Year_Month_Day()
		{
			pattern = "^(?<Date>D(?:ATE)?)\\#(?<Year>\\d(?:_?\\d)*)\\-(?<Month>\\d(?:_?\\d)*)\\-(?<Day>\\d(?:_?\\d)*)$";
			roptions = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
			// Minus 10000 ticks equals Regex.InfiniteMatchTimeout, so there is no time limit
			// unless the second constructor sets one.
			internalMatchTimeout = System.TimeSpan.FromTicks(-10000L);
			factory = new Date_Year_Month_DayFactory44();
			capnames = new System.Collections.Hashtable();
			capnames.Add("0", 0);
			capnames.Add("Month", 3);
			capnames.Add("Year", 2);
			capnames.Add("Day", 4);
			capnames.Add("Date", 1);
			capslist = new string[5];
			capslist[0] = "0";
			capslist[1] = "Date";
			capslist[2] = "Year";
			capslist[3] = "Month";
			capslist[4] = "Day";
			capsize = 5;
			InitializeReferences();
		}

		public Date_Year_Month_Day(TimeSpan matchTimeout) : this()
		{
			ValidateMatchTimeout(matchTimeout);
			internalMatchTimeout = matchTimeout;
		}
	}
}
