namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// An OPC UA node id: the kind and value of its identifier in a global namespace index (the serializer writes and
    /// reads these three; the local index is -1 where none is known). Text as OPC UA writes it: "ns=2;i=5".
    /// </summary>
    public class NodeId
    {
        /// <summary>
        /// The kinds of node identifier (the kinds the hash calculator gives a prefix each).
        /// </summary>
        public enum IdentifierType
        {
            Numeric,
            String,
            Guid,
            Opaque
        }

        public NodeId(IdentifierType idType, int globalNSIndex, int localNSIndex, object value)
        {
            IdType = idType;
            GlobalNSIndex = globalNSIndex;
            LocalNSIndex = localNSIndex;
            Value = value;
        }

        public IdentifierType IdType { get; }

        public int GlobalNSIndex { get; }

        public int LocalNSIndex { get; }

        public object Value { get; }

        /// <summary>A numeric id of the standard namespace (index 0), e.g. 6 for Int32.</summary>
        public static NodeId StandardNumericId(uint id) => new NodeId(IdentifierType.Numeric, 0, 0, id);

        /// <summary>The id with its namespace written as its URI.</summary>
        public string DisplayId(string namespaceUri) => "nsu=" + namespaceUri + ";" + IdentifierText;

        private string IdentifierText
        {
            get
            {
                switch (IdType)
                {
                    case IdentifierType.Numeric: return "i=" + Value;
                    case IdentifierType.String: return "s=" + Value;
                    case IdentifierType.Guid: return "g=" + Value;
                    default: return "b=" + (Value is byte[] bytes ? System.Convert.ToBase64String(bytes) : Value);
                }
            }
        }

        public override string ToString() => "ns=" + GlobalNSIndex + ";" + IdentifierText;

        public override bool Equals(object obj) => obj is NodeId other && other.GlobalNSIndex == GlobalNSIndex && other.IdType == IdType && other.ToString() == ToString();

        public override int GetHashCode() => ToString().GetHashCode();
    }
}
