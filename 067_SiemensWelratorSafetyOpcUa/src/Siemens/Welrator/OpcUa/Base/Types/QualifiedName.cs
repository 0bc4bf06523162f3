namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// An OPC UA qualified name (a node's browse name): the name in the namespace of the given global index.
    /// </summary>
    public class QualifiedName
    {
        public QualifiedName(int globalNSIndex, string name)
        {
            GlobalNSIndex = globalNSIndex;
            Name = name;
        }

        public int GlobalNSIndex { get; }

        public string Name { get; }

        public override string ToString() => GlobalNSIndex + ":" + Name;
    }
}
