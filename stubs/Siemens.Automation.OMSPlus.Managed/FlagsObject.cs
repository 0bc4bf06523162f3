// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum FlagsObject, as the PLC languages name it:
// the flags of an object of the AS object model.
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum FlagsObject
    {
        None = 0,
        Intern = 1,
        SynchrTakeOverMinCycleTime = 2,
    }
}
