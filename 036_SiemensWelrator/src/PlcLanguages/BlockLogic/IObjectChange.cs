using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Describes the change of a single object.
    /// </summary>
    /// <typeparam name="T">The type of the changed object.</typeparam>
    public interface IObjectChange<out T>
    {
        /// <summary>
        /// Gets the notification type of the change.
        /// </summary>
        NotificationType NotificationType { get; }

        /// <summary>
        /// Gets the description of the changes.
        /// </summary>
        INotificationDescription Changes { get; }

        /// <summary>
        /// Gets the changed object.
        /// </summary>
        T ChangedObject { get; }
    }
}
