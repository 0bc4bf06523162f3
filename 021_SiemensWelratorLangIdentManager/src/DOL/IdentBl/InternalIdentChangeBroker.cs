/*
 * Passes ident change notifications on to every registered handler. A subscriber hands in a
 * handler and gets a numeric id back. A publisher passes an ident and its changed attributes, and
 * each handler currently registered is called with them in turn. The returned id is the only way
 * to remove a handler again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class InternalIdentChangeBroker :
        IInternalIdentChangeBroker, IInternalIdentChangeBrokerSubscription
    {
        private uint m_NextSubscriptionId;
        private IDictionary<uint, Action<IIdentPrivate, IdentAttributes>> m_Subscriptions;

        public void PublishIdentDataChanges(IIdentPrivate ident, IdentAttributes changedData)
        {
            // The dictionary is only created on the first subscription, so publishing before
            // anyone subscribed must handle null.
            bool noSubscriptionsExists = m_Subscriptions == null || m_Subscriptions.Count == 0;
            if (noSubscriptionsExists)
                return;

            // Handlers are copied to a list first, so a handler that subscribes or unsubscribes
            // during the call does not change the dictionary while it is being enumerated.
            foreach (Action<IIdentPrivate, IdentAttributes> notificationHandler in m_Subscriptions.Values.ToList())
            {
                notificationHandler(ident, changedData);
            }
        }

        public uint SubscribeForIdentDataChanges(Action<IIdentPrivate, IdentAttributes> notificationHandler)
        {
            if (m_Subscriptions == null)
            {
                var subscriptions = new Dictionary<uint, Action<IIdentPrivate, IdentAttributes>>();
                m_Subscriptions = subscriptions;
            }

            // Ids are handed out as 0, 1, 2 and so on, in subscription order.
            uint subscriptionId = m_NextSubscriptionId++;
            m_Subscriptions.Add(subscriptionId, notificationHandler);
            return subscriptionId;
        }

        public void Unsubscribe(uint subscriptionId)
        {
            // Unknown ids are ignored.
            if (m_Subscriptions.ContainsKey(subscriptionId))
            {
                m_Subscriptions.Remove(subscriptionId);
            }
        }
    }
}
