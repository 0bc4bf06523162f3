using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>Hears of the changes of a hardware object a subscription of the facade was made for.</summary>
    public delegate void HwcnNotificationHandler(NotificationType notificationType, IObjectChangesHwcn objectChanges);
}
