using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Toolbox.DotNet.Sort.Topological
{
    /// <summary>
    /// Topological sort of a dependency graph (Kahn's algorithm): a node comes before the nodes it
    /// depends on; nodes on a cycle, or depending on one only through it, can't be placed and are
    /// handed back apart.
    /// </summary>
    public static class KahnAlgorithm
    {
        /// <summary>
        /// Sorts the nodes of the edges (an edge with a null Dest only names its Source). Nodes that
        /// are left over because of a cycle go to <paramref name="loopedNodes"/>, in the order first seen.
        /// </summary>
        public static IList<T> Sort<T>(IEnumerable<Edge<T>> edges, out IList<T> loopedNodes) where T : class
        {
            var nodes = new List<T>();
            var incoming = new Dictionary<T, int>();
            var dependencies = new Dictionary<T, List<T>>();
            foreach (Edge<T> edge in edges)
            {
                AddNode(edge.Source, nodes, incoming, dependencies);
                if (edge.Dest != null)
                {
                    AddNode(edge.Dest, nodes, incoming, dependencies);
                    dependencies[edge.Source].Add(edge.Dest);
                    incoming[edge.Dest]++;
                }
            }

            var sorted = new List<T>();
            var ready = new Queue<T>(nodes.Where(node => incoming[node] == 0));
            while (ready.Count > 0)
            {
                T node = ready.Dequeue();
                sorted.Add(node);
                foreach (T dependency in dependencies[node])
                {
                    if (--incoming[dependency] == 0)
                    {
                        ready.Enqueue(dependency);
                    }
                }
            }

            loopedNodes = nodes.Where(node => incoming[node] > 0).ToList();
            return sorted;
        }

        private static void AddNode<T>(T node, List<T> nodes, Dictionary<T, int> incoming, Dictionary<T, List<T>> dependencies)
        {
            if (!incoming.ContainsKey(node))
            {
                nodes.Add(node);
                incoming.Add(node, 0);
                dependencies.Add(node, new List<T>());
            }
        }
    }
}
