// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.Nodes interface IDataNode.
using System.Collections.Generic;

namespace OpcUa.Itf.Interfaces.Nodes
{
    public interface IDataNode
    {
        /// <summary>The node id as text with its namespace URI ("nsu=...;i=5").</summary>
        string NodeId { get; }

        /// <summary>The node above this one in the tree (a node or the list).</summary>
        object Parent { get; }

        bool IsFolder { get; }

        bool IsMethod { get; }

        bool IsObject { get; }

        /// <summary>The node's children.</summary>
        IEnumerable<IDataNode> EvaluateChildren();

        /// <summary>The value of the node's property of that name as text (e.g. "NodeName"); null if it has none.</summary>
        string GetPropertyValue(string propertyName);
    }
}
