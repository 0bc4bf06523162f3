// Stand-in for the host framework: Siemens.Automation.OMSPlus.Managed enum SessionStates, the state of an OMS+
// client session (the default: not yet active).
namespace Siemens.Automation.OMSPlus.Managed
{
    public enum SessionStates
    {
        NONE = 0,
        ACTIVE,
        Online,
    }
}
