/*
 * Describes a reference type node that the base type node writes, adding to its attributes the
 * Symmetric flag and, when one is given, an InverseName.
 */
using System.Xml;
using Siemens.Welrator.Lang.IPI.OPC._DescriptionProvider;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// An OPC UA reference type (e.g. HasSubtype); references name it by its alias.
    /// </summary>
    internal class OpcUAReferenceTypeNode : AbstractOpcUATypeNode
    {
        private readonly string m_InverseName;

        public OpcUAReferenceTypeNode(IOpcUANodeIdAttribute nodeIdAttribute, bool symmetric = false, string inverseName = "", IOpcUADescriptionProvider descriptionProvider = null, bool isStandardNode = false)
            : base(OpcConstants.OpcUANodeTypes.UAReferenceType, nodeIdAttribute, descriptionProvider, isStandardNode, false)
        {
            Symmetric = symmetric;
            m_InverseName = inverseName;
            HasAlias = true;
        }

        public bool Symmetric { get; }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            base.ExportAttributes(xmlWriter);
            // Symmetric is always written, as lowercase "true" or "false", whatever its value; the
            // inverse name only when it is not null or empty, so the default "" leaves it out.
            xmlWriter.WriteAttributeString("Symmetric", Symmetric.ToString().ToLowerInvariant());
            if (!string.IsNullOrEmpty(m_InverseName))
            {
                xmlWriter.WriteAttributeString("InverseName", m_InverseName);
            }
        }
    }
}
