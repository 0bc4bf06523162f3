// Stand-in for the host framework: how an OMS+ object is read from a stored form.
namespace Siemens.Automation.OMSPlus.Managed
{
    [System.Flags]
    public enum StorageReadFlags
    {
        None = 0,
        StorageGeneric = 512,
        StorageAddTrailing = 1024
    }
}
