namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// A value of an OPC UA variable with its built-in type (the provider data push values of these types).
    /// </summary>
    public class Variant
    {
        public Variant(BuiltInType type, bool isArray, object value)
        {
            Type = type;
            IsArray = isArray;
            Value = value;
        }

        public BuiltInType Type { get; }

        public bool IsArray { get; }

        public object Value { get; }

        /// <summary>
        /// The OPC UA built-in types the safety values are pushed as.
        /// </summary>
        public enum BuiltInType
        {
            Boolean,
            Byte,
            UInt16,
            UInt32,
            String,
            Guid
        }
    }
}
