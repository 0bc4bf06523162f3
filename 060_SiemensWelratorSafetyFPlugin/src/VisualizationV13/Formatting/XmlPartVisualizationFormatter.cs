/*
 * Writes visualization output as XML through the XmlWriter passed in, which the class stores but
 * never flushes or closes. Each Begin call opens an element and Finish closes the innermost open
 * one, so callers must pair them. AddDisplayValue writes a self-contained Part element between
 * such a pair.
 */
using System;
using System.Xml;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.FPlugin.VisualizationV13.Formatting
{
    /// <summary>
    /// Visualization formatter writing parts as XML.
    /// </summary>
    internal class XmlPartVisualizationFormatter : IVisualizationFormatter
    {
        private readonly XmlWriter m_XmlWriter;

        public XmlPartVisualizationFormatter(XmlWriter xmlWriter)
        {
            m_XmlWriter = xmlWriter;
        }

        public void AddDisplayValue(string description, string value)
        {
            m_XmlWriter.WriteStartElement("Part");
            // The description becomes the attribute name and the value its text, so description
            // "Offset" with value "4" produces <Part Offset="4" />.
            m_XmlWriter.WriteAttributeString(description, value);
            m_XmlWriter.WriteEndElement();
        }

        public void Begin(IMemberDescriptionInfo memberDescriptionInfo)
        {
            m_XmlWriter.WriteStartElement("SubParts");
            // Attributes must follow the start element directly, before any child content is
            // written, or the writer rejects them.
            WriteAttributes(memberDescriptionInfo);
        }

        void WriteAttributes(IMemberDescriptionInfo memberDescriptionInfo)
        {
            m_XmlWriter.WriteAttributeString("EntityName", memberDescriptionInfo.InfoData);
            m_XmlWriter.WriteAttributeString("Type", memberDescriptionInfo.InterfaceMemberValueType.ToString());
        }

        public void Begin(string parentName)
        {
            m_XmlWriter.WriteStartElement(parentName);
        }

        public void Finish()
        {
            m_XmlWriter.WriteEndElement();
        }
    }
}
