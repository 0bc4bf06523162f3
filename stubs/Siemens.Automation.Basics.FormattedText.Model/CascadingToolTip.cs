// Stand-in for the host framework: a formatted tooltip (its XML), whose parts open one after another.
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Siemens.Automation.Basics.FormattedText.Model
{
    public class CascadingToolTip : IXmlSerializable
    {
        /// <summary>The tooltip's XML.</summary>
        public string Xml { get; set; }

        /// <summary>The tooltip's text without its formatting.</summary>
        public string ClearText => string.IsNullOrEmpty(Xml) ? string.Empty : XElement.Parse(Xml).Value;

        /// <summary>Adds the formatted text as the tooltip's next paragraph.</summary>
        public void Add(FormattedString formattedString)
        {
            var root = string.IsNullOrEmpty(Xml) ? new XElement("CascadingToolTip") : XElement.Parse(Xml);
            root.Add(formattedString.ToXml());
            Xml = root.ToString(SaveOptions.DisableFormatting);
        }

        public XmlSchema GetSchema() => null;

        public void ReadXml(XmlReader reader)
        {
            Xml = reader.ReadOuterXml();
        }

        public void WriteXml(XmlWriter writer)
        {
            if (!string.IsNullOrEmpty(Xml))
                XElement.Parse(Xml).WriteTo(writer);
        }
    }
}
