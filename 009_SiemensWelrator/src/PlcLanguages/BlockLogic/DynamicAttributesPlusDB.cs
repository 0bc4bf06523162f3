namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The names of the dynamic attributes of a plus data block (named by PropertyAdapterPlusDataBlock): whether
    /// its data can be reached from OPC UA and from the web server.
    /// </summary>
    internal static class DynamicAttributesPlusDB
    {
        public const string DBAccessibleFromOPCUA = "DBAccessibleFromOPCUA";
        public const string DBAccessibleFromWebserver = "DBAccessibleFromWebserver";
    }
}
