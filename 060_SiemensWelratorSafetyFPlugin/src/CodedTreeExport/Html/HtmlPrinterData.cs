/*
 * Carries the writer and indentation level through a print walk. Write prefixes four spaces per
 * indentation level when the current line has not been indented yet. WriteLine ends the line and
 * clears that state, so the next Write indents again.
 */
using System.Globalization;
using System.IO;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.Html
{
    internal class HtmlPrinterData
    {
        private bool m_WroteIndent;

        public TextWriter Writer { get; set; }

        public void Write(string str)
        {
            if (!m_WroteIndent)
            {
                for (int i = 0; i < Indentation; ++i)
                {
                    Writer.Write("    ");
                    m_WroteIndent = true;
                }
            }

            Writer.Write(str);
        }

        public void Write(char ch)
        {
            Write(ch.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteLine(string str = "")
        {
            Write(str);
            Writer.WriteLine();
            m_WroteIndent = false;
        }

        /// <summary>
        /// Raised and lowered by HtmlPrettyPrinter.WriteChildren around each tag's children.
        /// </summary>
        public int Indentation { get; set; }
    }
}
