namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A reference of a node to another node (the type of reference and the id of the node it points at), and the ids
    /// of the standard reference types the node set's readers follow (namespace 0).
    /// </summary>
    public class UaReference
    {
        public static readonly NodeId Organizes = NodeId.StandardNumericId(35);
        public static readonly NodeId HasTypeDefinition = NodeId.StandardNumericId(40);
        public static readonly NodeId HasProperty = NodeId.StandardNumericId(46);
        public static readonly NodeId HasComponent = NodeId.StandardNumericId(47);

        public UaReference(NodeId referenceTypeId, NodeId refNodeId)
        {
            ReferenceTypeId = referenceTypeId;
            RefNodeId = refNodeId;
        }

        public NodeId ReferenceTypeId { get; }

        /// <summary>The id of the node the reference points at.</summary>
        public NodeId RefNodeId { get; }
    }
}
