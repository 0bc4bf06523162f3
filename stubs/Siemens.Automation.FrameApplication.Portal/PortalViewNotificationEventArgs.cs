// Stands in for the host framework's Siemens.Automation.FrameApplication.Portal event data PortalViewNotificationEventArgs, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.Portal
{
    public class PortalViewNotificationEventArgs : System.EventArgs
    {
        public PortalViewNotificationEventArgs(PortalNotification portalNotification, object notifyObject)
        {
            CurrentPortalNotification = portalNotification;
            NotifyObject = notifyObject;
        }

        /// <summary>What the view tells the portal to do.</summary>
        public PortalNotification CurrentPortalNotification { get; }

        /// <summary>The object the notification is about (e.g. the command that creates a block), or null.</summary>
        public object NotifyObject { get; }
    }
}
