// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum ScalarValueType, as the PLC languages name it: the type of a scalar value of the OMS+ object model.
// The values are the value type codes the loader's attribute reader switches on with literals (1 bool to 21 text), in
// the order the block logic's copy of that reader names these members; UDINT, Ulint and VE_UINT16 are the unsigned
// 32, 64 and 16-bit types their callers put in them. The other names are given by no code and follow the highest.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum ScalarValueType
    {
        AID = 19,
        Bit = 1,
        BitSet16 = 11,
        BitSet32 = 12,
        BitSet64 = 13,
        Blob = 20,
        Byte = 22,
        Float = 14,
        Int16 = 7,
        Int32 = 8,
        Int64 = 9,
        Int8 = 2,
        RID = 18,
        ScalarVT_OMS_STRING = 23,
        String = 21,
        Timespan = 17,
        Timestamp = 16,
        UDINT = UInt32,
        UInt16 = 3,
        UInt32 = 4,
        UInt64 = 5,
        Ulint = UInt64,
        Unknown1 = 6,
        Utf16 = 24,
        VE_UINT16 = UInt16,
        Variant = 25,
        OMSP_VT_BINARY = 26,
    }
}
