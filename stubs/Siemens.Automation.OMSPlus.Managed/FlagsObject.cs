// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum FlagsObject, as the PLC languages name it:
// the flags of an object of the AS object model. A flag's number depends on the object's class: on a block the upload
// reads Intern (a system library block) by the number the download writes it (2), and on a synchronous cycle event
// the flag the download writes as its automatic minimum (2).
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum FlagsObject
    {
        None = 0,
        Intern = 2,
        SynchrTakeOverMinCycleTime = 2,
    }
}
