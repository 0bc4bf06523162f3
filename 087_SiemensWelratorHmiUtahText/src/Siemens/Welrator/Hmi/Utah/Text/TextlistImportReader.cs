using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Reads a text list file (as TextlistExportWriter writes it): the header comment gives the
	/// columns (Name, ListRange, Comment, Value, Entry[language] ..., FieldPseudoProperty[nn] ...); a
	/// row without a value is a text list, one with a value is an entry of the text list named. Values
	/// are unescaped (backslash, t, n); field references "\{nn}" stay in the entry texts.
	/// </summary>
	public class TextlistImportReader : ImportReader
	{
		private static readonly string[] DefaultColumns = { "Name", "ListRange", "Comment", "Value" };
		private string[] columns = DefaultColumns;

		public TextlistImportReader(TextReader textReader, ILogging logger)
			: base(textReader, logger)
		{
		}

		/// <summary>Whether the row read last is a text list (and not one of its entries).</summary>
		public bool IsTextList { get; private set; }

		/// <summary>Whether the value is a range of values ("from - to").</summary>
		public static bool IsRangeValue(string value)
		{
			return value != null && value.IndexOf(" - ", StringComparison.Ordinal) > 0;
		}

		protected override void ReadCommentLine(string comment)
		{
			string[] names = comment.Split('\t');
			if (names.Length > 1 && names[0].Trim() == "Name")
			{
				this.columns = names;
			}
		}

		protected override ImportResult ReadLine(int lineNumber, string line)
		{
			string[] cells = line.Split('\t');
			if (cells.Length > this.columns.Length)
			{
				// Reported here: the mapper only counts a row the reader could not read.
				this.logger?.WriteLine($"line {lineNumber}: {cells.Length} cells, {this.columns.Length} columns", LogLevel.Error);
				return new ImportResult(lineNumber, ImportErrorType.BadLine, null);
			}
			Dictionary<string, PropertyInfoValue> properties = new Dictionary<string, PropertyInfoValue>();
			for (int i = 0; i < cells.Length; i++)
			{
				string column = this.columns[i].Trim();
				string value = cells[i];
				if (column == "ListRange")
				{
					properties[column] = new PropertyInfoValue(ListRangeOf(value));
					continue;
				}
				if (column.StartsWith("Entry[", StringComparison.Ordinal))
				{
					string language = column.Substring(6, column.Length - 7);
					if (value.StartsWith(language + "=", StringComparison.Ordinal))
					{
						value = value.Substring(language.Length + 1);
					}
				}
				properties[column] = new PropertyInfoValue(column.StartsWith("FieldPseudoProperty", StringComparison.Ordinal) ? value : Unescape(value));
			}
			this.IsTextList = !properties.TryGetValue("Value", out PropertyInfoValue rangeValue) || string.IsNullOrEmpty(rangeValue.Value as string);
			return new ImportResult(lineNumber, ImportErrorType.None, properties);
		}

		private static ListRange ListRangeOf(string code)
		{
			switch ((code ?? string.Empty).Trim())
			{
				case "R":
					return ListRange.Range;
				case "BN":
					return ListRange.Bits;
				case "B":
					return ListRange.MaskedBits;
				default:
					return ListRange.NoRange;
			}
		}

		/// <summary>Backslash with backslash, t or n stands for backslash, tab or newline; other backslashes stay.</summary>
		private static string Unescape(string value)
		{
			StringBuilder text = new StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] == '\\' && i + 1 < value.Length && (value[i + 1] == '\\' || value[i + 1] == 't' || value[i + 1] == 'n'))
				{
					text.Append(value[i + 1] == 't' ? '\t' : value[i + 1] == 'n' ? '\n' : '\\');
					i++;
				}
				else
				{
					text.Append(value[i]);
				}
			}
			return text.ToString();
		}
	}
}
