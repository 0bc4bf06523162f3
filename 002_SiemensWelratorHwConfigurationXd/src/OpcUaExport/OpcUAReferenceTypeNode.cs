/*
 * Describes an OPC UA reference type node that keeps a symmetric flag and an optional inverse
 * name, and writes both after the base type-node attributes during export.
 */
using System;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Node description for the opcua's type reference.
    /// </summary>
    internal class OpcUAReferenceTypeNode : AbstractOpcUATypeNode
    {
        public bool Symmetric { get; private set; }

        private string m_InverseName = "";

        public OpcUAReferenceTypeNode(string name, string displayName, string nameSpace, uint numNodeId, string description = "", bool symmetric = false, string inverseName = "", bool isStandardNode = false) :
            base(OpcConstants.OpcUANodeTypes.UAReferenceType, name, displayName, nameSpace, numNodeId, description, isStandardNode, false)
        {
            Symmetric = symmetric;
            m_InverseName = inverseName;
            HasAlias = true;
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            base.ExportAttributes(xmlWriter);

            // Symmetric is always written, lowercased with the invariant culture so the XML gets
            // "true" or "false".
            xmlWriter.WriteAttributeString("Symmetric", Symmetric.ToString().ToLowerInvariant());

            // A null or empty inverse name leaves the attribute out entirely.
            if (!string.IsNullOrEmpty(m_InverseName))
            {
                xmlWriter.WriteAttributeString("InverseName", m_InverseName);
            }
        }
    }
}
