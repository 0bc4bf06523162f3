/*
 * Holds one consumer's interest in consequence notifications and decides for each event whether to
 * call it. The notification service creates one object per cookie. On every ident notification it
 * calls InvokeHandler with the combined consequence, which is passed on only when the notification
 * type matches and the flags overlap. The derived type also carries a net id next to the base
 * behaviour.
 */
using System;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.PlcLanguages.SharedServices
{
    internal class CheckConsequenceSubscription
    {
        #region Fields
        private NotificationType m_NotificationType;
        private CheckConsequenceResult m_ConsequecesOfInterest;
        private Action<NotificationType, CheckConsequenceResult, IIdentChanges> m_NotificationHandler;
        private INotificationCookie m_Cookie;

        #endregion Fields

        public INotificationCookie Cookie => m_Cookie;

        public CheckConsequenceSubscription(NotificationType notificationType, CheckConsequenceResult consequencesOfInterest, Action<NotificationType, CheckConsequenceResult, IIdentChanges> notificationHandler, INotificationCookie cookie)
        {
            m_NotificationType = notificationType;
            m_ConsequecesOfInterest = consequencesOfInterest;
            m_NotificationHandler = notificationHandler;
            m_Cookie = cookie;
        }

        public virtual bool ShouldBeNotified(CheckConsequenceResult consequenceResult)
        {
            return true;
        }

        public virtual void InvokeHandler(IIdentChanges identChanges, NotificationType notificationType, CheckConsequenceResult checkConsequence)
        {
            // Every subscription receives all three notification kinds (read, update, updateBL)
            // from the shared block subscription, so events of any other kind are dropped here.
            if (m_NotificationType != notificationType)
            {
                return;
            }

            // The handler fires only when the two masks share at least one set flag, so interest
            // flags A|B with a result carrying B gives a nonzero AND and calls it. Masks with no
            // common flag, or a null handler, skip the call.
            if (m_NotificationHandler != null && (long)(m_ConsequecesOfInterest & checkConsequence) > 0)
            {
                m_NotificationHandler(m_NotificationType, checkConsequence, identChanges);
            }
        }
    }

    internal class CheckConsequenceSubscriptionForNet : CheckConsequenceSubscription
    {
        private readonly int m_NetId;

        public CheckConsequenceSubscriptionForNet(NotificationType notificationType, CheckConsequenceResult consequencesOfInterest, int netId, Action<NotificationType, CheckConsequenceResult, IIdentChanges> notificationHandler, INotificationCookie cookie) : base(notificationType, consequencesOfInterest, notificationHandler, cookie)
        {
            m_NetId = netId;
        }

        internal int NetId => m_NetId;
    }
}
