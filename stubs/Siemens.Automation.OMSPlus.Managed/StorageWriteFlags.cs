// Stand-in for the host framework: how an OMS+ object is written to a stored form.
namespace Siemens.Automation.OMSPlus.Managed
{
    [System.Flags]
    public enum StorageWriteFlags
    {
        None = 0,
        StorageWriteNone = None,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NONE = 1,
    }
}
