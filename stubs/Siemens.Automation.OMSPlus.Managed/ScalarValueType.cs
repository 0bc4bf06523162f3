// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum ScalarValueType, as the PLC languages name it: the type of a scalar value of the OMS+ object model.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum ScalarValueType
    {
        AID,
        Bit,
        BitSet16,
        BitSet32,
        BitSet64,
        Blob,
        Byte,
        Float,
        Int16,
        Int32,
        Int64,
        Int8,
        RID,
        ScalarVT_OMS_STRING,
        String,
        Timespan,
        Timestamp,
        UDINT,
        UInt16,
        UInt32,
        UInt64,
        Ulint,
        Unknown1,
        Utf16,
        VE_UINT16,
        Variant,
    }
}
