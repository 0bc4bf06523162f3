// Stands in for the DevExpress control library (no registry serves it): the layout serializer that writes
// XML.
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;
using DevExpress.Utils.Serializing.Helpers;
namespace DevExpress.Utils.Serializing
{
    public class XmlXtraSerializer : XtraSerializer
    {
        public XmlXtraSerializer()
        {
        }

        protected override void SerializeCore(object path, string appName, IXtraPropertyCollection props)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            Stream stream = path as Stream;
            using (XmlWriter writer = stream != null ? XmlWriter.Create(stream, settings) : XmlWriter.Create(path.ToString(), settings))
            {
                // In this stub the root element gets only the application attribute, while
                // DevExpress layout files also carry a version attribute on it.
                writer.WriteStartElement("XtraSerializer");
                writer.WriteAttributeString("application", appName ?? "");
                SerializeLevelCore(writer, props);
                writer.WriteEndElement();
            }
        }

        protected override IXtraPropertyCollection DeserializeCore(object path, string appName)
        {
            XmlDocument document = new XmlDocument();
            Stream stream = path as Stream;
            if (stream != null)
            {
                document.Load(stream);
            }
            else if (File.Exists(path.ToString()))
            {
                document.Load(path.ToString());
            }
            else
            {
                return null;
            }
            return document.DocumentElement == null ? null : ReadLevel(document.DocumentElement);
        }

        // Reads the property elements of one level, with the items nested in them.
        private static XtraPropertyCollection ReadLevel(XmlElement parent)
        {
            XtraPropertyCollection result = new XtraPropertyCollection();
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null || element.Name != "property")
                {
                    continue;
                }
                bool isKey = element.GetAttribute("iskey") == "true";
                XtraPropertyInfo info = new XtraPropertyInfo(element.GetAttribute("name"), typeof(string), isKey ? null : element.InnerText);
                if (isKey)
                {
                    foreach (XtraPropertyInfo child in ReadLevel(element))
                    {
                        info.ChildProperties.Add(child);
                    }
                }
                result.Add(info);
            }
            return result;
        }

        // Writes one level: a property element per property, its items nested inside.
        protected virtual void SerializeLevelCore(XmlWriter tw, IXtraPropertyCollection props)
        {
            foreach (XtraPropertyInfo info in props)
            {
                tw.WriteStartElement("property");
                tw.WriteAttributeString("name", info.Name);
                if (info.HasChildren)
                {
                    tw.WriteAttributeString("iskey", "true");
                    tw.WriteAttributeString("value", info.ChildProperties.Count.ToString(CultureInfo.InvariantCulture));
                    SerializeLevelCore(tw, info.ChildProperties);
                }
                else if (info.Value != null)
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(info.Value.GetType());
                    tw.WriteString(converter.ConvertToInvariantString(info.Value));
                }
                tw.WriteEndElement();
            }
        }
    }
}
