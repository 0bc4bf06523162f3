/*
 * Checks typed number text in two passes. A character scan first reports the first character the
 * number format cannot use. After that, double.TryParse with the same styles and format judges how
 * those characters are arranged.
 */
using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Checks numbers typed in against the number styles and number format they are read with.</summary>
	public static class Validator
	{
		public static NumberFormatError ValidateNumber(string text, NumberStyles numberStyles, NumberFormatInfo numberFormat)
		{
			if (string.IsNullOrEmpty(text))
			{
				return NumberFormatError.Empty;
			}
			bool exponentAllowed = (numberStyles & NumberStyles.AllowExponent) != 0;
			for (int i = 0; i < text.Length; i++)
			{
				char each = text[i];
				if (char.IsDigit(each))
				{
					continue;
				}
				if (each == 'e' || each == 'E')
				{
					// An exponent mark needs AllowExponent, a character before it and a digit
					// after an optional sign: "1e+5" passes, while "e5" and "1e" fail.
					if (!exponentAllowed || i == 0 || !HasDigitAfter(text, i + 1, numberFormat))
					{
						return NumberFormatError.InvalidCharacterForE;
					}
					continue;
				}
				string character = each.ToString();
				if (character == numberFormat.PositiveSign || character == numberFormat.NegativeSign
					|| numberFormat.NumberDecimalSeparator.Contains(character) || numberFormat.NumberGroupSeparator.Contains(character)
					|| char.IsWhiteSpace(each))
				{
					continue;
				}
				return NumberFormatError.InvalidCharacterN;
			}
			double value;
			// Text such as "1--2" passes the scan, because each character on its own is allowed,
			// but it fails here as InvalidFormat.
			return double.TryParse(text, numberStyles, numberFormat, out value) ? NumberFormatError.Valid : NumberFormatError.InvalidFormat;
		}

		/// <summary>Whether digits follow the exponent mark (after an optional sign).</summary>
		private static bool HasDigitAfter(string text, int start, NumberFormatInfo numberFormat)
		{
			// At most one sign is skipped, so "1e+-5" finds no digit and fails.
			if (start < text.Length && (text[start].ToString() == numberFormat.PositiveSign || text[start].ToString() == numberFormat.NegativeSign))
			{
				start++;
			}
			return start < text.Length && char.IsDigit(text[start]);
		}
	}
}
