// Stands in for the host framework's Siemens.Automation.FrameApplication.Portal event data PortalViewNotificationEventArgs, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.Portal
{
    public class PortalViewNotificationEventArgs : System.EventArgs
    {
    }
}
