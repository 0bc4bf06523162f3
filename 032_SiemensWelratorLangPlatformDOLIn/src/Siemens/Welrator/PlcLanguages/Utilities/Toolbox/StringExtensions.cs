namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	/// <summary>
	/// String helpers of the PLC languages.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>Whether <paramref name="value"/> is null or the empty string.</summary>
		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Whether <paramref name="value"/> is null or the empty string.</summary>
		public static bool IsEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		/// <summary>Whether <paramref name="value"/> has at least one character.</summary>
		public static bool IsNotEmpty(this string value)
		{
			return !string.IsNullOrEmpty(value);
		}

		/// <summary>Whether <paramref name="value"/> has text (is neither null nor empty).</summary>
		public static bool IsNotNullOrEmpty(this string value)
		{
			return !string.IsNullOrEmpty(value);
		}

		/// <summary>Whether <paramref name="value"/> stands in double quotes (a global name).</summary>
		public static bool IsDoubleQuoted(this string value)
		{
			return value != null && value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"';
		}

		/// <summary><paramref name="value"/> without the double quotes it stands in; a value not in double quotes stays as it is.</summary>
		public static string RemoveDoubleQuotes(this string value)
		{
			return value.IsDoubleQuoted() ? value.Substring(1, value.Length - 2) : value;
		}

		/// <summary><paramref name="value"/> between two <paramref name="delimiter"/>s.</summary>
		public static string SurroundWith(this string value, string delimiter)
		{
			return delimiter + value + delimiter;
		}
	}
}
