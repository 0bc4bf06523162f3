using System;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation
{
    /// <summary>
    /// As a standard container class for notification subscription data.
    /// </summary>
    public struct NotificationSubscriptionData
    {
        private INotificationService    notificationService;
        private NotificationId          notificationID;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationSubscriptionData"/> struct.
        /// </summary>
        /// <param name="notificationService">The <see cref="INotificationService"/>.</param>
        /// <param name="notificationID">The <see cref="NotificationId"/>.</param>
        /// <exception cref="ArgumentNullException">If the input parameter <paramref name="notificationService"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">If the input <paramref name="notificationID"/> is <see cref="NotificationId.InvalidId"/>.</exception>
        public NotificationSubscriptionData(INotificationService notificationService, NotificationId notificationID)
        {
            if (notificationService == null)
            {
                throw new ArgumentNullException(nameof(notificationService), "The parameter must not be NULL!");
            }

            // An invalid id is rejected here, so any constructed instance holds a live
            // subscription. Only a default-constructed value is inactive.
            if (notificationID == NotificationId.InvalidId)
            {
                throw new ArgumentException("A valid NotificationID is required!", nameof(notificationID));
            }

            this.notificationService    = notificationService;
            this.notificationID         = notificationID;
        }

        /// <summary>
        /// Gets the <see cref="NotificationId"/>.
        /// </summary>
        public NotificationId NotificationID => notificationID;

        /// <summary>
        /// Gets the <see cref="INotificationService"/>.
        /// </summary>
        public INotificationService NotificationService => notificationService;

        /// <summary>
        /// Gets a value indicating whether the subscription is active.
        /// </summary>
        /// <value>
        ///     <c>true</c> if data is valid else <c>false</c>.
        /// </value>
        public bool IsSubscriptionActive => notificationService != null;

        /// <summary>
        /// Unsubscribes from the notification service and resets all contained fields.
        /// </summary>
        /// <returns>
        ///     A new instance of <see cref="NotificationSubscriptionData"/> that contains no inialized data.
        /// </returns>
        /// <remarks>
        /// After call of this method the instance of <see cref="NotificationSubscriptionData"/> is marked as invalid.
        /// </remarks>
        public NotificationSubscriptionData Unsubscribe()
        {
            // Being a struct, only this copy is reset. Other copies still hold the service and id,
            // and calling Unsubscribe on them unsubscribes the same id a second time. Callers
            // should assign the returned empty value back to their field.
            if (notificationService != null)
            {
                notificationService.UnsubscribeNotification(notificationID);
                notificationID       = NotificationId.InvalidId;
                notificationService  = null;
            }

            return new NotificationSubscriptionData();
        }
    }
}
