/*
 * Matches text such as "P#12.5": a case-insensitive P#, optional SpaceClass characters, then two
 * digit groups joined by a dot, anchored at both ends. ArOffset_Const gives the Regex base its
 * pattern, group names and factory, and the factory supplies ArOffset_ConstRunner56, which scans
 * the text by hand and captures the two numbers as groups 1 and 2.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
	internal class ArOffset_ConstRunner56 : RegexRunner
	{
		private const string SpaceClass = "\0\0\u0001d";

		private const string DigitClass = "\0\0\u0001\t";

		protected override void Go()
		{
			string text = base.runtext;
			int start = base.runtextpos;
			int end = base.runtextend;
			int pos = start;
			CheckTimeout();
			// The attempt fails unless it starts at the beginning of the input with p or P
			// followed by #; returning without any capture means no match is reported.
			if (pos > base.runtextbeg || end - pos < 2
				|| char.ToLower(text[pos], CultureInfo.InvariantCulture) != 'p'
				|| char.ToLower(text[pos + 1], CultureInfo.InvariantCulture) != '#')
			{
				base.runtextpos = start;
				return;
			}
			pos += 2;
			CheckTimeout();
			int scanned = 0;
			while (pos < end && RegexRunner.CharInClass(char.ToLower(text[pos], CultureInfo.InvariantCulture), SpaceClass))
			{
				pos++;
				scanned++;
				if (scanned % 2000 == 0)
				{
					CheckTimeout();
				}
			}
			int firstStart = pos;
			// The first number must be followed directly by a dot; for "P#12.5" group 1 spans
			// "12".
			if (!ScanNumber(text, end, ref pos) || pos >= end || char.ToLower(text[pos], CultureInfo.InvariantCulture) != '.')
			{
				base.runtextpos = start;
				return;
			}
			int firstEnd = pos;
			pos++;
			int secondStart = pos;
			// After the second number the text must end, or only one final newline may remain, so
			// "p#1.2\n" matches with group 0 excluding the newline, while "p#1.2x" fails.
			if (!ScanNumber(text, end, ref pos) || pos < end - 1 || (pos < end && text[pos] != '\n'))
			{
				base.runtextpos = start;
				return;
			}
			CheckTimeout();
			Capture(1, firstStart, firstEnd);
			Capture(2, secondStart, pos);
			Capture(0, start, pos);
			base.runtextpos = pos;
		}

		/// <summary>
		/// Takes a digit, then more digits or single underscores each followed by a digit, leaving
		/// pos after the last digit; "1_000" is taken whole, but "1__0" stops after "1".
		/// </summary>
		private bool ScanNumber(string text, int end, ref int pos)
		{
			CheckTimeout();
			if (pos >= end || !IsDigit(text[pos]))
			{
				return false;
			}
			pos++;
			while (pos < end)
			{
				CheckTimeout();
				if (IsDigit(text[pos]))
				{
					pos++;
				}
				else if (char.ToLower(text[pos], CultureInfo.InvariantCulture) == '_' && pos + 1 < end && IsDigit(text[pos + 1]))
				{
					pos += 2;
				}
				else
				{
					break;
				}
			}
			return true;
		}

		private static bool IsDigit(char ch)
		{
			return RegexRunner.CharInClass(char.ToLower(ch, CultureInfo.InvariantCulture), DigitClass);
		}

		protected override bool FindFirstChar()
		{
			// Only the start of the input is tried; any later position jumps to the end and
			// reports no candidate.
			if (base.runtextpos > base.runtextbeg)
			{
				base.runtextpos = base.runtextend;
				return false;
			}
			return true;
		}

		protected override void InitTrackCount()
		{
			base.runtrackcount = 14;
		}
	}

	internal class ArOffset_ConstFactory56 : RegexRunnerFactory
	{
		protected override RegexRunner CreateInstance()
		{
			return new ArOffset_ConstRunner56();
		}
	}

	public class ArOffset_Const : Regex
	{
		public ArOffset_Const()
		{
			pattern = "^P\\#\\s*(?<UDec1>(\\d(_?\\d)*))\\.(?<UDec2>(\\d(_?\\d)*))$";
			roptions = RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant;
			internalMatchTimeout = TimeSpan.FromTicks(-10000L);
			factory = new ArOffset_ConstFactory56();
			capnames = new Hashtable
			{
				{ "0", 0 },
				{ "UDec2", 2 },
				{ "UDec1", 1 }
			};
			capslist = new string[3] { "0", "UDec1", "UDec2" };
			capsize = 3;
			InitializeReferences();
		}

		public ArOffset_Const(TimeSpan timeout)
			: this()
		{
			Regex.ValidateMatchTimeout(timeout);
			internalMatchTimeout = timeout;
		}
	}

}
