using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// Notifies of the creation and deletion of instruction proxy objects; a subscription is created per notification type.
    /// </summary>
    public interface IInstructionProxyNotificationService
    {
        IInstructionProxySubscription CreateSubscription(NotificationType notificationType);
    }
}
