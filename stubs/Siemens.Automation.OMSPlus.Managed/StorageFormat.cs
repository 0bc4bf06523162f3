// Stand-in for the host framework: the forms an OMS+ object is stored in.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum StorageFormat
    {
        XML,
        StorageXma = XML,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        OMS = 1,
    }
}
