// Stands in for the host framework's Siemens.Automation.DomainServices enum ProcessState, as the PLC languages name it.
// Callers use it as an enum (the state a load or compile process is in); the upload run names state 2 "canceled".
namespace Siemens.Automation.DomainServices
{
    public enum ProcessState
    {
        Scheduled = 0,
        Canceled = 2,
        Stopping = 3,
        CancelInProgress = 4,
        ProcessStateCancelRequested = CancelInProgress
    }
}
