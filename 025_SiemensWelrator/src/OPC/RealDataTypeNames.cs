namespace Siemens.Welrator.OPC.Identity
{
    /// <summary>
    /// The names of the OPC UA data types that a structure can stand for in the export.
    /// </summary>
    internal static class RealDataTypeNames
    {
        public const string LocalizedText = "LocalizedText";

        public const string ByteString = "ByteString";

        public const string Guid = "Guid";

        public const string DynamicArray = "DynamicArray";
    }
}
