using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.OpcUa.BusinessLogic.Base.Types.PublicDomainExtensions;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// An OPC UA node set: its nodes by id (each node made with the node set is held), its namespaces, and what the
    /// product extensions registered on its nodes. The server interface's filter takes objects up (their FilterId);
    /// an object no filter took up is left out of lookups and roots unless the caller ignores the filter.
    /// </summary>
    public class UaNodeSet
    {
        private readonly Dictionary<NodeId, UaNode> m_Nodes = new Dictionary<NodeId, UaNode>();

        internal void AddNode(UaNode node)
        {
            if (node?.NodeId != null)
            {
                m_Nodes[node.NodeId] = node;
            }
        }

        private static bool PassesFilter(UaNode node, bool ignoreFilter) => ignoreFilter || !(node is UaObject uaObject) || uaObject.FilterId != null;

        /// <summary>The node of that id; null if the node set holds none (or the filter left it out).</summary>
        public UaNode Lookup(NodeId nodeId, bool ignoreFilter)
        {
            return nodeId != null && m_Nodes.TryGetValue(nodeId, out var node) && PassesFilter(node, ignoreFilter) ? node : null;
        }

        /// <summary>The nodes at the top of the node set: those that stand under no node it holds.</summary>
        public IEnumerable<UaNode> GetRoots(bool ignoreFilter)
        {
            return m_Nodes.Values.Where(n => !(n is UaInstance instance && instance.UaParentId != null && m_Nodes.ContainsKey(instance.UaParentId)) && PassesFilter(n, ignoreFilter));
        }

        /// <summary>
        /// The type chain of a node: level 0 is the node, level 1 its type definition (for a type, its super type),
        /// each further level the super type of the one before. Gives the levels from firstLevel on, at most up to
        /// maxLevel; ends where a type is not held in the node set or comes again.
        /// </summary>
        public IEnumerable<UaNode> GetTypeChain(UaNode node, int firstLevel, int maxLevel)
        {
            var seen = new HashSet<UaNode>();
            UaNode current = node;
            for (int level = 0; current != null && level <= maxLevel && seen.Add(current); level++)
            {
                if (level >= firstLevel)
                {
                    yield return current;
                }
                NodeId next = level == 0 && current.TypeDefinitionRef != null ? current.TypeDefinitionRef.RefNodeId : current.SuperNodeId;
                current = Lookup(next, true);
            }
        }

        /// <summary>The namespaces of the objects the filter of that server interface (its id) took up.</summary>
        public IEnumerable<UaNamespaces.UaNamespaceUsage> GetFilteredNamespaces(string filterId)
        {
            return m_Nodes.Values.OfType<UaObject>().Where(o => o.FilterId == filterId)
                .Select(o => GlobalNamespaces.FindGlobalNamespace(o.NodeId.GlobalNSIndex)).Where(n => n != null).Distinct();
        }

        /// <summary>Attaches the node's mapping as locally represented data (its text).</summary>
        public void RegisterLocalDataSimaticExtension(UaInstance node, string data)
        {
            node.SimaticExtensionInformation.Add(new LocalDataInformation(data));
        }

        private class LocalDataInformation : ISimaticExtensionInformation
        {
            public LocalDataInformation(string data)
            {
                ExtensionData = data;
            }

            public bool IsLocalDataRepresentation => true;

            public string ExtensionData { get; }
        }
        /// <summary>The namespaces the node set uses, by URI and global index.</summary>
        public UaNamespaces.UaGlobalNamespaces GlobalNamespaces { get; } = new UaNamespaces.UaGlobalNamespaces();

        /// <summary>Attaches product-specific information to a node of this node set.</summary>
        public void RegisterSimaticExtension(UaInstance node, ISimaticExtensionInformation information)
        {
            node.SimaticExtensionInformation.Add(information);
        }

        /// <summary>Removes the node's locally represented information (its mapping); other information stays.</summary>
        public void UnregisterLocalDataSimaticExtension(UaInstance node)
        {
            foreach (var information in node.SimaticExtensionInformation.Where(t => t.IsLocalDataRepresentation).ToList())
            {
                node.SimaticExtensionInformation.Remove(information);
            }
        }

        /// <summary>The error the node set's import or mapping set last; null while none.</summary>
        public ErrorInformation ErrorInfo { get; private set; }

        /// <summary>The error a product extension set on the node set last; null while none.</summary>
        public ExtensionErrorInformation ExtensionErrorInfo { get; private set; }

        public void SetErrorInfo(ErrorInformation.ErrorType type, string additionalInfo)
        {
            ErrorInfo = new ErrorInformation { Type = type, AdditionalInfo = additionalInfo };
        }

        public void SetExtensionErrorInfo(ExtensionErrorInformation.ExtensionErrorType type)
        {
            ExtensionErrorInfo = new ExtensionErrorInformation { Type = type };
        }

        /// <summary>
        /// An error of the node set: its kind and the message text that explains it.
        /// </summary>
        public class ErrorInformation
        {
            public ErrorType Type { get; set; }

            public string AdditionalInfo { get; set; }

            public enum ErrorType
            {
                ConsistencyFailed,
                NVBConfInvalidValue
            }
        }

        /// <summary>
        /// An error a product extension reports on the node set.
        /// </summary>
        public class ExtensionErrorInformation
        {
            public ExtensionErrorType Type { get; set; }

            public enum ExtensionErrorType
            {
                CpuNotSupported
            }
        }
    }
}
