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
    }
}
