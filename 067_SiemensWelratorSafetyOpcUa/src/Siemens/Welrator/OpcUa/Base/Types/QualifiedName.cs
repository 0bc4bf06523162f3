namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// An OPC UA qualified name (a node's browse name): the name in the namespace of the given global index.
    /// </summary>
    public class QualifiedName
    {
        public QualifiedName(int namespaceIndex, string name)
        {
            NamespaceIndex = namespaceIndex;
            Name = name;
        }

        public int NamespaceIndex { get; }

        public string Name { get; }

        public override string ToString() => NamespaceIndex + ":" + Name;
    }
}
