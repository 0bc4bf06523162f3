using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12
{
    /// <summary>
    /// Specialized from ViewinfoDataV12 because we have to write it`s own datastructure which behave a little bit different
    /// </summary>
    /// <remarks>The only difference is to write the attribute Start</remarks>
    internal class ViewInfoWriterV12 : ViewInfoDataV12
    {
        #region Methods
        /// <summary>
        /// Function to write the Xml-Node with the given stream other informations are stored in container m_Viewinfo
        /// </summary>
        /// <param name="xmlWriter">The Xml writer for write the xml structur.</param>
        /// <returns>True if succeeded otherwise false</returns>
        public bool WriteXmlNode(System.Xml.XmlWriter xmlWriter)
        {
            bool success = true;

            if(xmlWriter == null)
            {
                throw new System.ArgumentNullException("xmlWriter");
            }

            // <ViewInfo
            xmlWriter.WriteStartElement("ViewInfo");

            // Write Start
            xmlWriter.WriteAttributeString("Start", Start.ToString().ToLowerInvariant()); // lowercase necassary

            if(XPos != 0)
            {
                xmlWriter.WriteAttributeString("XPos", XPos.ToString());
            }

            if(YPos != 0)
            {
                xmlWriter.WriteAttributeString("YPos", YPos.ToString());
            }

            // The property is named Heigth, but the XML attribute is Height.
            if(Heigth != 0)
            {
                xmlWriter.WriteAttributeString("Height", Heigth.ToString());
            }

            if(Width != 0)
            {
                xmlWriter.WriteAttributeString("Width", Width.ToString());
            }

            // />
            xmlWriter.WriteEndElement(); // </ViewInfo>

            return success;
        }
        #endregion
    }
}
