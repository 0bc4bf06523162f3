// Stand-in for the host framework: reads an object of the formatted-text model from its XML.
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Siemens.Automation.Basics.FormattedText.Model
{
    public static class XmlSerializableExtensions
    {
        /// <summary>A new object read from the XML (its root element).</summary>
        public static T CreateFromXml<T>(this string xml) where T : IXmlSerializable, new()
        {
            var result = new T();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml ?? string.Empty)))
            {
                reader.MoveToContent();
                result.ReadXml(reader);
            }
            return result;
        }
    }
}
