// Stands in for the host framework's answer of a DLC to whether it may be unloaded.
namespace Siemens.Automation.Basics
{
    public enum PreDetachResults
    {
        Allow,
        Forbidden,
        OK,
        Cancel,
        Accepted,
        Now,
        Ok,
        Released,
        Unloadable,
        CanBeUnloaded,
        CanUnload,
        DoIt,
        OkToDetach,
        Okay,
        Perform,
        Success
    }
}
