using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Services.Notifications
{
  /// <summary>
  /// Wrapper class to store the notification type and notifications changes.
  /// </summary>
  /// <typeparam name="TChangeTypes">The enumeration of the change types.</typeparam>
  /// <typeparam name="TChanges">The notification changes type.</typeparam>
  internal class NotificationData<TChangeTypes, TChanges>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="NotificationData{TChangeTypes, TChanges}"/> class.
    /// </summary>
    public NotificationData()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NotificationData{TChangeTypes, TChanges}"/> class.
    /// </summary>
    /// <param name="notificationType">Type of the notification.</param>
    /// <param name="changeTypes">Type of the changes.</param>
    /// <param name="changes">The changes.</param>
    public NotificationData(NotificationType notificationType, TChangeTypes changeTypes, TChanges changes)
    {
      // This is a plain holder with settable properties. The parameterless constructor leaves
      // ChangeTypes and Changes at their type defaults, for example null for reference types.
      NotificationType = notificationType;
      ChangeTypes = changeTypes;
      Changes = changes;
    }

    /// <summary>
    /// Gets or sets the type of the notification.
    /// </summary>
    internal NotificationType NotificationType { get; set; }

    /// <summary>
    /// Gets or sets the type of the change.
    /// </summary>
    internal TChangeTypes ChangeTypes { get; set; }

    /// <summary>
    /// Gets or sets the changes.
    /// </summary>
    internal TChanges Changes { get; set; }
  }
}
