namespace Siemens.Welrator.OpcUa.Base.Types.UaNamespaces
{
    /// <summary>
    /// A namespace a node set uses: its URI and its global index (the index node ids of the node set carry).
    /// </summary>
    public class UaNamespaceUsage
    {
        public UaNamespaceUsage(int globalIndex, string name)
        {
            GlobalIndex = globalIndex;
            Name = name;
        }

        public int GlobalIndex { get; }

        /// <summary>The namespace URI.</summary>
        public string Name { get; }
    }
}
