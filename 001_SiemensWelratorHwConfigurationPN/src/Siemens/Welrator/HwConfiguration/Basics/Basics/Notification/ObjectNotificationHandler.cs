using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>Called with the changes of a hardware object, in the hardware configuration's form.</summary>
    public delegate void ObjectNotificationHandler(NotificationType notificationType, IObjectChangesHwcn objectChanges);
}
