// Stand-in for the host framework: a link in a formatted text (the address it opens and the text it shows).
using System;
using System.Xml.Linq;

namespace Siemens.Automation.Basics.FormattedText.Model
{
    public class AnchorElement
    {
        public AnchorElement(Uri uri, string text)
        {
            Uri = uri;
            Text = text ?? string.Empty;
        }

        public Uri Uri { get; }

        public string Text { get; }

        internal XElement ToXml()
        {
            return new XElement("a", new XAttribute("href", Uri?.ToString() ?? string.Empty), Text);
        }
    }
}
