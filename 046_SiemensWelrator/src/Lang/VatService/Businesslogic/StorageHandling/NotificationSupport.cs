using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling
{
    /// <summary>
    /// Class NotificationSupport.
    /// </summary>
    internal class NotificationSupport
    {
        /// <summary>
        /// Loads the NotificationService for the given CoreObject.
        /// </summary>
        /// <param name="coreObject">The CoreObject.</param>
        /// <returns>The NotificationService for the CoreObject.</returns>
        /// <exception cref="System.ArgumentNullException">coreObject</exception>
        /// <exception cref="System.ArgumentException">Cannot accedd persistence of CoreObject  + coreObject.Id.ToString()</exception>
        internal static INotificationService LoadNotificationServiceFor(ICoreObject coreObject)
        {
            // Null is rejected here, while the sign-in and sign-out methods treat a null object as
            // having nothing to do.
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            if (coreObject.Persistence == null)
            {
                // Without persistence there is nowhere to get the service from, so this is
                // reported as a bad argument.
                throw new ArgumentException("Cannot accedd persistence of CoreObject " + coreObject.Id, nameof(coreObject));
            }

            // The cast returns null when the service is missing or of another type; callers turn
            // that into a VatServiceException.
            return coreObject.Persistence.GetService(typeof (INotificationService)) as INotificationService;
        }


        /// <summary>
        /// Subscribe the given ModelChangedNotificationHandler for the specified CoreObject.
        /// </summary>
        /// <param name="coreObject">The CoreObject.</param>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="modelChangeTypes">The model change types.</param>
        /// <param name="notificationHandler">The notification handler.</param>
        /// <returns>Id of the subscription.</returns>
        /// <exception cref="VatServiceException">Cannot load NotificationService for CoreObject  + coreObject.Id.ToString()</exception>
        internal static NotificationId SignInNotificationsFor(ICoreObject coreObject, NotificationType notificationType, ModelChangeTypes modelChangeTypes, ModelChangedNotificationHandler notificationHandler)
        {
            // A null object gives the invalid id instead of throwing, so the caller can sign out
            // later without a check.
            if (coreObject == null)
            {
                return NotificationId.InvalidId;
            }

            INotificationService notificationService = LoadNotificationServiceFor(coreObject);

            if (notificationService == null)
            {
                throw new VatServiceException("Cannot load NotificationService for CoreObject " + coreObject.Id);
            }
            return notificationService.SubscribeNotification(notificationType, modelChangeTypes, coreObject, notificationHandler);
        }

        /// <summary>
        /// Sign out the CoreObject for notification.
        /// </summary>
        /// <param name="coreObject">The CoreObject.</param>
        /// <param name="notificationId">The notification identifier.</param>
        /// <exception cref="VatServiceException">Cannot load NotificationService for CoreObject  + coreObject.Id.ToString()</exception>
        internal static void SignOutNotificationsFor(ICoreObject coreObject, NotificationId notificationId)
        {
            if (coreObject == null)
            {
                // Mirrors sign-in: a null object was never subscribed, so there is nothing to
                // remove.
                return;
            }

            INotificationService notificationService = LoadNotificationServiceFor(coreObject);

            if (notificationService == null)
            {
                throw new VatServiceException("Cannot load NotificationService for CoreObject " + coreObject.Id);
            }

            notificationService.UnsubscribeNotification(notificationId);
        }
    }
}
