namespace Siemens.Welrator.OpcUa.Base.Types.UaDataTypeMapper
{
    public enum OpcUaTypeId
    {
        Boolean,
        Byte,
        DateTime,
        Double,
        Enumeration,
        Float,
        Int16,
        Int32,
        Int64,
        SByte,
        String,
        Structure,
        UInt16,
        UInt32,
        UInt64
    }
}
