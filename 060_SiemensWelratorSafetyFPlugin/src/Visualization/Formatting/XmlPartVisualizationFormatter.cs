using Siemens.Welrator.Safety.Interface;
using System.Xml;

namespace Siemens.Welrator.Safety.FPlugin.Visualization.Formatting
{
    /// <summary>
    /// Writes visualization output into an XmlWriter owned by the caller; it never flushes or
    /// closes the writer.
    /// </summary>
    internal class XmlPartVisualizationFormatter : IVisualizationFormatter
    {
        private readonly XmlWriter m_XmlWriter;

        #region Methods

        public XmlPartVisualizationFormatter(XmlWriter xmlWriter)
        {
            m_XmlWriter = xmlWriter;
        }

        /// <summary>
        /// Adds a value visualized with a description to the visualized output.
        /// </summary>
        /// <param name="description">The description of the part.</param>
        /// <param name="value">The value to visualize.</param>
        public void AddDisplayValue(string description, string value)
        {
            m_XmlWriter.WriteStartElement("Part");
            // The description becomes the attribute name, so it must be a valid XML name or the
            // writer throws.
            m_XmlWriter.WriteAttributeString(description, value);
            m_XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Start a Visualization Line with a description of the visualized value.
        /// </summary>
        public void Begin(IMemberDescriptionInfo memberDescriptionInfo)
        {
            // Each Begin opens an element that stays open until a matching Finish; unbalanced
            // calls leave the XML malformed.
            m_XmlWriter.WriteStartElement("SubParts");
            WriteAttributes(memberDescriptionInfo);
        }

        private void WriteAttributes(IMemberDescriptionInfo memberDescriptionInfo)
        {
            m_XmlWriter.WriteAttributeString("EntityName", memberDescriptionInfo.InfoData);
            // The value type is written via ToString, so the attribute holds the enum member name.
            m_XmlWriter.WriteAttributeString("Type", memberDescriptionInfo.InterfaceMemberValueType.ToString());
        }

        public void Begin(string parentName)
        {
            m_XmlWriter.WriteStartElement(parentName);
        }

        /// <summary>
        /// Finish the Visualization Line with a description of the visualized value.
        /// </summary>
        public void Finish()
        {
            m_XmlWriter.WriteEndElement();
        }

        
        #endregion
    }
}
