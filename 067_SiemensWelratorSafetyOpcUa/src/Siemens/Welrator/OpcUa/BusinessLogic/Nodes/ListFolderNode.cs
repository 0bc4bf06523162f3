using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Welrator.OpcUa.BusinessLogic.Utilities;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Nodes
{
    /// <summary>
    /// The folder of a client interface that holds its lists of one list type (its container): its name, the list
    /// type and the lists. As an IDataNode its id is its name.
    /// </summary>
    public class ListFolderNode : IDataNode
    {
        private readonly List<ListNode> m_Lists = new List<ListNode>();

        public ListFolderNode(ClientInterfaceListTypeBase listType, string nodeName, object parent)
        {
            ListType = listType;
            NodeName = nodeName;
            Parent = parent;
        }

        public ClientInterfaceListTypeBase ListType { get; }

        public string NodeName { get; }

        public string NodeId => NodeName;

        public object Parent { get; }

        public bool IsFolder => true;

        public bool IsMethod => false;

        public bool IsObject => false;

        internal void AddList(ListNode list) => m_Lists.Add(list);

        public IEnumerable<IDataNode> EvaluateChildren() => m_Lists.Cast<IDataNode>().ToList();

        public string GetPropertyValue(string propertyName) => GetType().GetProperty(propertyName)?.GetValue(this)?.ToString();
    }
}
