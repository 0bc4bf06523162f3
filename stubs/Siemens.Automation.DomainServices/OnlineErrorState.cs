// Stands in for the host framework's Siemens.Automation.DomainServices enum OnlineErrorState, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public enum OnlineErrorState
    {
        ObjectValid,
        Good,
        ValueCannotBeRead,
        Unknown,
        None,
        SUCCESS,
        SERVICE_IS_NOT_INITIALIZED,
        SERVICE_HAS_NO_RIGHTS,
        LEGITIMATION_ENABLED,
        Success,
        Nothing,
        GenErr,
        NotConnected,
        OK,
        NoConnection,
        NoError,
        Ok,
        PlcIsSecured,
        LocalFeedbackMatching,
        TimeOut,
        NoConsistentLink,
        AccessDenied,
        Aborted,
        Internal,
        Disconnected,
        NoOnlineInformation,
        Failed,
        StoppedLowPriorityError,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        CardWriteProtectionIsSet = 28,
        Failure = 29,
        LegitimationFailureNeedProgramOrKnowHowProtectionPassword = 30,
        Okay = 31,
        UserAbort = 32,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Conflict = 33,
        PlcNotAccessible = 34,
        UpdateError = 35,
    }
}
