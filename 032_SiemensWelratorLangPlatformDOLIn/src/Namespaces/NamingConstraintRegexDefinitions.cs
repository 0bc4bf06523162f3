/*
 * Regex pieces for identifier names: a first-character class, a following-character class, and two
 * lookaheads that bar double underscores and a trailing underscore.
 */
namespace Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces
{
	public static class NamingConstraintRegexDefinitions
	{
		public const string InitialIdentifierChars = @"[\p{L}\p{Nl}_]";
		public const string SubsequentIdentifierChars = @"[\p{L}\p{Mn}\p{Mc}\p{Nd}\p{Pc}_]";
		public const string DoNotMatchOnTwoConsecutiveUnderscores = @"(?!.*__)";
		public const string DoNotMatchOnUnderscoreAtEnd = @"(?!.*_$)";

		/// <summary>
		/// Anchored at both ends, with the lookaheads tested first. Example: "A_b1" matches; "A__b"
		/// and "Ab_" fail a lookahead; "1A" fails the first-character class.
		/// </summary>
		public static string AllowedCharRegexString
		{
			get
			{
				return @"^" +
				DoNotMatchOnTwoConsecutiveUnderscores +
				DoNotMatchOnUnderscoreAtEnd +
				InitialIdentifierChars +
				SubsequentIdentifierChars +
				@"*$";
			}
		}
	}
}
