/*
 * Wraps one global notification for subscribers: its notification type, its extended change types,
 * the internal change set and the ident manager it came from. Queries made without a cookie go
 * straight to the change set. Queries made with a cookie first check that the cookie's
 * subscription has the same notification type as this notification. If it does not, they return an
 * empty sequence rather than the changes. One instance is built per propagation and handed to
 * every notified subscription.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
    internal class GlobalIdentChanges : IGlobalIdentChanges
    {
        private readonly NotificationType m_NotificationType;
        private readonly ExtendedIdentChangeTypes m_ExtendedIdentChangeTypes;
        /// <summary>
        /// The change set that every query delegates to; this class only filters and forwards.
        /// </summary>
        private readonly IIdentChangesInternal m_IdentChanges;
        private readonly IIdentManagerExternal m_IdentManager;

        internal GlobalIdentChanges(NotificationType notificationType, ExtendedIdentChangeTypes extendedChangeTypes, IIdentChangesInternal identChanges, IIdentManagerExternal accordingIdentManager)
        {
            m_NotificationType = notificationType;
            m_ExtendedIdentChangeTypes = extendedChangeTypes;
            m_IdentChanges = identChanges;
            m_IdentManager = accordingIdentManager;
        }

        internal NotificationType NotificationType
        {
            get { return m_NotificationType; }
        }

        internal ExtendedIdentChangeTypes ExtendedChangeTypes
        {
            get { return m_ExtendedIdentChangeTypes; }
        }

        internal IIdentManagerExternal AccordingIdentManager
        {
            get { return m_IdentManager; }
        }

        public IIdentManagerExternal GetAccordingIdentManager()
        {
            return m_IdentManager;
        }

        /// <summary>
        /// Unfiltered variant: the caller picks the change types, and no subscription check is
        /// made.
        /// </summary>
        public IEnumerable<int> GetChangedIdents(ExtendedIdentChangeTypes extendedChangeTypes)
        {
            return m_IdentChanges.GetChangedIdents(extendedChangeTypes);
        }

        public IEnumerable<int> GetChangedIdents(IIdentManagerNotificationCookie cookie)
        {
            if (IsCorrectSubscription(cookie))
            {
                // Filters by the subscription's own ExtendedChangesOfInterest, not by the change
                // types stored for this notification. For example, a subscription interested only
                // in deletions gets only deleted ref ids even if the notification also carries
                // renames.
                ExtendedIdentChangeTypes changesOfInterest = ((IdentManagerNotificationCookie)cookie).Subscription.ExtendedChangesOfInterest;
                return m_IdentChanges.GetChangedIdents(changesOfInterest);
            }
            else
            {
                // An empty sequence instead of null lets a handler enumerate the result without a
                // null check when the cookie belongs to another notification type.
                return Enumerable.Empty<int>();
            }
        }

        public ExtendedIdentChangeTypes GetExtendedChangeTypes(int refId)
        {
            return m_IdentChanges.GetExtendedChangeTypes(refId);
        }

        public IEnumerable<DOLExternal.Notification.MergedIdents> GetMergedIdents(IIdentManagerNotificationCookie cookie)
        {
            if (IsCorrectSubscription(cookie))
            {
                // Merged idents are selected by this notification's type only; the subscription's
                // change interests play no part here.
                return m_IdentChanges.GetMergedIdents(m_NotificationType);
            }
            else
            {
                return Enumerable.Empty<DOLExternal.Notification.MergedIdents>();
            }
        }

        private bool IsCorrectSubscription(IIdentManagerNotificationCookie cookie)
        {
            // The cookie is cast to the concrete IdentManagerNotificationCookie to reach its
            // subscription, so a cookie of any other implementation throws InvalidCastException.
            if (((IdentManagerNotificationCookie)cookie).Subscription.NotificationType != m_NotificationType)
            {
                return false;
            }
            return true;
        }
    }
}
