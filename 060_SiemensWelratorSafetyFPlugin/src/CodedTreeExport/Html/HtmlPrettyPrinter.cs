/*
 * Prints an element tree to a TextWriter as indented markup by visiting each node. Write starts
 * the walk with a fresh HtmlPrinterData. Each tag writes its opening tag with escaped, quoted
 * attributes, visits its children one indentation level deeper, and writes its closing tag. Text
 * nodes are escaped character by character. Newlines follow only tags whose MayFollowWithBlank is
 * true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal class HtmlPrettyPrinter : IHtmlVisitor<HtmlPrinterData, bool>
    {
        /// <summary>
        /// Set while printing the children of a tag whose children are all text, so no newline
        /// separates the opening tag from that text.
        /// </summary>
        private bool m_AvoidNewLineAfterTag;

        /// <summary>
        /// Escapes for values inside double quotes; carriage returns are dropped and line feeds
        /// become character references, so a value stays on one line.
        /// </summary>
        private readonly static IDictionary<char, string> s_AttributeReplacementTable = new Dictionary<char, string>()
        {
           { '&', "&amp;" },
           { '\"', "&quot;" },
           { '\n', "&#10;" },
           { '\r', "" }
        };

        public void Write(TextWriter writer, IHtmlElement element)
        {
            element.Visit(this, new HtmlPrinterData() { Writer = writer });
        }

        bool IHtmlVisitor<HtmlPrinterData, bool>.Accept(HtmlPrinterData data, IHtmlTag tag)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            if (tag == null)
                throw new ArgumentNullException("tag");

            data.Write("<");
            data.Write(tag.TagType);

            WriteAttributes(data, tag);

            data.Write(">");

            // An empty tag prints its opening tag directly followed by its closing tag, with no
            // line break between them.
            if (tag.Count >= 1)
            {
                bool backup = m_AvoidNewLineAfterTag;

                // For example, a title inside head holding the text A&B prints as
                // <title>A&amp;B</title> and then one newline. The flag suppresses the newline
                // after the opening tag and is restored before the closing tag.
                if (tag.All(x => x is IHtmlText))
                {
                    m_AvoidNewLineAfterTag = true;
                }

                if (!m_AvoidNewLineAfterTag)
                    WriteNewlineIfAllowed(data, tag);

                WriteChildren(data, tag);

                m_AvoidNewLineAfterTag = backup;
            }

            data.Write("</");
            data.Write(tag.TagType);
            data.Write(">");

            if (!m_AvoidNewLineAfterTag)
                WriteNewlineIfAllowed(data, tag);
            return true;
        }

        private void WriteNewlineIfAllowed(HtmlPrinterData data, IHtmlTag tag)
        {
            if (tag.MayFollowWithBlank)
                data.WriteLine();
        }

        private void WriteAttributes(HtmlPrinterData data, IHtmlTag tag)
        {
            if (tag.Attributes.Any())
            {
                foreach (var attribute in tag.Attributes)
                {
                    data.Write(" ");
                    data.Write(attribute.Key);
                    data.Write("=");
                    data.Write(ConvertAttributeValue(attribute.Value));
                }
            }
        }

        private void WriteChildren(HtmlPrinterData data, IHtmlTag tag)
        {
            // The finally block restores the level even when a child throws; each level later
            // becomes four spaces at the start of a line.
            data.Indentation += 1;

            try
            {
                foreach (IHtmlElement element in tag)
                {
                    element.Visit(this, data);
                }
            }
            finally
            {
                data.Indentation -= 1;
            }
        }

        /// <summary>
        /// Escapes for text content; line feeds are absent here because the text visitor turns them
        /// into real line breaks.
        /// </summary>
        private readonly static IDictionary<char, string> s_TextReplacementTable = new Dictionary<char, string>()
        {
            { '&', "&amp;" },
            { '\"', "&quot;" },
            { '<', "&lt;" },
            { '>', "&gt;" },
            { 'ä', "&auml;" },
            { 'ö', "&ouml;" },
            { 'ü', "&uuml;" },
            { 'Ä', "&Auml;" },
            { 'Ö', "&Ouml;" },
            { 'Ü', "&Uuml;" },
            { '\r', "" }
        };

        /// <summary>
        /// The value is wrapped in double quotes, so a quote inside it has to be escaped; the
        /// builder is sized for the value plus both quotes.
        /// </summary>
        private string ConvertAttributeValue(string value)
        {
            StringBuilder sb = new StringBuilder(value.Length + 2);
            sb.Append('\"');
            foreach (char character in value)
            {
                string replace;
                if (s_AttributeReplacementTable.TryGetValue(character, out replace))
                    sb.Append(replace);
                else
                    sb.Append(character);
            }
            sb.Append('\"');
            return sb.ToString();
        }

        bool IHtmlVisitor<HtmlPrinterData, bool>.Accept(HtmlPrinterData data, IHtmlText text)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            if (text == null)
                throw new ArgumentNullException("text");

            // A null Text prints as the word null instead of throwing.
            if (text.Text == null)
            {
                data.Write("null");
            }
            else
            {
                foreach (char character in text.Text)
                {
                    string value;
                    if (s_TextReplacementTable.TryGetValue(character, out value))
                    {
                        data.Write(value);
                    }
                    else if (character == '\n')
                    {
                        data.WriteLine();
                    }
                    else
                    {
                        data.Write(character);
                    }
                }
            }
            return true;
        }
    }
}
