using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// The references of one node, written inside it as &lt;References&gt;...&lt;/References&gt;; an empty collection
    /// writes nothing.
    /// </summary>
    internal class OpcUAReferences : AbstractOpcUAElement
    {
        private readonly IList<OpcUAReferenceNode> m_References = new List<OpcUAReferenceNode>();

        private readonly AbstractOpcUANode m_Owner;

        internal OpcUAReferences(AbstractOpcUANode owner)
            : base(OpcConstants.OpcUANodeTypes.References, false, true)
        {
            m_Owner = owner;
        }

        protected override bool CanExport => m_References.Count > 0;

        internal void Add(OpcUAReferenceNode newReference)
        {
            m_References.Add(newReference);
        }

        /// <summary>
        /// The nodes the references point to.
        /// </summary>
        public IEnumerable<AbstractOpcUANode> GetReferredNodes()
        {
            return m_References.Select(reference => reference.ReferredNode).ToList();
        }

        /// <summary>
        /// The local id of the base type (the target of the last HasSubtype reference); a type with none (a built-in
        /// type) is its own base, as the data type mapping and the fields of elementary types expect.
        /// </summary>
        public string GetBaseOpcType()
        {
            string baseOpcType = m_Owner?.NodeIdLocal ?? string.Empty;
            foreach (var referenceNode in m_References.Where(reference => reference.ReferenceType == OpcConstants.UAStandard.References.HasSubtype.ToString()))
            {
                if (referenceNode.ReferredNode == null)
                {
                    break;
                }
                baseOpcType = referenceNode.ReferredNode.NodeIdLocal;
            }
            return baseOpcType;
        }

        internal override void Export(XmlWriter xmlWriter)
        {
            if (!CanExport)
            {
                return;
            }
            xmlWriter.WriteStartElement(OpcUANodeType.ToString());
            ExportAttributes(xmlWriter);
            ExportSubElements(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            // All attributes belong to the single references.
        }

        protected override void ExportSubElements(XmlWriter xmlWriter)
        {
            foreach (OpcUAReferenceNode reference in m_References)
            {
                reference.Export(xmlWriter);
            }
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            foreach (OpcUAReferenceNode reference in m_References)
            {
                reference.ExportRelatedNodes(xmlWriter);
            }
        }

        protected override void SetExportStateOfRelatedNodes(OpcConstants.ExportState newExportState)
        {
            foreach (OpcUAReferenceNode reference in m_References)
            {
                reference.ExportState = newExportState;
            }
        }

        internal override void CheckRelatedNodesExportState(XmlWriter xmlWriter)
        {
            // The referred nodes are checked on their own.
        }
    }
}
