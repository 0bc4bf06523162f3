namespace Siemens.Welrator.PlcLanguages.GlobalSearch
{
	/// <summary>
	/// The names of the arguments a navigation to a search hit carries (the command's arguments), and the names of
	/// the fields of a block a hit can stand in.
	/// </summary>
	public static class GlobalSearchNavigationArgumentConstants
	{
		/// <summary>The name of the field the hit stands in.</summary>
		public const string MatchedFieldName = "MatchedFieldName";

		/// <summary>The index of the hit's value in a field of several values.</summary>
		public const string ArrayIndexOfMultiValueField = "ArrayIndexOfMultiValueField";

		/// <summary>Where the hit starts in the field's text.</summary>
		public const string StringSelectionStart = "StringSelectionStart";

		/// <summary>How long the hit is in the field's text.</summary>
		public const string StringSelectionLength = "StringSelectionLength";

		public const string MatchedFieldName_BlockComment = "BlockComment";

		public const string MatchedFieldName_BlockTitle = "BlockTitle";
	}
}
