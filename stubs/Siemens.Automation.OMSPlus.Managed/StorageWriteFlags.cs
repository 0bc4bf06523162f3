// Stand-in for the host framework: how an OMS+ object is written to a stored form.
namespace Siemens.Automation.OMSPlus.Managed
{
    [System.Flags]
    public enum StorageWriteFlags
    {
        None = 0,
        StorageWriteNone = None,
        // The block interface's type information container writes with no flags under this name.
        NONE = None,
    }
}
