// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum ArrayValueType, as the PLC languages name it:
// whether a value type is a scalar, an array or a sparse array (by key).
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum ArrayValueType
    {
        None,
        Array,
        Sparse,
        SparseMedium,
        SPARSEARRAY = Sparse,
    }
}
