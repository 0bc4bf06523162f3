// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum OamConnectionType, as the PLC languages
// and safety name it: the protocol of a connection to a device.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum OamConnectionType
    {
        s7Protocol,
    }
}
