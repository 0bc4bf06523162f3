// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamRemoteCondition, as the PLC languages
// name it: the operating state of the device at the other end.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamRemoteCondition
    {
        Stop,
        Run,
        Online,
        RunState = Run,
    }
}
