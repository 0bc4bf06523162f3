using System;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable
{
	/// <summary>
	/// Reads values out of a text by a format, the reverse of string.Format: text outside braces must stand in the input
	/// as it is; "{Hex}" reads a hexadecimal number (as int), "{Int}" a decimal one, "{String}" the rest up to the next
	/// literal text; "{n}" reads into targets[n] by the type that element holds (an int when it holds none). A text that
	/// does not fit the format throws <see cref="ScanException"/>.
	/// </summary>
	public class Scanner
	{
		/// <summary>
		/// The values the named placeholders of the format read, in order.
		/// </summary>
		public object[] Scan(string input, string format)
		{
			var values = new List<object>();
			Scan(input, format, (placeholder, text) =>
			{
				values.Add(Convert(text, placeholder));
			});
			return values.ToArray();
		}

		/// <summary>
		/// Writes the values the numbered placeholders of the format read into the targets.
		/// </summary>
		public void Scan(string input, string format, object[] targets)
		{
			if (targets == null)
			{
				throw new ArgumentNullException(nameof(targets));
			}
			Scan(input, format, (placeholder, text) =>
			{
				if (!int.TryParse(placeholder, NumberStyles.None, CultureInfo.InvariantCulture, out int index) || index >= targets.Length)
				{
					throw new ScanException("The format names no target " + placeholder + ".", null);
				}
				Type type = targets[index]?.GetType() ?? typeof(int);
				targets[index] = Convert(text, type == typeof(string) ? "String" : type == typeof(int) ? "Int" : type.Name);
			});
		}

		private static void Scan(string input, string format, Action<string, string> onValue)
		{
			if (input == null || format == null)
			{
				throw new ScanException("Nothing to scan.", null);
			}
			int inPos = 0;
			int fmtPos = 0;
			while (fmtPos < format.Length)
			{
				int open = format.IndexOf('{', fmtPos);
				string literal = open < 0 ? format.Substring(fmtPos) : format.Substring(fmtPos, open - fmtPos);
				if (string.CompareOrdinal(input, inPos, literal, 0, literal.Length) != 0 || inPos + literal.Length > input.Length)
				{
					throw new ScanException("'" + input + "' does not match '" + format + "'.", null);
				}
				inPos += literal.Length;
				if (open < 0)
				{
					break;
				}
				int close = format.IndexOf('}', open);
				if (close < 0)
				{
					throw new ScanException("The format '" + format + "' has an open brace.", null);
				}
				string placeholder = format.Substring(open + 1, close - open - 1);
				fmtPos = close + 1;
				// The value runs to the next literal text of the format, or to the end of the input.
				int nextOpen = format.IndexOf('{', fmtPos);
				string nextLiteral = nextOpen < 0 ? format.Substring(fmtPos) : format.Substring(fmtPos, nextOpen - fmtPos);
				int end = nextLiteral.Length == 0 ? input.Length : input.IndexOf(nextLiteral, inPos, StringComparison.Ordinal);
				if (end < 0)
				{
					throw new ScanException("'" + input + "' does not match '" + format + "'.", null);
				}
				onValue(placeholder, input.Substring(inPos, end - inPos));
				inPos = end;
			}
			if (inPos != input.Length)
			{
				throw new ScanException("'" + input + "' has more text than '" + format + "'.", null);
			}
		}

		private static object Convert(string text, string kind)
		{
			try
			{
				switch (kind)
				{
					case "Hex":
						return int.Parse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
					case "Int":
						return int.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
					case "String":
						return text;
					default:
						throw new ScanException("The format names no kind " + kind + ".", null);
				}
			}
			catch (FormatException e)
			{
				throw new ScanException("'" + text + "' is no " + kind + " value.", e);
			}
			catch (OverflowException e)
			{
				throw new ScanException("'" + text + "' is out of range for " + kind + ".", e);
			}
		}
	}
}
