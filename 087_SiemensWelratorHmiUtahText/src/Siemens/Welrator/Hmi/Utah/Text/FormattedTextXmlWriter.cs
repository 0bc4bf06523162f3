using System.Collections;
using System.IO;
using System.Xml;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Writes the fragments of a formatted text as its XML: a "text" element with the plain text, a
	/// "f" element (format, format tags) around formatted text, and a "field" element per field.
	/// </summary>
	public partial class FormattedTextXmlWriter
	{
		private readonly IList fragments;

		public FormattedTextXmlWriter(IList fragments)
		{
			this.fragments = fragments ?? new ArrayList();
		}

		public string WriteFormattedTextXml()
		{
			using (StringWriter text = new StringWriter())
			{
				using (XmlTextWriter writer = new XmlTextWriter(text))
				{
					writer.WriteStartElement("text");
					foreach (TextFragment fragment in this.fragments)
					{
						if (fragment is FieldTextFragment field)
						{
							field.XmlWrite(writer, false);
						}
						else if (fragment.Format != Formats.None || fragment.FormatTags.Length != 0)
						{
							writer.WriteStartElement("f");
							writer.WriteAttributeString("format", XmlConvert.ToString((int)fragment.Format));
							writer.WriteAttributeString("formattags", fragment.FormatTags);
							writer.WriteString(fragment.Text);
							writer.WriteEndElement();
						}
						else
						{
							writer.WriteString(fragment.Text);
						}
					}
					writer.WriteEndElement();
				}
				return text.ToString();
			}
		}
	}
}
