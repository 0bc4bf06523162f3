using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Meta;
using Action = System.Action;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation
{
    /// <summary>
    /// Controls the re-registration of a culture <see cref="IDomainCultureProvider"/>.
    /// </summary>
    /// <remarks>
    /// Instances of this class subscribe to specified persistent domain objects via the <see cref="INotificationService"/>.
    /// Once a new subscribed object is created, the passed register callback will be invoked.
    /// </remarks>
    public sealed class DelayRegisterCultureManager
    {
        private readonly Action                 m_RegisterCallback;
        private readonly INotificationService   m_NotificationService;
        private readonly TypeId[]               m_ObserveObjectCreatedTypeIds;
        private          NotificationId         m_NotificationId;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelayRegisterCultureManager"/> class.
        /// </summary>
        /// <param name="notificationService">The <see cref="INotificationService"/> used to inform about created objects.</param>
        /// <param name="observeObjectCreatedTypeIds">The registration <see cref="TypeId"/> collection for which object creations are to be observed.</param>
        /// <param name="registerCallback">The <see cref="Action"/> to invoke once that callback has been registered.</param>
        /// <exception cref="ArgumentNullException">If one of the passed instances is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">
        ///     If <paramref name="observeObjectCreatedTypeIds"/> does not result in at least one valid <see cref="TypeId"/> value
        ///     after cleansing.
        /// </exception>
        /// <exception cref="InvalidOperationException">If subscription of the given registration <paramref name="notificationService"/> failed.</exception>
        public DelayRegisterCultureManager(
            INotificationService    notificationService,
            IEnumerable<TypeId>     observeObjectCreatedTypeIds,
            Action                  registerCallback)
        {
            if (notificationService == null)
            {
                throw new ArgumentNullException(paramName: nameof(notificationService));
            }

            if (observeObjectCreatedTypeIds == null)
            {
                throw new ArgumentNullException(paramName: nameof(observeObjectCreatedTypeIds));
            }

            // Entries equal to TypeId.InvalidId are dropped before the emptiness check, so a list
            // holding only invalid ids is rejected like an empty one. The filtered array is
            // materialized once, so later changes to the caller's sequence have no effect.
            m_ObserveObjectCreatedTypeIds = observeObjectCreatedTypeIds.Where(a => a != TypeId.InvalidId).ToArray();

            if (m_ObserveObjectCreatedTypeIds.Length == 0)
            {
                throw new ArgumentException("The parameter must have at least one valid element!", paramName: nameof(observeObjectCreatedTypeIds));
            }

            // This null check runs after the type ids are filtered, so a null callback combined
            // with no valid ids surfaces as ArgumentException rather than ArgumentNullException.
            if (registerCallback == null)
            {
                throw new ArgumentNullException(paramName: nameof(registerCallback));
            }

            m_RegisterCallback      = registerCallback;
            m_NotificationService   = notificationService;
            // The subscription is made last, after every argument check, so a throwing constructor
            // never leaves a live subscription behind. Failure is signalled by an invalid id, not
            // by an exception.
            m_NotificationId        = m_NotificationService.SubscribeNotification(
                                        NotificationType.DomainObject,
                                        ModelChangeTypes.ObjectCreated,
                                        m_ObserveObjectCreatedTypeIds,
                                        NotificationHandler);

            if (m_NotificationId == NotificationId.InvalidId)
            {
                throw new InvalidOperationException("Failed to subscribe to object-notification-service!");
            }
        }

        /// <summary>
        /// Unsubscribes from the observed resource.
        /// </summary>
        /// <remarks>
        /// Please note that the object will be invalidated after a call of this method! Do not use any methods or members
        /// of the object after call of this very method.
        /// </remarks>
        public void Shutdown()
        {
            if (m_NotificationId != NotificationId.InvalidId)
            {
                // The field is cleared before unsubscribing, so a notification delivered during or
                // after the unsubscribe call sees an invalid id and skips the callback. A second
                // call to Shutdown does nothing.
                var notificationId = m_NotificationId;
                m_NotificationId = NotificationId.InvalidId;
                m_NotificationService.UnsubscribeNotification(notificationId);
            }
        }

        private void NotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // Due to assumption that we subscribe to very few known object-types only,
            // we do not need to verify objects in question any further.
            if (m_NotificationId != NotificationId.InvalidId)
            {
                m_RegisterCallback();
            }
        }
    }
}
