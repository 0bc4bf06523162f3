// Stands in for the host framework's return codes of a command.
namespace Siemens.Automation.CommonServices
{
    public enum CommandReturnCodes
    {
        Ok,
        NotHandled,
        ErrorRollback,
        Successful,
        Unsuccessful,
        NotSupported,
        Success,
        Failure,
        Fault,
        Done,
        Cancelled,
        Error,
        Executed,
        Failed,
        Handled,
        Invalid,
        NotExecuted,
        OK,
        Succeeded,
        ValidityCheckFailed,
        INTERRUPTED,
        NoSuccess,
        NotProcessed,
        Processed,
        RcEOk,
        RcESys,
        Undefined,
        UnknownCommand
    }
}
