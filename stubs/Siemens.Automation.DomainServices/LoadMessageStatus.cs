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
    }
}
