/*
 * One anchored, case-insensitive pattern matches an optional '%', an area of I, Q, M, L, PI, PQ,
 * DI or DB, and then D. It is followed by an underscore-separated number with an optional ":P", so
 * "%PID 4:P" matches.
 */
using System;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
	public class InternationalRangeDWord_Byte : Regex
	{
		private const string PatternText = "^(?<InternationalRangeDWord>%?([IQML]|PI|PQ|DI|DB)D)\\s*(?<Byte>(\\d(_?\\d)*)(:P)?)$";

		private const RegexOptions PatternOptions = RegexOptions.CultureInvariant | RegexOptions.IgnoreCase;

		public InternationalRangeDWord_Byte()
			: base(PatternText, PatternOptions, Regex.InfiniteMatchTimeout)
		{
		}

		public InternationalRangeDWord_Byte(TimeSpan matchTimeout)
			: base(PatternText, PatternOptions, matchTimeout)
		{
		}
	}
}
