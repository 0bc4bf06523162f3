// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum StorageReadFlags: how a stored object
// tree is read.
namespace Siemens.Automation.OMSPlus.Managed
{
    [System.Flags]
    public enum StorageReadFlags
    {
        StorageGeneric = 1,
        StorageAddTrailing = 2
    }
}
