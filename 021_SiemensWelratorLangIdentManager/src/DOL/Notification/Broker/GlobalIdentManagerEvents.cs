/*
 * Keeps the registry of global ident subscriptions, keyed by ids drawn from a RefIdProvider, and
 * fans each notification out to them. Attach creates the dictionary and the id provider, and
 * Detach clears them. Subscribing and unsubscribing therefore need Attach to have run first, and
 * after Detach they reach a null dictionary until the next Attach. PropagateNotification builds
 * one GlobalIdentChanges per call and offers it to every registered subscription. Each
 * subscription then decides through ShouldBeNotified whether its handler runs.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities.Errorhandling;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOL.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{
    internal class GlobalIdentManagerEvents : DlcBase, IGlobalIdentManagerEvents, IGlobalIdentManagerEventsInternal
    {
        private IDictionary<int, IdentSubscriptionGlobal> m_IdentSubscriptions;
        private RefIdProvider m_IdProvider;
        private bool m_HasSubscriptions;

        public IIdentManagerNotificationCookie SubscribeForIdents(NotificationType notificationType, ExtendedIdentChangeTypes changesOfInterest, Action<NotificationType, ExtendedIdentChangeTypes, IGlobalIdentChanges> notificationHandler)
        {
            // The provider was created in Attach with SubscriptionExists as its callback, so it
            // can consult this registry when handing out an id.
            int newId = m_IdProvider.GetNewRefId();
            IdentSubscriptionGlobal subscription = new IdentSubscriptionGlobal(notificationType, changesOfInterest, notificationHandler, newId, this);
            // Dictionary.Add throws ArgumentException if the id is already a key, so a duplicate
            // id fails here instead of overwriting a subscription.
            m_IdentSubscriptions.Add(newId, subscription);

            // Set on the first subscription; Unsubscribe clears it again once the dictionary is
            // empty.
            if (!m_HasSubscriptions)
            {
                m_HasSubscriptions = true;
            }

            return subscription.Cookie;
        }

        public void PropagateNotification(NotificationType notificationType, ExtendedIdentChangeTypes extendedChangeTypes, IIdentChangesInternal identChanges, IIdentManagerExternal accordingIdentManager)
        {
            // Returns early when no one is subscribed, so no GlobalIdentChanges is allocated and
            // the change set is not touched.
            if (!HasSubscriptions)
            {
                return;
            }

            // One shared instance for all subscriptions; each handler filters it further through
            // its own cookie.
            GlobalIdentChanges globalIdentChanges = new GlobalIdentChanges(notificationType, extendedChangeTypes, identChanges, accordingIdentManager);

            // Handlers run inside this loop. The loop walks a copy of the subscriptions, so a
            // handler may subscribe or unsubscribe during the call.
            foreach (IdentSubscriptionGlobal subscription in new List<IdentSubscriptionGlobal>(m_IdentSubscriptions.Values))
            {
                // The subscription decides, from the notification type and change types, whether
                // its handler runs.
                if (subscription.ShouldBeNotified(globalIdentChanges))
                {
                    subscription.InvokeHandler(globalIdentChanges);
                }
            }
        }

        internal void Unsubscribe(IIdentManagerNotificationCookie cookie)
        {
            // An unknown or already removed cookie is ignored without an exception.
            if (SubscriptionExists(cookie.CookieValue))
            {
                m_IdentSubscriptions.Remove(cookie.CookieValue);
            }

            // This runs even when nothing was removed, so the flag always matches an empty
            // dictionary after the call.
            if (m_IdentSubscriptions.Count == 0)
            {
                m_HasSubscriptions = false;
            }
        }

        internal bool SubscriptionExists(int subscriptionId)
        {
            return m_IdentSubscriptions.ContainsKey(subscriptionId);
        }

        internal bool HasSubscriptions
        {
            get { return m_HasSubscriptions; }
        }

        protected override void Attach()
        {
            m_IdentSubscriptions = new Dictionary<int, IdentSubscriptionGlobal>();
            m_IdProvider = RefIdProvider.ForPersistentIdents(SubscriptionExists);
            m_HasSubscriptions = false;
        }

        protected override void Detach()
        {
            // Clears before dropping the reference, so entries held elsewhere through the same
            // dictionary object are emptied too.
            m_IdentSubscriptions.Clear();
            m_IdentSubscriptions = null;
            m_IdProvider = null;
            m_HasSubscriptions = false;
        }
    }
}
