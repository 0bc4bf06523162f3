namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// The numeric ids of the OPC UA built-in data types in the standard namespace (ns=0), as the printout names them.
    /// </summary>
    public enum BuiltinId : uint
    {
        Boolean = 1,
        Int16 = 4,
        Int32 = 6
    }
}
