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
        Success,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AllowUnload = 16,
        ApproveDetach = 17,
        DetachSuccess = 18,
        Disposable = 19,
        LetMeGo = 20,
        NoHandling = 21,
        None = 22,
        NotUnloadable = 23,
        OkToProceed = 24,
        Ready = 25,
        Unload = 26,
        Yes = 27,
        YesNoCancelEnabled = 28,
        canUnload = 29,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        AllowDetach = 30,
        CanDetach = 31,
        Undecided = 32,
        PreDetachOk = 33,
        CanUnloadWithoutDirtyCheck = 34,
        Successful = 35,
        Free = 36,
        Detach = 37,
        NoErrors = 38,
        // Members the RSE (parts 047, 048) names (values after the highest):
        Denied = 39,
    }
}
