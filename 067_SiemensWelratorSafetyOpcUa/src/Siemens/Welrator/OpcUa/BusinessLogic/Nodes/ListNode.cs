using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Welrator.OpcUa.BusinessLogic.Utilities;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Nodes
{
    /// <summary>
    /// A node list of a client interface in the tree: its name, its list type and the nodes it holds. A list made
    /// with a folder is added to the folder's lists. As an IDataNode its id is its name.
    /// </summary>
    public class ListNode : IDataNode
    {
        private readonly List<IDataNode> m_Nodes = new List<IDataNode>();

        public ListNode(ClientInterfaceListTypeBase listType, string nodeName, ListFolderNode parent)
        {
            ListType = listType;
            NodeName = nodeName;
            Parent = parent;
            parent?.AddList(this);
        }

        public ClientInterfaceListTypeBase ListType { get; }

        public string NodeName { get; }

        public string NodeId => NodeName;

        public object Parent { get; }

        public bool IsFolder => false;

        public bool IsMethod => false;

        public bool IsObject => false;

        public void AddNode(IDataNode node) => m_Nodes.Add(node);

        public IEnumerable<IDataNode> EvaluateChildren() => m_Nodes.ToList();

        public string GetPropertyValue(string propertyName) => GetType().GetProperty(propertyName)?.GetValue(this)?.ToString();
    }
}
