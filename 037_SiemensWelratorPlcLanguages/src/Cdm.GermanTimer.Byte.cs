/*
 * Two Regex subclasses each fix one anchored, case-insensitive pattern for a whole string: an
 * optional '%', the letter T, optional whitespace, then a number in the Byte group. The two
 * classes differ only in the name of the first capture group, and each constructor either leaves
 * matching untimed or uses the given timeout.
 */
using System;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.PlcLanguages
{
	public class GermanTimer_Byte : Regex
	{
		/// <summary>
		/// An underscore is allowed only between two digits, so "t1_0" and "%T 12" match, while
		/// "T1__0", "T1_" and "T_1" fail.
		/// </summary>
		private const string PatternText = "^(?<GermanTimer>%?T)\\s*(?<Byte>(\\d(_?\\d)*))$";

		private const RegexOptions PatternOptions = RegexOptions.CultureInvariant | RegexOptions.IgnoreCase;

		public GermanTimer_Byte()
			: base(PatternText, PatternOptions, Regex.InfiniteMatchTimeout)
		{
		}

		public GermanTimer_Byte(TimeSpan matchTimeout)
			: base(PatternText, PatternOptions, matchTimeout)
		{
		}
	}

	public class InternationalTimer_Byte : Regex
	{
		private const string PatternText = "^(?<InternationalTimer>%?T)\\s*(?<Byte>(\\d(_?\\d)*))$";

		private const RegexOptions PatternOptions = RegexOptions.CultureInvariant | RegexOptions.IgnoreCase;

		public InternationalTimer_Byte()
			: base(PatternText, PatternOptions, Regex.InfiniteMatchTimeout)
		{
		}

		public InternationalTimer_Byte(TimeSpan matchTimeout)
			: base(PatternText, PatternOptions, matchTimeout)
		{
		}
	}
}
