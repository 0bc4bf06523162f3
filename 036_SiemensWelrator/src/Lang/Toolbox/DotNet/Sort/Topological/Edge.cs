namespace Siemens.Welrator.Lang.Toolbox.DotNet.Sort.Topological
{
    /// <summary>
    /// An edge of a dependency graph for topological sorting: Source depends on Dest (Dest may be null
    /// for a node without dependencies).
    /// </summary>
    public sealed class Edge<T>
    {
        public Edge(T source, T dest)
        {
            Source = source;
            Dest = dest;
        }

        public T Source { get; }

        public T Dest { get; }
    }
}
