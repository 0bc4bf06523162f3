using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.Nodes;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Nodes
{
    /// <summary>
    /// A tree node of a server interface that stands for an instance node of a node set: its name in the tree, the
    /// instance (its browse name, node set, and whether it is a method or an object) and its child nodes. A node
    /// made with a parent is added to the parent's children. As an IDataNode its id is the instance's id with the
    /// namespace URI ("nsu=...;i=5").
    /// </summary>
    public class UaDataNode : IUaDataNode, IDataNode
    {
        private readonly List<UaDataNode> m_Children = new List<UaDataNode>();
        private readonly string m_NamespaceUri;

        public UaDataNode(UaInstance uaInstance, string namespaceUri, string nodeName, UaDataNode parent)
        {
            UaInstance = uaInstance;
            m_NamespaceUri = namespaceUri;
            NodeName = nodeName;
            Parent = parent;
            parent?.m_Children.Add(this);
        }

        public UaInstance UaInstance { get; }

        public string NodeName { get; }

        public string BrowseName => UaInstance?.BrowseName?.Name;

        public UaNodeSet UaNodeSet => UaInstance?.ParentNodeSet;

        public string NodeId => UaInstance?.NodeId?.DisplayId(m_NamespaceUri);

        public object Parent { get; }

        public bool IsFolder { get; set; }

        public bool IsMethod => UaInstance is UaMethod;

        public bool IsObject => UaInstance is UaObject;

        public IEnumerable<IDataNode> EvaluateChildren() => m_Children.Cast<IDataNode>();

        public string GetPropertyValue(string propertyName) => GetType().GetProperty(propertyName)?.GetValue(this)?.ToString();
    }
}
