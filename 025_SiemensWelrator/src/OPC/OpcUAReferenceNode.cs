using System;
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// One reference of a node: the referred node and the kind of relation (a reference type), written as
    /// &lt;Reference ReferenceType="HasSubtype" IsForward="false"&gt;ns=0;i=58&lt;/Reference&gt;. Both are known nodes.
    /// </summary>
    internal class OpcUAReferenceNode : AbstractOpcUAElement
    {
        private readonly AbstractOpcUANode m_ReferenceTypeNode;
        private readonly AbstractOpcUANode m_ReferredNode;
        private readonly bool m_IsForward;

        public OpcUAReferenceNode(OpcConstants.UAStandard.Nodes referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
        }

        public OpcUAReferenceNode(OpcConstants.UAStandard.Types referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
        }

        public OpcUAReferenceNode(OpcConstants.SiemensStandard.Nodes referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
        }

        public OpcUAReferenceNode(OpcConstants.SiemensStandard.Types referredNodeId, OpcConstants.UAStandard.References referenceType = OpcConstants.UAStandard.References.HasSubtype, bool isForward = true)
            : this(referredNodeId.ToString(), referenceType.ToString(), isForward)
        {
        }

        public OpcUAReferenceNode(string referredNodeId, OpcConstants.UAStandard.References referenceType, bool isForward = true)
            : this(referredNodeId, referenceType.ToString(), isForward)
        {
        }

        /// <summary>
        /// Both ids must be known nodes (GetKnownNode throws otherwise).
        /// </summary>
        public OpcUAReferenceNode(string referredNodeId, string referenceTypeName, bool isForward = true)
            : base(OpcConstants.OpcUANodeTypes.Reference, false, true)
        {
            if (string.IsNullOrEmpty(referredNodeId))
            {
                throw new ArgumentException("The argument must not be null or empty!", nameof(referredNodeId));
            }
            if (string.IsNullOrEmpty(referenceTypeName))
            {
                throw new ArgumentException("The argument must not be null or empty!", nameof(referenceTypeName));
            }
            m_ReferredNode = OpcUAKnownNodes.GetKnownNode(referredNodeId);
            m_ReferenceTypeNode = OpcUAKnownNodes.GetKnownNode(referenceTypeName);
            m_IsForward = isForward;
        }

        /// <summary>
        /// The local id of the reference type, e.g. "HasSubtype".
        /// </summary>
        public string ReferenceType => m_ReferenceTypeNode.NodeIdLocal;

        public AbstractOpcUANode ReferredNode => m_ReferredNode;

        public bool IsForward => m_IsForward;

        /// <summary>
        /// A reference is written inside its node, whenever the node is.
        /// </summary>
        protected override bool CanExport => true;

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            // The reference type comes first, so its alias is there when the reference uses it.
            m_ReferenceTypeNode.Export(xmlWriter);
            m_ReferredNode.Export(xmlWriter);
        }

        internal override void Export(XmlWriter xmlWriter)
        {
            xmlWriter.WriteStartElement(OpcUANodeType.ToString());
            ExportAttributes(xmlWriter);
            ExportSubElements(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            xmlWriter.WriteAttributeString("ReferenceType", m_ReferenceTypeNode.AliasNodeId);
            // Forward is the default and is left out.
            if (!m_IsForward)
            {
                xmlWriter.WriteAttributeString("IsForward", m_IsForward.ToString().ToLower(CultureInfo.InvariantCulture));
            }
        }

        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            xmlWriter.WriteString(m_ReferredNode.NodeId);
        }

        /// <summary>
        /// The referred node and the reference type are exported with the reference.
        /// </summary>
        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            m_ReferredNode.ExportState = newExportState;
            m_ReferenceTypeNode.ExportState = newExportState;
        }

        internal override void CheckRelatedNodesExportState(XmlWriter xmlWriter)
        {
            // The referred nodes are checked on their own.
        }
    }
}
