/*
 * Defines a regular expression that matches a whole path string: an optional leading backslash,
 * any number of folder segments each ending in a backslash, then one final identifier or quoted
 * segment. PathString sets the Regex protected fields directly, and its factory supplies
 * PathStringRunner10 to perform matching. The named groups let callers read each kind of segment
 * from a match.
 */
using System;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
	internal class PathStringFactory10 : RegexRunnerFactory
	{
		/// <summary>
		/// Hands Regex a new PathStringRunner10 whenever it needs a runner.
		/// </summary>
		protected override RegexRunner CreateInstance()
		{
			return new PathStringRunner10();
		}
	}

	public class PathString : Regex
	{
		public PathString()
		{
			// A folder segment is an identifier optionally prefixed by #, a quoted segment that
			// may stop at a newline or end unclosed, a dot, or a double dot; the final segment
			// allows only the identifier or quoted forms.
			pattern = "^(?<BackslashStart>\\\\)?(?<InternalFolder>(\\#?(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*)|(?<SKZ>(\\#?\"([^\"])*(\"|$|\\n)|_\\.\"([^\"])*(\"|$|\\n)))|(?<Dot>\\.)|(?<DotDot>\\.\\.))(?<Backslash>\\\\))*(\\#?(?<Ident>([^!-/:-@\\[-`\\{-\\´\\¶-\\¿0-9\\s]|\\$.|\\$$|_([^!-/:-@\\[-`\\{-\\¿\\s]|\\$.))(_?[^!-/:-@\\[-`\\{\\´\\¶-\\¿\\s]|_?\\$.|_?\\$$)*\\^*)|(?<SKZ>(\\#?\"([^\"])*(\"|$|\\n)|_\\.\"([^\"])*(\"|$|\\n))))$";
			roptions = (RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
			// Minus 10000 ticks equals Regex.InfiniteMatchTimeout, so matching has no time limit
			// unless the other constructor replaces it.
			internalMatchTimeout = TimeSpan.FromTicks(-10000L);
			factory = new PathStringFactory10();
			// Named groups take numbers 19 to 25, after the numbered groups 0 to 18.
			capnames = new System.Collections.Hashtable { 
				{
					"13",
					13
				},
				{
					"14",
					14
				},
				{
					"SKZ",
					22
				},
				{ "8", 8 },
				{ "9", 9 },
				{
					"15",
					15
				},
				{ "11", 11 },
				{ "2", 2 },
				{ "3", 3 },
				{ "0", 0 },
				{ "1", 1 },
				{
					"BackslashStart",
					19
				},
				{ "7", 7 },
				{ "4", 4 },
				{ "5", 5 },
				{ "6", 6 },
				{
					"DotDot",
					24
				},
				{
					"Backslash",
					25
				},
				{
					"12",
					12
				},
				{
					"17",
					17
				},
				{
					"16",
					16
				},
				{
					"Dot",
					23
				},
				{
					"Ident",
					21
				},
				{
					"18",
					18
				},
				{ "10", 10 },
				{
					"InternalFolder",
					20
				}
			};
			capslist = new string[26]
			{
				"0",
				"1",
				"2",
				"3",
				"4",
				"5",
				"6",
				"7",
				"8",
				"9",
				"10",
				"11",
				"12",
				"13",
				"14",
				"15",
				"16",
				"17",
				"18",
				"BackslashStart",
				"InternalFolder",
				"Ident",
				"SKZ",
				"Dot",
				"DotDot",
				"Backslash"
			};
			// This must equal the 26 entries in capslist so every group has a slot.
			capsize = 26;
			InitializeReferences();
		}

		public PathString(TimeSpan matchTimeout)
			: this()
		{
			// This throws on an invalid timeout before the infinite default is overwritten.
			ValidateMatchTimeout(matchTimeout);
			internalMatchTimeout = matchTimeout;
		}
	}
}
