// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamCallbackMessage, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamCallbackMessage
    {
        OamCallbackMessageCyclicBreak,
        OamCallbackMessageContinuousBrake,
        OamCallbackMessageStartFailed,
        OamCallbackMessageContinuousChanged,
        OamCallbackMessageContinuousPolled,
        OamCallbackMessageCyclicCompletedSinceJobChanged,
        Shutdown,
        CommunicationFailed,
        DeviceFailed,
        ModuleFailure,
        WriteAccessFailed,
        WriteAccessSucceeded,
        ShutdownRequested,
        InstanceRemoved,
        CriticalError,
    }
}
