// Stands in for the host framework's Siemens.Automation.Basics.Online enum CallbackSynchronization, as the PLC languages
// name it: how a callback run through a callback scope waits for the thread it runs on.
namespace Siemens.Automation.Basics.Online
{
    public enum CallbackSynchronization
    {
        Blocking,
        AsInitiatorThread,
    }
}
