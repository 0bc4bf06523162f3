/*
 * Turns the XML of a formatted text back into a list of fragments. The XML has a root element
 * whose children are plain text, "f" elements holding formatted text, and "field" elements.
 * ReadFormattedTextXml walks the direct content of the root. It hands each field element to
 * ReadField, which builds a tag field or a text list field from the field's attributes and child
 * elements. The raw string is kept as well, so callers such as GetPlainText can return it
 * unchanged when parsing fails.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Reads the fragments of a formatted text from its XML (as FormattedTextXmlWriter writes it):
	/// plain text, formatted text ("f") and fields ("field", by their "type": tag or text list).
	/// </summary>
	public partial class FormattedTextXmlReader : IDisposable
	{
		private readonly XmlTextReader reader;
		private readonly string formattedText;

		public FormattedTextXmlReader(string formattedText)
		{
			this.formattedText = formattedText;
			// A null text is read as an empty string. WhitespaceHandling.All keeps whitespace-only
			// text as nodes, so spaces between elements survive as fragments.
			this.reader = new XmlTextReader(new StringReader(formattedText ?? string.Empty)) { WhitespaceHandling = WhitespaceHandling.All };
		}

		/// <summary>The fragments of the text; throws an XmlException where the text is no formatted text.</summary>
		public IList ReadFormattedTextXml()
		{
			ArrayList fragments = new ArrayList();
			// Moves to the root element; an empty root such as "<text />" gives an empty list.
			this.reader.MoveToContent();
			if (this.reader.IsEmptyElement)
			{
				return fragments;
			}
			// Only nodes below the root's depth are read, so the loop stops at the root's end tag.
			int depth = this.reader.Depth;
			while (this.reader.Read() && this.reader.Depth > depth)
			{
				switch (this.reader.NodeType)
				{
					case XmlNodeType.Text:
					case XmlNodeType.SignificantWhitespace:
					case XmlNodeType.Whitespace:
					case XmlNodeType.CDATA:
						fragments.Add(new TextFragment(Formats.None, string.Empty, this.reader.Value));
						break;
					case XmlNodeType.Element:
						if (this.reader.Name == "f")
						{
							// A missing format attribute counts as 0; a non-numeric one makes
							// XmlConvert throw an XmlException.
							Formats format = (Formats)XmlConvert.ToInt32(this.reader.GetAttribute("format") ?? "0");
							string tags = this.reader.GetAttribute("formattags") ?? string.Empty;
							fragments.Add(new TextFragment(format, tags, this.reader.ReadElementContentAsString()));
						}
						else if (this.reader.Name == "field")
						{
							fragments.Add(this.ReadField());
						}
						break;
				}
			}
			return fragments;
		}

		public void Close()
		{
			this.reader.Close();
		}

		public void Dispose()
		{
			this.Close();
		}

		private TextFragment ReadField()
		{
			Formats format = (Formats)XmlConvert.ToInt32(this.reader.GetAttribute("format") ?? "0");
			string tags = this.reader.GetAttribute("formattags") ?? string.Empty;
			string type = this.reader.GetAttribute("type");
			Hashtable values = new Hashtable();
			if (!this.reader.IsEmptyElement)
			{
				int depth = this.reader.Depth;
				while (this.reader.Read() && this.reader.Depth > depth)
				{
					if (this.reader.NodeType == XmlNodeType.Element)
					{
						// Child elements are keyed by name, so a later element with the same name
						// replaces an earlier one.
						values[this.reader.Name] = this.reader.ReadElementContentAsString();
					}
				}
			}
			// Only the type "textlist" gives a text list field; any other or missing type is read
			// as a tag field.
			if (type == "textlist")
			{
				return new TextlistFieldTextFragment(format, tags, string.Empty)
				{
					TextlistHandle = new HmiObjectHandle(TypeResolver.TextList, GuidOf(values["textlisthandle"])),
					TagHandle = new HmiObjectHandle(TypeResolver.Tag, GuidOf(values["taghandle"])),
					Length = IntOf(values["length"])
				};
			}
			TagFieldTextFragment tag = new TagFieldTextFragment(format, tags, string.Empty)
			{
				Handle = new HmiObjectHandle(TypeResolver.Tag, GuidOf(values["taghandle"])),
				Length = IntOf(values["length"])
			};
			// Enum.IsDefined matches names case-sensitively: "Hex" sets DisplayTypes.Hex, while
			// "hex" leaves the default.
			if (values["displaytype"] is string displayType && Enum.IsDefined(typeof(DisplayTypes), displayType))
			{
				tag.DisplayType = (DisplayTypes)Enum.Parse(typeof(DisplayTypes), displayType);
			}
			return tag;
		}

		private static Guid GuidOf(object value)
		{
			// A missing or unparsable handle becomes Guid.Empty instead of throwing.
			return Guid.TryParse(value as string, out Guid id) ? id : Guid.Empty;
		}

		private static int IntOf(object value)
		{
			return int.TryParse(value as string, out int number) ? number : 0;
		}
	}
}
