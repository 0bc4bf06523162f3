/*
 * Collects text entries keyed by id and writes them as an ExternalTextList element holding one
 * PrimaryLanguage element, with one Text element per entry carrying TextId and Value attributes.
 */
using System.Xml;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    internal class GsdTextList
    {
        IDictionary<string, string> primaryLanguage;

        public GsdTextList()
        {
            primaryLanguage = new Dictionary<string,string>();
        }

        public void CreateXml(XmlWriter writer)
        {
            writer.WriteStartElement("ExternalTextList");

            writer.WriteStartElement("PrimaryLanguage");

            foreach(string id in primaryLanguage.Keys)
            {
                writer.WriteStartElement("Text");
                writer.WriteAttributeString("TextId", id);
                writer.WriteAttributeString("Value", primaryLanguage[id]);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        public void AddText(string id, string value)
        {
            // Only the first value stored for an id is kept; a later AddText with the same id is
            // ignored, so each TextId appears once in the written XML.
            if (!primaryLanguage.ContainsKey(id))
            {
                primaryLanguage.Add(id, value);
            }
        }
    }
}
