using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications.Subscriptions
{
  /// <summary>
  /// Represents a subscription for changes in in block interface changes.
  /// </summary>
  internal sealed class BlockInterfaceSubscription : Subscription<int, BlockInterfaceChangeType, IMemberChanges>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="BlockInterfaceSubscription"/> class.
    /// </summary>
    /// <param name="notificationHandler">The notification action method.</param>
    /// <param name="notificationBehavior">The behavior of the notification callback.</param>
    public BlockInterfaceSubscription(System.Action<ISubscription<int>, NotificationType, BlockInterfaceChangeType, IMemberChanges> notificationHandler,
                         NotificationBehavior notificationBehavior)
      : base(notificationHandler, notificationBehavior, 20)
    {
    }
  }
}
