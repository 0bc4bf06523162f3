namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A node of an OPC UA node set: its id, its browse name and the node set it belongs to.
    /// </summary>
    public class UaNode
    {
        public UaNode(UaNodeSet parentNodeSet, NodeId nodeId, QualifiedName browseName)
        {
            ParentNodeSet = parentNodeSet;
            NodeId = nodeId;
            BrowseName = browseName;
        }

        public UaNodeSet ParentNodeSet { get; }

        public NodeId NodeId { get; }

        public QualifiedName BrowseName { get; }
    }
}
