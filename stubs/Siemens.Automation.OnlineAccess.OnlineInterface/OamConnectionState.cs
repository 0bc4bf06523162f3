// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamConnectionState, as the PLC languages
// name it: the state of a connection to a device.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamConnectionState
    {
        Closed,
        Connected,
        Connecting,
        LostSync,
        Ok,
        Online,
        ReadyForCommunication,
        ReadyWithoutFunctions,
        WritingProtection,
        ACTIVE,
        AVAILABLE,
        CS_OFFLINE = Closed,
        CS_ONLINE = Online,
        NOT_CONNECTED,
        ONLINE = Online,
        online = Online,
    }
}
