// Stands in for the host framework's Siemens.Automation.DomainServices enum SetConditionStatus, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public enum SetConditionStatus
    {
        UnknownCondition,
        InternalError,
        ConditionSet,
        ConditionSetNoAction,
        ERROR,
        CHANGE_LEVEL_NOT_FOUND,
        Enabled,
        Hide,
        Disabled,
        NotSet,
        TIAUpgrade,
        TIADowngrade,
        Blocked,
        ExecutionBlockingDisabled,
        MustBeExecutedManually,
        StartOnlineCopyOverAndOffline,
        StartOnlineCopyOver,
    NOT_ALLOWED,
    NOT_RESOLVABLE,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Downgraded = 19,
        Fulfilled = 20,
        Violated = 21,
        notActive = 22,
        notActiveOrActive = 23,
        trueInRun = 24,
        wouldBeTrue = 25,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ClientConditionFulfilled = 26,
        Error = ERROR,
        InvalidCondition = 27,
        Modified = 28,
        Ok = 29,
        Success = 30,
        Warning = 31,
    }
}
