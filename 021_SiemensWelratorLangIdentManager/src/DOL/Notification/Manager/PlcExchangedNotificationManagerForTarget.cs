/*
 * Passes PLC-exchanged events on to local notification managers, grouped by target. Subscribe
 * attaches the handler to the MDD service factory's PLCExchangedEvent when the first subscriber
 * arrives. UnSubscribe detaches it and drops the factory once the last subscriber leaves. Each
 * event is wrapped in a PlcExchangedNotificationManager and passed to every subscriber of the
 * reported controller.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class PlcExchangedNotificationManagerForTarget
    {
        /// <summary>
        /// Each target maps to its subscribers without duplicates; a list is removed as soon as it
        /// empties, so no key ever holds an empty list.
        /// </summary>
        private readonly PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>> m_Subscriptions;

        /// <summary>
        /// Non-null exactly while m_Subscriptions is non-empty, because it is set on the first
        /// subscription and cleared after the last removal.
        /// </summary>
        private IMDDServiceFactoryInternal m_MddServiceFactory;

        public bool HasSubscriptions
        {
            get { return m_Subscriptions.Count != 0; }
        }

        public PlcExchangedNotificationManagerForTarget()
        {
            m_Subscriptions = new PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>>();
            m_MddServiceFactory = null;
        }

        private void MddServiceFactory_PLCExchangedEvent(object sender, PLCExchangedEventArgs e)
        {
            // Events flagged UpdateBL are ignored and reach no subscriber.
            if (e.UpdateBL)
            {
                return;
            }

            var manager = PlcExchangedNotificationManager.CreateInstance();
            manager.CollectRelevantNotifications(e);

            // Iterates what CopySubscriptions returns rather than m_Subscriptions itself; only
            // subscribers of the target the event reported get the manager.
            foreach (var kvm in NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
            {
                if (manager.HasChangesForTarget(kvm.Key))
                {
                    foreach (var subscription in kvm.Value)
                    {
                        subscription.HandleNotification(manager);
                    }
                }
            }
        }

        public void Subscribe(IIdentLocalNotificationManager localNotificationManager,
            IRequiredServicesForDoNotificationSubscription serviceProvider)
        {
            // Runs for the first subscriber only: the factory is fetched and the handler attached;
            // if the factory is unavailable, an IdentManagerException is thrown and nothing is
            // recorded.
            if (m_Subscriptions.Count == 0)
            {
                m_MddServiceFactory = serviceProvider.TryGetMddServiceFactoryInternal();
                if (m_MddServiceFactory == null)
                {
                    throw new IdentManagerException(
                        "RequiredService IMDDServiceFactoryInternal was not available during notification subscription");
                }
                m_MddServiceFactory.PLCExchangedEvent += MddServiceFactory_PLCExchangedEvent;
            }

            // A manager already listed for its target is not added a second time.
            if (m_Subscriptions.ContainsKey(localNotificationManager.Target))
            {
                var subscriptionList = m_Subscriptions[localNotificationManager.Target];
                if (!subscriptionList.Contains(localNotificationManager))
                {
                    subscriptionList.Add(localNotificationManager);
                }
            }
            else
            {
                var subscriptionList = new PEList<IIdentLocalNotificationManager>();
                subscriptionList.Add(localNotificationManager);
                m_Subscriptions.Add(localNotificationManager.Target, subscriptionList);
            }
        }

        public void UnSubscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            // An unknown target returns at once, which also keeps the detach below from running
            // while m_MddServiceFactory is null.
            if (!m_Subscriptions.ContainsKey(localNotificationManager.Target))
            {
                return;
            }
            var subscriptionsForLocalNotificationManager = m_Subscriptions[localNotificationManager.Target];
            if (subscriptionsForLocalNotificationManager.Contains(localNotificationManager))
            {
                subscriptionsForLocalNotificationManager.Remove(localNotificationManager);
                if (subscriptionsForLocalNotificationManager.Count == 0)
                {
                    m_Subscriptions.Remove(localNotificationManager.Target);
                }
            }

            if (m_Subscriptions.Count == 0)
            {
                m_MddServiceFactory.PLCExchangedEvent -= MddServiceFactory_PLCExchangedEvent;
                m_MddServiceFactory = null;
            }
        }
    }
}
