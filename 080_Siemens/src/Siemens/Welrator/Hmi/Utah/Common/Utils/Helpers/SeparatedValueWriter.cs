using System;
using System.IO;
using System.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>A character written with the quote character before a code (e.g. tab as "\t").</summary>
	public struct ReplacementInfo
	{
		public ReplacementInfo(char code, char character)
		{
			this.Code = code;
			this.Character = character;
		}

		/// <summary>The character written after the quote character.</summary>
		public char Code { get; }

		/// <summary>The character it stands for.</summary>
		public char Character { get; }
	}

	/// <summary>
	/// Writes values separated by a character (tab) line by line; characters of a value that have a
	/// replacement are written as the quote character and its code, and comment lines start with
	/// the comment marker.
	/// </summary>
	public class SeparatedValueWriter
	{
		private readonly TextWriter textWriter;
		private bool lineStarted;

		public SeparatedValueWriter(TextWriter textWriter)
		{
			this.textWriter = textWriter ?? throw new ArgumentNullException(nameof(textWriter));
			this.Separator = '\t';
			this.CommentLineMarker = "//";
			this.QuotedCharacterReplacements = new ReplacementInfo[0];
		}

		public char Separator { get; set; }

		/// <summary>The character that starts a replacement; none where '\0'.</summary>
		public char QuoteCharacter { get; set; }

		public ReplacementInfo[] QuotedCharacterReplacements { get; set; }

		/// <summary>What a comment line starts with; no comments where null.</summary>
		public string CommentLineMarker { get; set; }

		/// <summary>Writes the value (after a separator where it is not the first of the line).</summary>
		public void WriteValue(string value)
		{
			if (this.lineStarted)
			{
				this.textWriter.Write(this.Separator);
			}
			this.textWriter.Write(this.Escape(value ?? string.Empty));
			this.lineStarted = true;
		}

		/// <summary>Writes the value as it is, without replacements.</summary>
		public void WriteRawValue(string value)
		{
			if (this.lineStarted)
			{
				this.textWriter.Write(this.Separator);
			}
			this.textWriter.Write(value ?? string.Empty);
			this.lineStarted = true;
		}

		public void WriteEndOfLine()
		{
			this.textWriter.WriteLine();
			this.lineStarted = false;
		}

		public void WriteCommentLine(string comment)
		{
			if (this.CommentLineMarker == null)
			{
				return;
			}
			if (this.lineStarted)
			{
				this.WriteEndOfLine();
			}
			this.textWriter.WriteLine(this.CommentLineMarker + comment);
		}

		public void WriteEmptyLine()
		{
			if (this.lineStarted)
			{
				this.WriteEndOfLine();
			}
			this.textWriter.WriteLine();
		}

		private string Escape(string value)
		{
			if (this.QuoteCharacter == '\0' || this.QuotedCharacterReplacements.Length == 0)
			{
				return value;
			}
			StringBuilder text = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				int replacement = Array.FindIndex(this.QuotedCharacterReplacements, r => r.Character == c);
				if (replacement >= 0)
				{
					text.Append(this.QuoteCharacter).Append(this.QuotedCharacterReplacements[replacement].Code);
				}
				else
				{
					text.Append(c);
				}
			}
			return text.ToString();
		}
	}
}
