/*
 * Serves as the INotificationService that InterfaceCommonFactory.CreateNotificationService returns
 * when a core object's context offers none. Every SubscribeNotification overload ignores its
 * arguments and returns the default NotificationId, and UnsubscribeNotification does nothing.
 * Callers can therefore subscribe and unsubscribe without checking for null, but no model change
 * handler is ever called.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation
{
    /// <summary>
    /// Notifications are disabled, so we have a implementation of an notification service, that does nothing.
    /// </summary>
    class DisabledNotificationService : INotificationService
    {
        /// <summary>
        /// @copydoc Siemens.Automation.ObjectFrame.Notification.INotificationService.SubscribeNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType, Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes, ICoreObjectCollection, Siemens.Automation.ObjectFrame.Notification.ModelChangedNotificationHandler)
        /// </summary>
        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObjectCollection coreObjectCollection, ModelChangedNotificationHandler notificationHandler)
        {
            // The handler is neither kept nor invoked, and the returned id is the type's default,
            // so every subscription made through this service gets the same id.
            return default(NotificationId);
        }

        /// <summary>
        /// @copydoc Siemens.Automation.ObjectFrame.Notification.INotificationService.SubscribeNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType, Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes, Siemens.Automation.ObjectFrame.ICoreObject, Siemens.Automation.ObjectFrame.Notification.ModelChangedNotificationHandler)
        /// </summary>
        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, ICoreObject coreObject, ModelChangedNotificationHandler notificationHandler)
        {
            // As with the collection overload, a subscription on a single core object registers
            // nothing.
            return default(NotificationId);
        }

        /// <summary>
        /// @copydoc Siemens.Automation.ObjectFrame.Notification.INotificationService.SubscribeNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType, Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes, Siemens.Automation.ObjectFrame.Meta.TypeId, Siemens.Automation.ObjectFrame.Notification.ModelChangedNotificationHandler)
        /// </summary>
        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, TypeId typeId, ModelChangedNotificationHandler notificationHandler)
        {
            // Subscribing by type id registers nothing either, so no change to objects of that
            // type reaches the handler.
            return default(NotificationId);
        }

        /// <summary>
        /// @copydoc Siemens.Automation.ObjectFrame.Notification.INotificationService.SubscribeNotification(Siemens.Automation.ObjectFrame.Notification.NotificationType, Siemens.Automation.ObjectFrame.Notification.ModelChangeTypes, System.Collections.Generic.IEnumerable{Siemens.Automation.ObjectFrame.Meta.TypeId}, Siemens.Automation.ObjectFrame.Notification.ModelChangedNotificationHandler)
        /// </summary>
        public NotificationId SubscribeNotification(NotificationType notificationType, ModelChangeTypes changesOfInterest, IEnumerable<TypeId> typeIds, ModelChangedNotificationHandler notificationHandler)
        {
            // The id list is never enumerated, so an empty or null list returns the same default
            // id without error.
            return default(NotificationId);
        }

        /// <summary>
        /// @copydoc Siemens.Automation.ObjectFrame.Notification.INotificationService.UnsubscribeNotification(Siemens.Automation.ObjectFrame.Notification.NotificationId)
        /// </summary>
        public void UnsubscribeNotification(NotificationId notificationId)
        {
            // This is fine, we are doing nothing.
        }
    }
}
