using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A node of an OPC UA node set: its id, its browse name and the node set it belongs to (a node made with a node
    /// set is added to it), its references to other nodes and, for a type, the id of its super type.
    /// </summary>
    public class UaNode
    {
        public UaNode(UaNodeSet parentNodeSet, NodeId nodeId, QualifiedName browseName)
        {
            ParentNodeSet = parentNodeSet;
            NodeId = nodeId;
            BrowseName = browseName;
            parentNodeSet?.AddNode(this);
        }

        public UaNodeSet ParentNodeSet { get; }

        public NodeId NodeId { get; }

        public QualifiedName BrowseName { get; }

        /// <summary>The id of the type this type is derived from (its inverse HasSubtype reference); null for none.</summary>
        public NodeId SuperNodeId { get; set; }

        /// <summary>The node's forward references, as the node set holds them.</summary>
        public IList<UaReference> References { get; } = new List<UaReference>();

        /// <summary>The node's HasTypeDefinition reference; null for a node without one (a type).</summary>
        public UaReference TypeDefinitionRef => FindReferences(UaReference.HasTypeDefinition).FirstOrDefault();

        /// <summary>The node's references of that reference type, in their order.</summary>
        public IEnumerable<UaReference> FindReferences(NodeId referenceTypeId) => References.Where(r => Equals(r.ReferenceTypeId, referenceTypeId));
    }
}
