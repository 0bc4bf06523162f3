using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A piece of a formatted text: plain text with its formats (bold, italic, ...) and the tags that
	/// carry them. Fields of a text (tag values, lists, ...) derive from it.
	/// </summary>
	public class TextFragment : ICloneable
	{
		private Formats format;
		private string formatTags;
		private string text;

		public TextFragment(Formats format, string formatTags, string text)
		{
			this.format = format;
			this.formatTags = formatTags ?? string.Empty;
			this.text = text ?? string.Empty;
		}

		public Formats Format
		{
			get { return this.format; }
			set { this.format = value; }
		}

		/// <summary>The format tags of the fragment as they stand in the text's markup.</summary>
		public string FormatTags
		{
			get { return this.formatTags; }
			set { this.formatTags = value ?? string.Empty; }
		}

		/// <summary>The fragment's plain text; an editor of the text writes it back here.</summary>
		public string Text
		{
			get { return this.text; }
			set { this.text = value ?? string.Empty; }
		}

		/// <summary>The number of characters the fragment takes in the device (the text's length).</summary>
		public virtual int CalcLength
		{
			get { return this.text.Length; }
		}

		/// <summary>The text the fragment shows in the editor (its plain text).</summary>
		public virtual string GetDisplayText(IContext context)
		{
			return this.text;
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>Equal when of the same kind, with the same formats, tags and text.</summary>
		public override bool Equals(object obj)
		{
			TextFragment other = obj as TextFragment;
			return other != null && other.GetType() == GetType() && other.format == this.format
				&& other.formatTags == this.formatTags && other.text == this.text;
		}

		public override int GetHashCode()
		{
			return this.text.GetHashCode() ^ (int)this.format;
		}
	}
}
