// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum StorageReadFlags: how a stored object
// tree is read.
namespace Siemens.Automation.OMSPlus.Managed
{
    [System.Flags]
    public enum StorageReadFlags
    {
        None = 0,
        StorageGeneric = 512,
        StorageAddTrailing = 1024,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Default = 1,
    }
}
