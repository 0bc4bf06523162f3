// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum ServiceLegitimationLevel: the access level a
// client session has on the device; a lower value is more access.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum ServiceLegitimationLevel
    {
        FullAccess = 1,
        MemoryWriteAccess = 2,
    }
}
