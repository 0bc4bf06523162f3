namespace Siemens.Welrator.OpcUa.Base.Types.UaDataTypeMapper
{
    /// <summary>
    /// The ids of OPC UA's built-in data types (numeric node ids of the standard namespace), the values that a
    /// NodeId of namespace 0 holds.
    /// </summary>
    public enum OpcUaTypeId
    {
        Boolean = 1,
        SByte = 2,
        Byte = 3,
        Int16 = 4,
        UInt16 = 5,
        Int32 = 6,
        UInt32 = 7,
        Int64 = 8,
        UInt64 = 9,
        Float = 10,
        Double = 11,
        String = 12,
        DateTime = 13,
        Structure = 22,
        Enumeration = 29
    }
}
