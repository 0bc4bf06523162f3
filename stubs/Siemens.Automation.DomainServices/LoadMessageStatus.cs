// Stand-in for the host framework: Siemens.Automation.DomainServices enum LoadMessageStatus, the state of a line of the
// load preview (its ReadyForLoad). The parts rely on its order: the states from Warning upwards keep the load from
// going on (warnings, questions to the user, errors); those below it let it go on. The members are the ones the PLC
// languages name.
namespace Siemens.Automation.DomainServices
{
    public enum LoadMessageStatus
    {
        Unknown,
        OK,
        READY,
        ReadyForLoad,
        ReadyForLoadWithoutInput,
        NoAction,
        Warning,
        AskUser,
        Request,
        UNREADY,
        Error,
        ErrorAbort,
        CheckFailed,
        DYN_BINDING_REJECTED,
        INVALID_PASSWORD,
        // The name another version gives the state a line the user deselected has (as the download preview sets it).
        NotReadyForLoad = UNREADY,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CriticalWarningCritical = 15,
        CriticalWarningNoLoad = 16,
        Disabled = 17,
        ERROR = Error,
        ErrorWithResults = 18,
        HasWarning = 19,
        IgnorableError = 20,
        Inactive = 21,
        Info = 22,
        No = 23,
        NoWarningNoLoad = 24,
        Ok = OK,
        OkWarning = 25,
        Success = 26,
        Yes = 27,
    }
}
