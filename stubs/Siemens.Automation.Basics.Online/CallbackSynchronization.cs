// Stands in for the host framework's Siemens.Automation.Basics.Online enum CallbackSynchronization, as the PLC languages name it:
// how a callback runs in its scope.
namespace Siemens.Automation.Basics.Online
{
    public enum CallbackSynchronization
    {
        Blocking,
        AsInitiatorThread,
    }
}
