/*
 * Writes the view layout of an element as one empty ViewInfo element.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    internal class ViewInfoWriterV11 : ViewInfoDataV11
    {
        public bool WriteXmlNode(System.Xml.XmlWriter xmlWriter)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            bool success = true;

            xmlWriter.WriteStartElement("ViewInfo");

            // Start is always written, as "true" or "false" in lower case. Each of the four sizes
            // and positions is written only when it is not zero, so XPos=0 leaves out the XPos
            // attribute.
            xmlWriter.WriteAttributeString("Start", Start.ToString().ToLowerInvariant());
            if (XPos != 0)
            {
                xmlWriter.WriteAttributeString("XPos", this.XPos.ToString());
            }
            if (YPos != 0)
            {
                xmlWriter.WriteAttributeString("YPos", this.YPos.ToString());
            }
            if (Heigth != 0)
            {
                // The Heigth property is written under the attribute name Height.
                xmlWriter.WriteAttributeString("Height", this.Heigth.ToString());
            }
            if (Width != 0)
            {
                xmlWriter.WriteAttributeString("Width", this.Width.ToString());
            }
            xmlWriter.WriteEndElement();

            return success;
        }
    }
}
