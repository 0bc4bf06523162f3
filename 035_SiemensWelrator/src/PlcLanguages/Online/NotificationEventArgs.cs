using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Online
{
  /// <summary>
  /// Defines the event arguments for <see cref="INotificationIndicator.Notification"/>.
  /// </summary>
  [PublicUse]
  public sealed class NotificationEventArgs : EventArgs
  {
    /// <summary>
    /// Gets the type of notification.
    /// </summary>
    public NotificationType NotificationType { get; private set; }
    
    /// <summary>
    /// Gets a reference to the absolute core object for which the notification is generated.
    /// </summary>
    public ICoreObject Target { get; private set; }

    /// <summary>
    /// indicates, when this notification should be shown.
    /// </summary>
    public bool Started { get; private set; }

    /// <summary>
    /// Indicates, when the indication should be removed again.
    /// </summary>
    public bool Finished
    {
      // This is always the opposite of Started, so one instance signals either showing or
      // removing, never both.
      get { return !Started; }
    }

    /// <summary>
    /// Constructs a new instance of <c>NotificationEventArgs</c>.
    /// </summary>
    /// <param name="notificationType">The type of notification.</param>
    /// <param name="target">The absolute core object for which the notification is generated.</param>
    /// <param name="started">Indicates when the notification should bei indicated for the specified target.</param>
    public NotificationEventArgs(NotificationType notificationType, ICoreObject target, bool started)
    {
      this.NotificationType = notificationType;
      this.Target = target;
      // A single flag holds both the start and finish states.
      this.Started = started;
    }
  }
}
