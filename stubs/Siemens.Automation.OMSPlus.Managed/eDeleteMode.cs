// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum eDeleteMode: how a remote delete treats the
// object (passed as a byte), under the name the loader uses.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum eDeleteMode
    {
        cSelectiveDelete,
    }
}
