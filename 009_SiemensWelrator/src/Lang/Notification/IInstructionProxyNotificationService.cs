using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// Creates subscriptions to the creation and deletion of instruction proxy objects.
    /// </summary>
    public interface IInstructionProxyNotificationService
    {
        IInstructionProxySubscription CreateSubscription(NotificationType notificationType);
    }
}
