using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Welrator.OpcUa.BusinessLogic.Utilities;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Nodes
{
    /// <summary>
    /// A node list of a client interface in the tree: its name and its list type (nothing in the tree puts nodes in it). A list made
    /// with a folder is added to the folder's lists. As an IDataNode its id is its name.
    /// </summary>
    public class ListNode : IDataNode
    {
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

        public IEnumerable<IDataNode> EvaluateChildren() => Enumerable.Empty<IDataNode>();

        public string GetPropertyValue(string propertyName) => GetType().GetProperty(propertyName)?.GetValue(this)?.ToString();
    }
}
