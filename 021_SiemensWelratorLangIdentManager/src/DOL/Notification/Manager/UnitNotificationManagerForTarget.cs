/*
 * Manages unit change notifications for one target. Subscribers are kept in a flat list and also
 * grouped by their context object's id, and four subscriptions to the unit notification provider
 * exist only while at least one subscriber is registered. The first Subscribe registers callbacks
 * for code-affected, statements-code, access-qualifier and name modifications, storing each
 * returned disposable by subscription key. Each callback checks that its key is still present,
 * lets the matching lazily created queue entry collect the event and passes that entry to a
 * snapshot of all subscribers. When the last subscriber leaves, all provider subscriptions are
 * disposed.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;

using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.ProgUnit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.ProgUnit.Adapter;

using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Linq;
using Siemens.Welrator.Coral.Platform.Internal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal sealed class UnitNotificationManagerForTarget
    {
        private readonly ICoreObject m_Target;
        /// <summary>
        /// Taken from the shared utilities instance and handed to the argument helpers of the two
        /// code element managers.
        /// </summary>
        private readonly IIecplFacade m_IecplFacade = IecplUtilitiesFacade.Instance;

        private readonly ISplSwUnitNotificationProvider m_UnitNotificationProvider;

        /// <summary>
        /// Each subscriber sits both in m_Subscribers and in the list under its context object's
        /// id; a group is removed once its list is empty.
        /// </summary>
        private readonly IDictionary<ObjectId, IList<IIdentLocalNotificationManager>> m_SubscribersByContextObject;
        private readonly IList<IIdentLocalNotificationManager> m_Subscribers;

        /// <summary>
        /// A key being present means the provider subscription is live; the callbacks check it so
        /// events delivered after teardown are ignored.
        /// </summary>
        private readonly IDictionary<SubscriptionKeys, IDisposable> m_SplUnitSubscriptions;

        public bool HasSubscriptions { get { return m_Subscribers.Count != 0; } }

        #region NotificationHandler

        /// <summary>
        /// Created on first use and then reused for every later event, so whatever
        /// CollectRelevantNotifications records builds up over this object's lifetime; the same
        /// pattern holds for the other three managers.
        /// </summary>
        private UnitReferenceChangedManager m_UnitReferenceChangedNotificationManager;
        private UnitReferenceChangedManager UnitReferenceChangedNotificationManager
        {
            get { return m_UnitReferenceChangedNotificationManager ?? (m_UnitReferenceChangedNotificationManager = new UnitReferenceChangedManager()); }
        }

        private UnitChangedManager m_UnitCodeElementUnitChangedNotificationManager;
        /// <summary>
        /// The argument helper is built with UnitOfCodeElementChanged as its change type.
        /// </summary>
        private UnitChangedManager UnitCodeElementUnitChangedNotificationManager
        {
            get
            {
                return m_UnitCodeElementUnitChangedNotificationManager ??
                       (m_UnitCodeElementUnitChangedNotificationManager = new UnitChangedManager(
                           new UnitCodeElementNotificationArgsHelper(Broker.NotificationChangeTypes.UnitOfCodeElementChanged, m_IecplFacade)));
            }
        }

        private AccessQualifierChangedManager m_UnitCodeElementAccessQualifierChangedNotificationManager;
        /// <summary>
        /// The argument helper is built with UnitAccessibilityChanged as its change type.
        /// </summary>
        private AccessQualifierChangedManager UnitCodeElementAccessQualifierChangedNotificationManager
        {
            get
            {
                return m_UnitCodeElementAccessQualifierChangedNotificationManager ??
                       (m_UnitCodeElementAccessQualifierChangedNotificationManager =
                           new AccessQualifierChangedManager(new UnitCodeElementNotificationArgsHelper(Broker.NotificationChangeTypes.UnitAccessibilityChanged, m_IecplFacade)));
            }
        }

        private UnitNameChangedManager m_UnitNameChangedNotificationManager;
        private UnitNameChangedManager UnitNameChangedNotificationManager
        {
            get { return m_UnitNameChangedNotificationManager ?? (m_UnitNameChangedNotificationManager = new UnitNameChangedManager()); }
        }
        #endregion

        public UnitNotificationManagerForTarget(ICoreObject target, IRequiredServicesForDoNotificationSubscription serviceProvider)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            m_Target = target;
            // The unit notification service is required; without it the constructor throws
            // IdentManagerException.
            m_UnitNotificationProvider = serviceProvider.TryGetUnitNotificationService();
            if (m_UnitNotificationProvider == null)
            {
                throw new IdentManagerException("GlobalNotificationManager can not subscribe for Unit notifications at target");
            }

            m_SubscribersByContextObject = new PEDictionary<ObjectId, IList<IIdentLocalNotificationManager>>();
            m_Subscribers = new PEList<IIdentLocalNotificationManager>();

            m_SplUnitSubscriptions = new PEDictionary<SubscriptionKeys, IDisposable>();
        }

        public void Subscribe(IIdentLocalNotificationManager subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }

            // A subscriber must belong to the target this manager was created for.
            if (subscriber.Target != m_Target)
            {
                throw new ArgumentException("LocalNotificationManager subscribes for unit notifications at wrong target");
            }

            // Checked before AddSubscriber, so provider callbacks are registered exactly when the
            // list goes from empty to one entry.
            if (m_Subscribers.Count == 0)
            {
                SubscribeForUnitNotifications();
            }

            AddSubscriber(subscriber);
        }

        public void Unsubscribe(IIdentLocalNotificationManager subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }

            // Unknown subscribers are ignored, but the count check still runs; if the list is
            // already empty, nothing is left to dispose.
            RemoveSubscriber(subscriber);

            if (m_Subscribers.Count == 0)
            {
                UnsubscribeFromUnitNotifications();
            }
        }

        private void AddSubscriber(IIdentLocalNotificationManager subscriber)
        {
            if (!m_Subscribers.Contains(subscriber))
            {
                m_Subscribers.Add(subscriber);
                IList<IIdentLocalNotificationManager> managerPerType;
                // The id is read here and again in RemoveSubscriber, so the subscriber's context
                // object must yield the same id on removal for its group to be found.
                ObjectId contextObjectId = subscriber.ContextObject.Id;
                if (m_SubscribersByContextObject.ContainsKey(contextObjectId))
                {
                    managerPerType = m_SubscribersByContextObject[contextObjectId];
                }
                else
                {
                    managerPerType = new PEList<IIdentLocalNotificationManager>();
                    m_SubscribersByContextObject.Add(contextObjectId, managerPerType);
                }
                managerPerType.Add(subscriber);
            }
        }

        private void RemoveSubscriber(IIdentLocalNotificationManager subscriber)
        {
            if (m_Subscribers.Contains(subscriber))
            {
                m_Subscribers.Remove(subscriber);
                ObjectId contextObjectId = subscriber.ContextObject.Id;
                // The indexer throws KeyNotFoundException if the id differs from the one used when
                // the subscriber was added.
                var managerPerType = m_SubscribersByContextObject[contextObjectId];
                managerPerType.Remove(subscriber);

                if (managerPerType.Count == 0)
                {
                    m_SubscribersByContextObject.Remove(contextObjectId);
                }
            }
        }

        /// <summary>
        /// Each provider Subscribe call returns an IDisposable that is stored under its key; the
        /// zero-subscriber check in Subscribe ensures this runs only while m_SplUnitSubscriptions
        /// is empty.
        /// </summary>
        private void SubscribeForUnitNotifications()
        {
            IDisposable disposable;

            disposable = m_UnitNotificationProvider.Subscribe(NotificationType.Modified, SplSwUnitChangeType.CodeAffected, OnUnitReferencesLinkChanged);
            m_SplUnitSubscriptions.Add(SubscriptionKeys.OnUnitReferencesChanged, disposable);

            disposable = m_UnitNotificationProvider.Subscribe(NotificationType.Modified, SplSwUnitChangeType.StatementsCode, OnUnitCodeElementsUnitChanged);
            m_SplUnitSubscriptions.Add(SubscriptionKeys.OnUnitCodeElementUnitChanged, disposable);

            disposable = m_UnitNotificationProvider.Subscribe(NotificationType.Modified, SplSwUnitChangeType.AccessQualifier, OnUnitCodeElementsAccessQualifierChanged);
            m_SplUnitSubscriptions.Add(SubscriptionKeys.OnUnitCodeElementAccessQualifierChanged, disposable);

            disposable = m_UnitNotificationProvider.Subscribe(NotificationType.Modified, SplSwUnitChangeType.Name, OnUnitNameChanged);
            m_SplUnitSubscriptions.Add(SubscriptionKeys.OnUnitNameChanged, disposable);
        }

        /// <summary>
        /// Disposing ends each provider subscription, and clearing the map makes the callbacks' key
        /// checks fail for any event still delivered.
        /// </summary>
        private void UnsubscribeFromUnitNotifications()
        {
            foreach (IDisposable disposable in m_SplUnitSubscriptions.Values)
            {
                disposable.Dispose();
            }

            m_SplUnitSubscriptions.Clear();
        }

        /// <summary>
        /// Every callback works from a ToArray snapshot, so a handler may subscribe or unsubscribe
        /// during dispatch without disturbing the loop.
        /// </summary>
        public void OnUnitReferencesLinkChanged(SplSwUnitEventArgs args)
        {
            if (!m_SplUnitSubscriptions.ContainsKey(SubscriptionKeys.OnUnitReferencesChanged))
            {
                return;
            }

            UnitReferenceChangedNotificationManager.CollectRelevantNotifications(args);

            // Every subscriber gets the same entry; the entry itself decides per handler whether
            // anything applies, based on the handler's current unit.
            m_Subscribers.ToArray().ForEach(h => h.HandleNotification(UnitReferenceChangedNotificationManager));
        }

        public void OnUnitCodeElementsUnitChanged(SplSwUnitEventArgs args)
        {
            if (!m_SplUnitSubscriptions.ContainsKey(SubscriptionKeys.OnUnitCodeElementUnitChanged))
            {
                return;
            }

            UnitCodeElementUnitChangedNotificationManager.CollectRelevantNotifications(args);

            m_Subscribers.ToArray().ForEach(h => h.HandleNotification(UnitCodeElementUnitChangedNotificationManager));
        }

        public void OnUnitCodeElementsAccessQualifierChanged(SplSwUnitEventArgs args)
        {
            if (!m_SplUnitSubscriptions.ContainsKey(SubscriptionKeys.OnUnitCodeElementAccessQualifierChanged))
            {
                return;
            }

            UnitCodeElementAccessQualifierChangedNotificationManager.CollectRelevantNotifications(args);

            m_Subscribers.ToArray().ForEach(h => h.HandleNotification(UnitCodeElementAccessQualifierChangedNotificationManager));
        }

        public void OnUnitNameChanged(SplSwUnitEventArgs args)
        {
            if (!m_SplUnitSubscriptions.ContainsKey(SubscriptionKeys.OnUnitNameChanged))
            {
                return;
            }

            // Unlike the other callbacks, nothing is collected from args; the same name-changed
            // entry goes to every subscriber.
            m_Subscribers.ToArray().ForEach(h => h.HandleNotification(UnitNameChangedNotificationManager));
        }
    }

    /// <summary>
    /// Records which units reported code-affected modifications and signals reference changes only
    /// to handlers whose current unit is among them.
    /// </summary>
    internal class UnitReferenceChangedManager : NotificationQueueEntry
    {
        /// <summary>
        /// Checked with Contains before adding, so each unit appears once; entries are only added,
        /// never removed.
        /// </summary>
        private readonly IList<ISplSwUnit> m_UnitsWithReferenceChanges = new PEList<ISplSwUnit>();


        public UnitReferenceChangedManager()
            : base(SubscriptionKeys.OnUnitReferencesChanged)
        {

        }

        /// <summary>
        /// If the handler's current unit was never recorded, it gets no call and no transaction is
        /// opened.
        /// </summary>
        public override void HandleNotification(Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces.IIdentNotificationHandler notificationHandler)
        {
            if (!m_UnitsWithReferenceChanges.Contains(notificationHandler.GetCurrentUnit()))
            {
                return;
            }
            using (notificationHandler.Transaction())
            {
                notificationHandler.OnUnitReferencesChanged(notificationHandler.GetActiveEventDispatcher());
            }
        }

        public void CollectRelevantNotifications(SplSwUnitEventArgs args)
        {
            ISplSwUnit unit = args.ChangedUnit;
            // Events that carry no changed unit are ignored.
            if (unit == null)
            {
                return;
            }

            if (!m_UnitsWithReferenceChanges.Contains(unit))
            {
                m_UnitsWithReferenceChanges.Add(unit);
            }
        }
    }
}
