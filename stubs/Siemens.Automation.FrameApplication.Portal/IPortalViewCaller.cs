// Stands in for the host framework's Siemens.Automation.FrameApplication.Portal interface IPortalViewCaller, as the PLC languages name it.
using System;
namespace Siemens.Automation.FrameApplication.Portal
{
    public interface IPortalViewCaller
    {
        event EventHandler<PortalViewNotificationEventArgs> Notify;
    }
}
