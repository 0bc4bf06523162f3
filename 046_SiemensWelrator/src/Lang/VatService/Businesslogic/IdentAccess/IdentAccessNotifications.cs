/*
 * Routes ident-manager notifications to at most one client callback pair per channel: the Write
 * channel and the OfflineToOnline channel, which the members call UpdateBL. A Subscribe method
 * stores the client's callbacks, then registers this class's private handlers with the
 * notification service and keeps each returned cookie. When a notification arrives, the handler
 * checks the notification type, the change flags and the payload, pulls merged or changed idents
 * out of the change set, and forwards them to the stored callback. The Unsubscribe methods clear
 * the callbacks and hand every held cookie back to the service. The merged handlers pass their own
 * cookie to GetMergedIdents, so that cookie must be stored before merges can be read.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess
{
    internal sealed class IdentAccessNotifications : IIdentAccessNotifications
    {
        /// <summary>
        /// Client callbacks for the Write channel; both are set together in
        /// SubscribeIdentWriteNotifications and cleared together in
        /// UnsubscribeIdentWriteNotifications, and a non-null value marks the channel as taken.
        /// </summary>
        private IdentsChanged m_OnIdentsChangedWrite;
        private IdentsMerged m_OnIdentsMergedWrite;
        /// <summary>
        /// Client callbacks for the OfflineToOnline channel, with the same paired set and clear
        /// rule as the Write callbacks.
        /// </summary>
        private IdentsChanged m_OnIdentsChangedUpdateBL;
        private IdentsMerged m_OnIdentsMergedUpdateBL;
        /// <summary>
        /// Cookies returned by the service, one for each registration: four for OfflineToOnline and
        /// two for Write; null means not registered, and each is passed back to the service on
        /// unsubscribe.
        /// </summary>
        private IIdentManagerCookie m_IdentsMergedUpdateBLNotificationId;
        private IIdentManagerCookie m_IdentsChangedUpdateBLNotificationId;
        private IIdentManagerCookie m_IdentsCreatedUpdateBLNotificationId;
        private IIdentManagerCookie m_IdentsDeletedUpdateBLNotificationId;
        private IIdentManagerCookie m_IdentsMergedWriteNotificationId;
        private IIdentManagerCookie m_IdentsChangedWriteNotificationId;

        /// <summary>
        /// Notification service that issues every cookie held here and receives them back on
        /// unsubscribe.
        /// </summary>
        private INotificationServiceIdent m_IdentMangerNotificationService;

        public IdentAccessNotifications(INotificationServiceIdent identMangerNotificationService)
        {
            m_IdentMangerNotificationService = identMangerNotificationService;
        }

        /// <summary>
        /// True only when both Write cookies are held; it ignores the callback fields and the
        /// OfflineToOnline registrations.
        /// </summary>
        public bool HasSignedInIdentWriteNotifications
        {
            get { return m_IdentsMergedWriteNotificationId != null && m_IdentsChangedWriteNotificationId != null; }
        }

        public void SubscribeIdentWriteNotifications(IdentsChanged onIdentsChanged, IdentsMerged onIdentsMerged)
        {
            if (onIdentsChanged == null)
            {
                throw new ArgumentNullException(nameof(onIdentsChanged));
            }

            if (onIdentsMerged == null)
            {
                throw new ArgumentNullException(nameof(onIdentsMerged));
            }

            // Only one client is allowed: a second subscribe without an unsubscribe in between
            // throws VatServiceException. The null arguments were rejected earlier, so a failed
            // call never leaves just one callback stored.
            if (m_OnIdentsChangedWrite != null)
            {
                throw new VatServiceException($"SignInIdentWriteEvents already signed in for {nameof(m_OnIdentsChangedWrite)}, there is only one client allowed.");
            }

            if (m_OnIdentsMergedWrite != null)
            {
                throw new VatServiceException($"SignInIdentWriteEvents already signed in for {nameof(m_OnIdentsMergedWrite)}, there is only one client allowed.");
            }

            // The callbacks are stored before the service registrations, so the handlers find them
            // set from the first notification on.
            m_OnIdentsChangedWrite = onIdentsChanged;
            m_OnIdentsMergedWrite = onIdentsMerged;

            // A registration is made only when no cookie is held, so an existing registration is
            // reused rather than doubled.
            if (m_IdentsMergedWriteNotificationId == null)
            {
                m_IdentsMergedWriteNotificationId = m_IdentMangerNotificationService.SubscribeForIdentsOfParent(
                    NotificationType.Write, IdentChangeTypes.MergedIdents, OnIdentsMergedWrite);
            }

            if (m_IdentsChangedWriteNotificationId == null)
            {
                // This registration asks for all change types, so OnIdentsChangedWrite receives
                // whatever flag combination the service reports and passes it on unchanged.
                m_IdentsChangedWriteNotificationId = m_IdentMangerNotificationService.SubscribeForIdentsOfParent(
                    NotificationType.Write, IdentChangeTypes.All, OnIdentsChangedWrite);
            }
        }

        public void SubscribeIdentUpdateBLNotifications(IdentsChanged onIdentsChanged, IdentsMerged onIdentsMerged)
        {
            if (onIdentsChanged == null)
            {
                throw new ArgumentNullException(nameof(onIdentsChanged));
            }

            if (onIdentsMerged == null)
            {
                throw new ArgumentNullException(nameof(onIdentsMerged));
            }

            if (m_OnIdentsChangedUpdateBL != null)
            {
                throw new VatServiceException($"SignInIdentUpdateBLEvents already signed in for {nameof(m_OnIdentsChangedUpdateBL)}, there is only one client allowed.");
            }

            if (m_OnIdentsMergedUpdateBL != null)
            {
                throw new VatServiceException($"SignInIdentUpdateBLEvents already signed in for {nameof(m_OnIdentsMergedUpdateBL)}, there is only one client allowed.");
            }

            m_OnIdentsChangedUpdateBL = onIdentsChanged;
            m_OnIdentsMergedUpdateBL = onIdentsMerged;

            // Four registrations on the OfflineToOnline channel: merges go to
            // OnIdentsMergedUpdateBL, and the All, CreatedIdents and DeletedIdents registrations
            // all share OnIdentsChangedUpdateBL. Each keeps its own cookie so that each can be
            // released.
            if (m_IdentsMergedUpdateBLNotificationId == null)
            {
                m_IdentsMergedUpdateBLNotificationId = m_IdentMangerNotificationService.SubscribeForIdentsOfParent(
                    NotificationType.OfflineToOnline, IdentChangeTypes.MergedIdents, OnIdentsMergedUpdateBL);
            }

            if (m_IdentsChangedUpdateBLNotificationId == null)
            {
                m_IdentsChangedUpdateBLNotificationId = m_IdentMangerNotificationService.SubscribeForIdentsOfParent(
                    NotificationType.OfflineToOnline, IdentChangeTypes.All, OnIdentsChangedUpdateBL);
            }

            if (m_IdentsCreatedUpdateBLNotificationId == null)
            {
                m_IdentsCreatedUpdateBLNotificationId = m_IdentMangerNotificationService.SubscribeForIdentsOfParent(
                    NotificationType.OfflineToOnline, IdentChangeTypes.CreatedIdents, OnIdentsChangedUpdateBL);
            }

            if (m_IdentsDeletedUpdateBLNotificationId == null)
            {
                m_IdentsDeletedUpdateBLNotificationId = m_IdentMangerNotificationService.SubscribeForIdentsOfParent(
                    NotificationType.OfflineToOnline, IdentChangeTypes.DeletedIdents, OnIdentsChangedUpdateBL);
            }
        }

        /// <summary>
        /// The callbacks are cleared first, so a notification that still arrives finds a null
        /// callback and the handler's ?.Invoke does nothing. Each cookie is checked before release,
        /// so repeated calls, or a call with no earlier subscribe, do no harm.
        /// </summary>
        public void UnsubscribeIdentWriteNotifications()
        {
            m_OnIdentsChangedWrite = null;
            m_OnIdentsMergedWrite = null;

            if (m_IdentsMergedWriteNotificationId != null)
            {
                m_IdentMangerNotificationService.UnsubscribeNotification(m_IdentsMergedWriteNotificationId);
                m_IdentsMergedWriteNotificationId = null;
            }

            if (m_IdentsChangedWriteNotificationId != null)
            {
                m_IdentMangerNotificationService.UnsubscribeNotification(m_IdentsChangedWriteNotificationId);
                m_IdentsChangedWriteNotificationId = null;
            }
        }

        /// <summary>
        /// Releases all four OfflineToOnline cookies, using the same clear-first order and null
        /// checks as the Write unsubscribe.
        /// </summary>
        public void UnsubscribeIdentUpdateBLNotifications()
        {
            m_OnIdentsChangedUpdateBL = null;
            m_OnIdentsMergedUpdateBL = null;

            if (m_IdentsMergedUpdateBLNotificationId != null)
            {
                m_IdentMangerNotificationService.UnsubscribeNotification(m_IdentsMergedUpdateBLNotificationId);
                m_IdentsMergedUpdateBLNotificationId = null;
            }

            if (m_IdentsChangedUpdateBLNotificationId != null)
            {
                m_IdentMangerNotificationService.UnsubscribeNotification(m_IdentsChangedUpdateBLNotificationId);
                m_IdentsChangedUpdateBLNotificationId = null;
            }

            if (m_IdentsCreatedUpdateBLNotificationId != null)
            {
                m_IdentMangerNotificationService.UnsubscribeNotification(m_IdentsCreatedUpdateBLNotificationId);
                m_IdentsCreatedUpdateBLNotificationId = null;
            }

            if (m_IdentsDeletedUpdateBLNotificationId != null)
            {
                m_IdentMangerNotificationService.UnsubscribeNotification(m_IdentsDeletedUpdateBLNotificationId);
                m_IdentsDeletedUpdateBLNotificationId = null;
            }
        }

        /// <summary>
        /// Runs only for Write notifications whose flags include MergedIdents. The test is bitwise,
        /// so a combined value such as MergedIdents together with CreatedIdents passes, while a
        /// value lacking the merge bit throws VatServiceInvalidOperationException.
        /// </summary>
        internal void OnIdentsMergedWrite(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
        {
            if (notificationType != NotificationType.Write)
            {
                throw new VatServiceInvalidOperationException($"{nameof(OnIdentsMergedWrite)} cannot be executed for NotificationType {notificationType.ToString()}.");
            }

            if ((identChangeTypes & IdentChangeTypes.MergedIdents) == 0)
            {
                throw new VatServiceInvalidOperationException($"{nameof(OnIdentsMergedWrite)} cannot be executed for IdentChangeTypes {identChangeTypes.ToString()}.");
            }

            if (identChanges == null)
            {
                throw new ArgumentNullException(nameof(identChanges), $"{nameof(OnIdentsMergedWrite)} cannot be executed of the argument 'identChanges' is null.");
            }

            // Reads the merges for this handler's own Write registration by its cookie; a null
            // result means nothing to forward, and the callback is not called.
            IEnumerable<MergedIdents> mergedIdents = identChanges.GetMergedIdents(m_IdentsMergedWriteNotificationId);
            if (mergedIdents == null)
            {
                return;
            }

            m_OnIdentsMergedWrite?.Invoke(mergedIdents);
        }

        /// <summary>
        /// Unlike the merged handler, this one does not check the change flags. It passes them to
        /// GetChangedIdents and on to the callback, so the client learns which kind of change the
        /// ids belong to.
        /// </summary>
        internal void OnIdentsChangedWrite(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
        {
            if (notificationType != NotificationType.Write)
            {
                throw new VatServiceInvalidOperationException($"{nameof(OnIdentsChangedWrite)} cannot be executed for NotificationType {notificationType.ToString()}.");
            }

            if (identChanges == null)
            {
                throw new ArgumentNullException(nameof(identChanges), $"{nameof(OnIdentsChangedWrite)} cannot be executed of the argument 'identChanges' is null.");
            }

            IEnumerable<Int32> changedIdents = identChanges.GetChangedIdents(identChangeTypes);
            if (changedIdents == null)
            {
                return;
            }

            m_OnIdentsChangedWrite?.Invoke(changedIdents, identChangeTypes);
        }

        /// <summary>
        /// The OfflineToOnline counterpart of OnIdentsMergedWrite: it rejects other notification
        /// types and values without the MergedIdents bit, and reads merges with the OfflineToOnline
        /// merge cookie.
        /// </summary>
        private void OnIdentsMergedUpdateBL(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
        {
            if (notificationType != NotificationType.OfflineToOnline)
            {
                throw new VatServiceInvalidOperationException($"{nameof(OnIdentsMergedUpdateBL)} cannot be executed for NotificationType {notificationType.ToString()}.");
            }

            if ((identChangeTypes & IdentChangeTypes.MergedIdents) == 0)
            {
                throw new VatServiceInvalidOperationException($"{nameof(OnIdentsMergedUpdateBL)} cannot be executed for IdentChangeTypes {identChangeTypes.ToString()}.");
            }

            if (identChanges == null)
            {
                throw new ArgumentNullException(nameof(identChanges), $"{nameof(OnIdentsMergedUpdateBL)} cannot be executed of the argument 'identChanges' is null.");
            }

            IEnumerable<MergedIdents> mergedIdents = identChanges.GetMergedIdents(m_IdentsMergedUpdateBLNotificationId);
            if (mergedIdents == null)
            {
                return;
            }

            m_OnIdentsMergedUpdateBL?.Invoke(mergedIdents);
        }

        /// <summary>
        /// Shared by the All, CreatedIdents and DeletedIdents registrations, so the forwarded
        /// identChangeTypes is the client's only way to tell which registration fired.
        /// </summary>
        private void OnIdentsChangedUpdateBL(NotificationType notificationType, IdentChangeTypes identChangeTypes, IIdentChanges identChanges)
        {
            if (notificationType != NotificationType.OfflineToOnline)
            {
                throw new VatServiceInvalidOperationException($"OnIdentChangedUpdateBL cannot be executed for NotificationType {notificationType.ToString()}.");
            }

            if (identChanges == null)
            {
                throw new ArgumentNullException(nameof(identChanges), "OnIdentChangedUpdateBL cannot be executed of the argument 'identChanges' is null.");
            }

            IEnumerable<Int32> changedIdents = identChanges.GetChangedIdents(identChangeTypes);
            if (changedIdents == null)
            {
                return;
            }

            // If UnsubscribeIdentUpdateBLNotifications ran before this notification arrived, the
            // callback is null and the ids are dropped.
            m_OnIdentsChangedUpdateBL?.Invoke(changedIdents, identChangeTypes);
        }
    }

    /// <summary>
    /// No-op implementation: the property always reports false and the subscribe methods discard
    /// their callbacks, so a client using it never receives a notification.
    /// VirtualIdentAccessFactory passes it to every VirtualIdentAccess it builds.
    /// </summary>
    internal sealed class IdentAccessNotificationsDummy : IIdentAccessNotifications
    {
        public bool HasSignedInIdentWriteNotifications
        {
            get { return false; }
        }

        public void SubscribeIdentWriteNotifications(IdentsChanged onIdentsChanged, IdentsMerged onIdentsMerged)
        {
        }

        public void SubscribeIdentUpdateBLNotifications(IdentsChanged onIdentsChanged, IdentsMerged onIdentsMerged)
        {
        }

        public void UnsubscribeIdentWriteNotifications()
        {
        }

        public void UnsubscribeIdentUpdateBLNotifications()
        {
        }
    }
}
