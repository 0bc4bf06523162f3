/*
 * Adds a parent link to OPC UA nodes. The constructor resolves the parent's local id through
 * OpcUAKnownNodes. Export writes the parent node before the base class references, and the
 * parent's full NodeId is written as a ParentNodeId attribute.
 */
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    abstract class AbstractOpcUAInstanceNode : AbstractOpcUANode
    {
        protected string ParentNodeId { get; private set; }

        private AbstractOpcUANode m_ParentNode;
        public AbstractOpcUANode ParentNode
        {
            get { return m_ParentNode; }
            set { m_ParentNode = value; }
        }

        protected AbstractOpcUAInstanceNode(OpcConstants.OpcUANodeTypes opcNodeType, string name, string displayName, string nameSpace,
            string alternateNameSpaceIndex, uint numNodeId, string parentNodeIDLocal, string description, bool isStandardNode)
            : base(opcNodeType, name, displayName, nameSpace, alternateNameSpaceIndex, numNodeId, description, isStandardNode)
        {
            // A non-empty local id is resolved to its known node, and that node's full NodeId,
            // such as "ns=3;i=5001", is cached in ParentNodeId.
            if (!string.IsNullOrEmpty(parentNodeIDLocal))
            {
                m_ParentNode = OpcUAKnownNodes.GetKnownNode(parentNodeIDLocal);
                this.ParentNodeId = m_ParentNode.NodeId;
            }
            else
            {
                // Only standard nodes may lack a parent; any other node fails construction here.
                if (!isStandardNode)
                {
                    throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
                }
                m_ParentNode = null;
                this.ParentNodeId = parentNodeIDLocal;
            }
        }

        internal override void ExportRelatedNodes(XmlWriter xmlWriter)
        {
            // A node built without a parent, which only a standard node can be, fails here when
            // its related nodes are exported.
            if (m_ParentNode == null)
            {
                throw new OpcException(Feedback.MessageId.CC_OPC_UA_EXPORT_FAILED);
            }
            // The parent is written before this node's own referenced nodes.
            m_ParentNode.Export(xmlWriter);

            base.ExportRelatedNodes(xmlWriter);
        }

        protected override void ExportAttributes(XmlWriter xmlWriter)
        {
            base.ExportAttributes(xmlWriter);
            xmlWriter.WriteAttributeString("ParentNodeId", this.ParentNodeId);
        }
    }
}
