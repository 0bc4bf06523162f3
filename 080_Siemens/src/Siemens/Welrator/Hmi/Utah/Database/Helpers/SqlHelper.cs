namespace Siemens.Welrator.Hmi.Utah.Database.Helpers
{
	/// <summary>
	/// Quoting of texts for the filter conditions of the object queries.
	/// </summary>
	public static class SqlHelper
	{
		/// <summary>How a text is made safe inside a LIKE pattern.</summary>
		public enum SqlStringQuoteOptions
		{
			None = 0,
			/// <summary>An underscore of the text stands for itself: it is doubled.</summary>
			DoubleUnderscoreAsEscaped = 1
		}

		/// <summary>The text made safe inside a LIKE pattern (not yet a string literal).</summary>
		public static string QuoteSqlString(string text, SqlStringQuoteOptions options)
		{
			string quoted = text ?? string.Empty;
			if (options == SqlStringQuoteOptions.DoubleUnderscoreAsEscaped)
			{
				quoted = quoted.Replace("_", "__");
			}
			return quoted;
		}

		/// <summary>The text as a string literal (quotes doubled); with unicode, marked as a national string.</summary>
		public static string QuoteSqlString(string text, bool unicode)
		{
			return (unicode ? "N'" : "'") + (text ?? string.Empty).Replace("'", "''") + "'";
		}
	}
}
