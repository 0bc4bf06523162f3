using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.OpcUa.Base.Types.UaNamespaces
{
    /// <summary>
    /// The global namespaces of a node set: each namespace URI with its global index, found by either.
    /// </summary>
    public class UaGlobalNamespaces
    {
        private readonly List<UaNamespaceUsage> m_Namespaces = new List<UaNamespaceUsage>();

        /// <summary>Adds the URI under the next free global index (an URI already there keeps its index).</summary>
        public UaNamespaceUsage Add(string namespaceUri)
        {
            var existing = m_Namespaces.FirstOrDefault(n => n.Name == namespaceUri);
            if (existing != null)
            {
                return existing;
            }
            var usage = new UaNamespaceUsage(m_Namespaces.Count, namespaceUri);
            m_Namespaces.Add(usage);
            return usage;
        }

        /// <summary>The namespace of that global index; null if there is none.</summary>
        public UaNamespaceUsage FindGlobalNamespace(int globalIndex) => m_Namespaces.FirstOrDefault(n => n.GlobalIndex == globalIndex);

        /// <summary>The global index of the namespace URI; -1 if the node set does not use it.</summary>
        public int FindGlobalNamespaceIndex(string namespaceUri) => m_Namespaces.FirstOrDefault(n => n.Name == namespaceUri)?.GlobalIndex ?? -1;
    }
}
