using System.Collections;
using System.Text;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>The plain text of a formatted text: its fragments' texts, the fields as their plain text.</summary>
	public partial class FormattedTextXmlReader
	{
		/// <summary>The text without its formats; a text that is no formatted text is returned as it is.</summary>
		public string GetPlainText(IContext context)
		{
			IList fragments;
			try
			{
				fragments = this.ReadFormattedTextXml();
			}
			catch (XmlException)
			{
				return this.formattedText;
			}
			StringBuilder plainText = new StringBuilder();
			foreach (TextFragment fragment in fragments)
			{
				plainText.Append(fragment is FieldTextFragment field ? field.GetPlainText(context) : fragment.Text);
			}
			return plainText.ToString();
		}
	}

	/// <summary>A plain text as a formatted text of one unformatted fragment.</summary>
	public partial class FormattedTextXmlWriter
	{
		public static string PlainTextToFormattedText(string plainText)
		{
			return new FormattedTextXmlWriter(new ArrayList { new TextFragment(Formats.None, string.Empty, plainText ?? string.Empty) }).WriteFormattedTextXml();
		}
	}
}
