/*
 * Subscribers register here for block interface changes and get back an int, the same type
 * UnsubscribeNotification takes to end the subscription.
 */
namespace Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications
{
  using System;

  public interface IBlockInterfaceNotificationService
  {
    /// <summary>
    /// changesOfInterest is a [Flags] value, so kinds combine: NameChange | TypeChange gives 4096 |
    /// 8192 = 12288.
    /// </summary>
    int SubscribeInterface(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType, BlockInterfaceChangeType changesOfInterest, Action<Siemens.Automation.ObjectFrame.Notification.NotificationType, BlockInterfaceChangeType, IMemberChanges> notificationHandler);

    void UnsubscribeNotification(int notificationId);
  }
}
