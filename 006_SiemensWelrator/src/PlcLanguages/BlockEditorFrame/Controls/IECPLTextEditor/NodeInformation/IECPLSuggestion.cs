using Siemens.Automation.Basics.Xml;
using Siemens.Automation.CommonServices.TextEditor.PLLogic;
using System;
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.NodeInformation
{

    #region class IECPLSuggestion
    /// <summary>
    /// This class represents the Suggestion. Here all properties to identify a Suggestion are implemented.
    /// </summary>
    internal class IECPLSuggestion : PLLBookmark
    {
        /// <summary>
        /// Initializes a new instance of IECPLSuggestion with the given parameters.
        /// </summary>
        /// <param name="uId">The UId of the associated node</param>
        /// <param name="uIdOfLine">The UId of Line</param>
        public IECPLSuggestion(int uId, int uIdOfLine) : base(uId, uIdOfLine)
        {
        }

        /// <summary>
        /// Initializes a new instance of IECPLSuggestion.
        /// </summary>
        public IECPLSuggestion() : base(-1, -1)
        {
        }

        /// <summary>
        /// Reads the standard values from a XmlStringElement.
        /// </summary>
        internal void ReadElement(string xml, string elementName)
        {
            // A null or empty string leaves UId and UIdOfLine unchanged, so a parameterless
            // instance keeps -1 for both.
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }

            // SecureXmlDocument is used for loading because the string comes from the block's
            // stored data.
            SecureXmlDocument doc = new SecureXmlDocument();
            doc.LoadXml(xml);

            XmlElement element = doc.DocumentElement;
            // The root name is compared case-sensitively; any other root leaves both values
            // unchanged.
            if (element != null && element.Name.Equals(elementName))
            {
                ReadAttributes(element);
            }
        }

        /// <summary>
        /// Writes the content of the Suggestion instance as xml element with the specified name in the attribute <paramref name="elementName"></paramref> to the 
        /// defined XmlWriter.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter to which the data is written.</param>
        /// <param name="elementName">The name of the written xml element.</param>
        internal void WriteElement(XmlWriter xmlWriter, string elementName)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            xmlWriter.WriteStartElement(elementName);
            WriteAttributes(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Read and set the attributes of the XmlElement.
        /// </summary>
        /// <param name="xmlElement">The XmlElement to read the attributes from.</param>
        private void ReadAttributes(XmlElement xmlElement)
        {
            if (xmlElement == null)
            {
                throw new ArgumentNullException(nameof(xmlElement));
            }

            // These initial values are always overwritten, because ReadAttribute assigns its out
            // value on every path.
            int uid = -1;
            int uidOfLine = -1;

            // Attribute - UId.
            this.ReadAttribute(xmlElement, "UId", out uid);

            // Attribute - UIdOfLine.
            this.ReadAttribute(xmlElement, "UIdOfLine", out uidOfLine);

            // Both values are assigned only after both reads have completed.
            this.UId = uid;
            this.UIdOfLine = uidOfLine;
        }

        /// <summary>
        /// Writes this instance of <see cref="IECPLSuggestion"/> to xml.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter to which the data is written.</param>
        private void WriteAttributes(XmlWriter xmlWriter)
        {
            // UId is written before UIdOfLine; a value below zero writes no attribute at all.
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            // Attribute - UId.
            WriteAttribute(xmlWriter, "UId", this.UId);

            // Attribute - UIdOfLine.
            WriteAttribute(xmlWriter, "UIdOfLine", this.UIdOfLine);
        }

        /// <summary>
        /// Reads the attribute from the XmlElement.
        /// </summary>
        /// <param name="xmlElement">The associated XmlElement.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        private void ReadAttribute(XmlElement xmlElement, string attributeName, out int attributeValue)
        {
            if (xmlElement == null)
            {
                throw new ArgumentNullException(nameof(xmlElement));
            }

            // Read the string value.
            this.ReadAttribute(xmlElement, attributeName, out string attributeValueString);

            // Convert to integer value.
            if (string.IsNullOrEmpty(attributeValueString) ||
                !int.TryParse(attributeValueString, out attributeValue))
            {
                // A missing, empty or unparsable attribute reads as 0, not -1. For example, a
                // suggestion saved with UId -1 has no UId attribute and reads back with UId 0.
                attributeValue = 0;
            }
        }

        /// <summary>
        /// Reads the attribute from the XmlElement.
        /// </summary>
        /// <param name="xmlElement">The associated XmlElement.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        private void ReadAttribute(XmlElement xmlElement, string attributeName, out string attributeValue)
        {
            if (xmlElement == null)
            {
                throw new ArgumentNullException(nameof(xmlElement));
            }

            // A missing attribute gives null, which the int overload turns into 0.
            if (xmlElement.HasAttributes && xmlElement.HasAttribute(attributeName))
            {
                attributeValue = xmlElement.Attributes[attributeName].Value;
            }
            else
            {
                attributeValue = null;
            }
        }

        private void WriteAttribute(XmlWriter xmlWriter, string attributeName, long attributeValue)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            // Negative values are skipped, so the element is written without this attribute.
            if (attributeValue >= 0)
            {
                // The invariant culture keeps the digits free of culture-specific formatting, so
                // int.TryParse can read them back.
                WriteAttribute(xmlWriter, attributeName, attributeValue.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Writes the attribute.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter.</param>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="attributeValue">The attribute value.</param>
        private void WriteAttribute(XmlWriter xmlWriter, string attributeName, string attributeValue)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }

            // An empty value writes no attribute.
            if (!string.IsNullOrEmpty(attributeValue))
            {
                xmlWriter.WriteAttributeString(attributeName, attributeValue);
            }
        }
    }

    #endregion // class IECPLSuggestion
}
