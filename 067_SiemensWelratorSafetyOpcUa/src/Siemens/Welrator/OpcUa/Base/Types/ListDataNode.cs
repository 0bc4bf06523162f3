using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.Nodes;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A node of a client interface list: the node of the server's node set it stands for (its id in the namespace
    /// of its URI, name and instance), what kind of node it is, its type text ("Object", or the data type name of a
    /// variable) and the list type it belongs to, and its child nodes. A node made with a parent is added to the
    /// parent's children. As an IDataNode its id is the text with the namespace URI ("nsu=...;i=5").
    /// </summary>
    public class ListDataNode : IDataNode
    {
        private readonly List<ListDataNode> m_Children = new List<ListDataNode>();

        private readonly string m_NamespaceUri;

        public ListDataNode(NodeId nodeId, string namespaceUri, string nodeName, ListDataNode parent)
        {
            NodeId = nodeId;
            m_NamespaceUri = namespaceUri;
            NodeName = nodeName;
            Parent = parent;
            parent?.m_Children.Add(this);
        }

        public NodeId NodeId { get; }

        string IDataNode.NodeId => NodeId?.DisplayId(m_NamespaceUri);

        public string NodeName { get; }

        public object Parent { get; }

        /// <summary>"Object" for an object node, the data type name for a variable.</summary>
        public string NodeType { get; set; }

        public bool HasValidDataType { get; set; }

        /// <summary>The name of the list type that handles the node (e.g. "SafetyProviderListType").</summary>
        public string ListType { get; set; }

        /// <summary>-1 for a scalar, as OPC UA writes it.</summary>
        public int ValueRank { get; set; } = -1;

        /// <summary>The node of the server's node set this list node stands for.</summary>
        public object UaInstance { get; set; }

        public bool IsFolder { get; set; }

        public bool IsMethod { get; set; }

        public bool IsObject { get; set; }

        /// <summary>For an argument of a method: whether it is one of its input or of its output arguments.</summary>
        public bool IsInputArgument { get; set; }

        public bool IsOutputArgument { get; set; }

        /// <summary>Any value rank but scalar (-1) and the "scalar or" ranks below it is an array.</summary>
        public bool IsArray => ValueRank >= 0;

        public IEnumerable<ListDataNode> Children => m_Children;

        public bool HasChildren => m_Children.Count > 0;

        public IEnumerable<IDataNode> EvaluateChildren() => m_Children.Cast<IDataNode>();

        public string GetPropertyValue(string propertyName) => GetType().GetProperty(propertyName)?.GetValue(this)?.ToString();
    }
}
