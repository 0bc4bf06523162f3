using System;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// Interface for a class that handles the notification of units and unit elements.
  /// </summary>
  public interface ISplSwUnitNotificationProvider
  {
    /// <summary>
    /// Subscribes to changes of any kind.
    /// </summary>
    /// <returns>Token to cancel subscription</returns>
    IDisposable Subscribe(NotificationType notificationType, SplSwUnitChangeType changesOfInterest, Action<SplSwUnitEventArgs> notificationHandler);

    /// <summary>
    /// Helper query whether any subscriptions exist.
    /// </summary>
    bool HasSubscriptions { get; }
  }
}
