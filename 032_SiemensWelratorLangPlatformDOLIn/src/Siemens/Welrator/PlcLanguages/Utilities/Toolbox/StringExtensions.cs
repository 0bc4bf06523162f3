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

		/// <summary>Reads the value as a member of the enum (by name or number); false where it names none.</summary>
		public static bool TryParseEnum<T>(this string value, out T result) where T : struct, System.Enum
		{
			return System.Enum.TryParse(value, out result);
		}

		/// <summary>The value without the double quotes around it; null or blank values as they are.</summary>
		public static string RemoveDoubleQuotes(this string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return value;
			}
			return value.Trim('"');
		}

		/// <summary>
		/// The value without its double quotes: every one where <paramref name="all"/> is set (a quoted name and its
		/// quoted parts), else only the pair around it; null as it is.
		/// </summary>
		public static string RemoveQuotes(this string value, bool all = true)
		{
			if (value == null)
			{
				return null;
			}
			if (all)
			{
				return value.Replace("\"", string.Empty);
			}
			return value.IsDoubleQuoted() ? value.Substring(1, value.Length - 2) : value;
		}

		/// <summary>The value with <paramref name="enclosure"/> before and after it ("name" from name and a double quote).</summary>
		public static string SurroundWith(this string value, string enclosure)
		{
			return enclosure + value + enclosure;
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

		/// <summary>Whether <paramref name="value"/> holds at least one character.</summary>
		public static bool IsNotNullOrEmpty(this string value)
		{
			return !string.IsNullOrEmpty(value);
		}

		/// <summary>Whether <paramref name="value"/> reads as true: "true" in any case, or "1".</summary>
		public static bool IsTrue(this string value)
		{
			if (value == null)
			{
				return false;
			}
			string text = value.Trim();
			return text == "1" || string.Equals(text, bool.TrueString, System.StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Whether <paramref name="value"/> equals <paramref name="other"/>, ordinal.</summary>
		public static bool EqualsTo(this string value, string other)
		{
			return string.Equals(value, other, System.StringComparison.Ordinal);
		}

		/// <summary>Whether <paramref name="value"/> equals one of <paramref name="others"/>, ordinal.</summary>
		public static bool EqualsTo(this string value, params string[] others)
		{
			return others != null && System.Array.IndexOf(others, value) >= 0;
		}

		/// <summary>Whether <paramref name="value"/> stands in double quotes ("name").</summary>
		public static bool IsDoubleQuoted(this string value)
		{
			return value != null && value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"';
		}

		/// <summary>Whether <paramref name="value"/> is a GUID.</summary>
		public static bool IsGuid(this string value)
		{
			System.Guid guid;
			return System.Guid.TryParse(value, out guid);
		}

		/// <summary>The part of <paramref name="value"/> after the last <paramref name="separator"/> (all of it without one).</summary>
		public static string LastPart(this string value, char separator = '.')
		{
			if (value == null)
			{
				return null;
			}
			return value.Substring(value.LastIndexOf(separator) + 1);
		}

		/// <summary>
		/// <paramref name="value"/> without the characters XML can't hold (control characters); new lines and
		/// tabs stay where <paramref name="keepNewlineAndTabs"/> is set.
		/// </summary>
		public static string RemoveInvalidCharacters(this string value, bool keepNewlineAndTabs = false)
		{
			if (value == null)
			{
				return null;
			}
			var result = new System.Text.StringBuilder(value.Length);
			foreach (char c in value)
			{
				bool keep = keepNewlineAndTabs && (c == '\n' || c == '\r' || c == '\t');
				if (keep || (!char.IsControl(c) && c != '\uFFFE' && c != '\uFFFF'))
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}

		/// <summary>The format with the arguments put in, as <see cref="string.Format(string, object[])"/> does it.</summary>
		public static string FormatWith(this string format, params object[] args)
		{
			if (format == null)
			{
				throw new System.ArgumentNullException(nameof(format));
			}
			return string.Format(format, args);
		}
	}
}
