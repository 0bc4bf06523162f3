using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The notification service of the IPI targets: subscriptions to the creation, deletion and
    /// attribute changes of the instances and type references of the targets, per kind of
    /// notification (write, update of the business logic, undo/redo).
    /// </summary>
    public interface ITargetNotificationService
    {
        ITargetSubscription CreateSubscription(NotificationType notificationType);
    }
}
