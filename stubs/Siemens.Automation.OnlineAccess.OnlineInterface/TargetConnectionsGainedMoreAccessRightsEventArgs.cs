// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface event data TargetConnectionsGainedMoreAccessRightsEventArgs, as the PLC languages name it.
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public class TargetConnectionsGainedMoreAccessRightsEventArgs : System.EventArgs
    {
    }
}
