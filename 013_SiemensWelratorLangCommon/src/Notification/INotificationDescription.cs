using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     Defines a component that defines the type of notification.
    /// </summary>
    [PublicUse]
    public interface INotificationDescription
    {
        /// <summary>
        ///     Gets the type of the notification.
        /// </summary>
        NotificationType NotificationType { get; }

        /// <summary>
        ///     Gets a value indicating whether object is flagged as created.
        /// </summary>
        bool ObjectCreated { get; }

        /// <summary>
        ///     Gets a value indicating whether object is flagged as deleted.
        /// </summary>
        bool ObjectDeleted { get; }

        /// <summary>
        ///     Gets a value indicating whether object is flagged as trefChanged.
        /// </summary>
        bool IsTRef { get; }
    }
}
