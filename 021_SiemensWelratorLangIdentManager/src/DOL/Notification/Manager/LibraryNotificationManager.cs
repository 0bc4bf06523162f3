/*
 * Relays library-level events to the local notification managers subscribed per target object.
 * Subscribe keeps a map from target to subscribers. The first subscriber fetches the services and
 * attaches every event handler, and UnSubscribe detaches them and drops the service references
 * when the last subscriber leaves. Each event handler builds a fresh notification object from the
 * event data. It walks the result of NotificationManagerHelper.CopySubscriptions and skips targets
 * the notification has no changes for. It hands the notification to every subscriber of each
 * remaining target.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.Notification.CoreObject;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    internal class LibraryNotificationManager
    {
        #region fields
        /// <summary>
        /// Maps each target object to the managers subscribed for it. UnSubscribe removes a target
        /// whose list becomes empty, so its Count reaching zero is the signal to detach from all
        /// events.
        /// </summary>
        readonly PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>> m_Subscriptions;
        /// <summary>
        /// These service references are filled by the first Subscribe and set back to null by the
        /// last UnSubscribe.
        /// </summary>
        private ILibraryVersionService m_LibraryVersionService;
        private ILibraryContentService m_LibraryContentService;
        private IMDDServiceFactoryInternal m_MddServiceFactory;

        /// <summary>
        /// This service is optional. When it is null, no instruction proxy subscriptions are made
        /// and InstructionProxyCreatedDeleted is never wired up.
        /// </summary>
        private Lang.Notification.IInstructionProxyNotificationService m_InstructionProxyNotificationService;

        /// <summary>
        /// One subscription reports creations and the other deletions, and both deliver to
        /// InstructionProxyCreatedDeleted. They remain null when the proxy notification service is
        /// unavailable.
        /// </summary>
        private Lang.Notification.IInstructionProxySubscription m_InstructionProxyCreatedSubscription;
        private Lang.Notification.IInstructionProxySubscription m_InstructionProxyDeletedSubscription;
        #endregion

        #region constructors

        internal LibraryNotificationManager()
        {
            m_Subscriptions = new PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>>();
            m_LibraryVersionService = null;
            m_LibraryContentService = null;
            m_MddServiceFactory = null;
            m_InstructionProxyNotificationService = null;
            m_InstructionProxyCreatedSubscription = null;
            m_InstructionProxyDeletedSubscription = null;
        }
        #endregion

        internal bool HasSubscriptions
        {
            get { return m_Subscriptions.Count != 0; }
        }

        #region Event handler

        /// <summary>
        /// An event whose DoNotification is false records no target, so the filter below skips
        /// every subscription and nothing is dispatched.
        /// </summary>
        internal void LibraryVersionService_StorageChangedEvent(object sender, LVSStorageChangedEventArgs e)
        {
            var notification = LibraryVersionChangedNotificationManager.CreateInstance();
            notification.CollectRelevantNotifications(e);

            // HasChangesForTarget limits delivery to subscribers of affected targets. For example,
            // if targets A and B each have two managers and only A changed, exactly A's two
            // managers receive the notification.
            foreach (var targets in NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
            {
                if (!notification.HasChangesForTarget(targets.Key))
                {
                    continue;
                }

                foreach (var notificationManager in targets.Value)
                {
                    notificationManager.HandleNotification(notification);
                }
            }
        }

        /// <summary>
        /// This handler is wired to OnLibElementDeletedEvent and builds a
        /// LibElementDeletingNotificationManager. LibElementDeleted below takes the same argument
        /// type but is wired to LibElementDeletedEvent and builds a
        /// LibElementDeletedNotificationManager.
        /// </summary>
        internal void OnLibElementDeleted(object sender, LibElementDeletedArgs e)
        {
            var notification = LibElementDeletingNotificationManager.CreateInstance();
            notification.CollectRelevantNotifications(e);

            foreach (var targets in NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
            {
                if (!notification.HasChangesForTarget(targets.Key))
                {
                    continue;
                }

                foreach (var notificationManager in targets.Value)
                {
                    notificationManager.HandleNotification(notification);
                }
            }
        }

        internal void LibElementDeleted(object sender, LibElementDeletedArgs e)
        {
            var notification = LibElementDeletedNotificationManager.CreateInstance();
            notification.CollectRelevantNotifications(e);
            foreach (var targets in NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
            {
                if (!notification.HasChangesForTarget(targets.Key))
                {
                    continue;
                }

                foreach (var notificationManager in targets.Value)
                {
                    notificationManager.HandleNotification(notification);
                }
            }

        }


        internal void UserDefinedLibraryTypeUpdated(object sender, UserDefinedLibraryTypesUpdatedEventArgs e)
        {
            if (e.UpdateBL)
            {
                // UpdateBL is irrelevant for IM. Only for BL.
                return;
            }
            // A fresh notification object per event means the changes of one event never mix with
            // those of another.
            var notification = LibTypeUpdatedNotificationManager.CreateInstance();
            notification.CollectRelevantNotifications(e);

            foreach (var targets in NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
            {
                if (!notification.HasChangesForTarget(targets.Key))
                {
                    continue;
                }

                foreach (var notificationManager in targets.Value)
                {
                    notificationManager.HandleNotification(notification);
                }
            }
        }

        /// <summary>
        /// This handler is attached only when the library content service was available at the
        /// first Subscribe.
        /// </summary>
        internal void ProjectProfileChanged(object sender, ProjectProfileChangedEventArgs e)
        {
            var notification = LibProfileUpdatedNotificationManager.CreateInstance();
            notification.CollectRelevantNotifications(e);

            foreach (var targets in NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
            {
                if (!notification.HasChangesForTarget(targets.Key))
                {
                    continue;
                }

                foreach (var notificationManager in targets.Value)
                {
                    notificationManager.HandleNotification(notification);
                }
            }
        }

        /// <summary>
        /// Both instruction proxy subscriptions, creation and deletion alike, call this method. The
        /// notification object receives the raw notification set and decides per target whether
        /// anything applies.
        /// </summary>
        internal void InstructionProxyCreatedDeleted(ICoreObjectNotifications notifications)
        {
            var notification = InstructionProxyCreatedDeletedNotificationManager.CreateInstance();
            notification.CollectRelevantNotifications(notifications);

            foreach (var targets in NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
            {
                if (!notification.HasChangesForTarget(targets.Key))
                {
                    continue;
                }

                foreach (var notificationManager in targets.Value)
                {
                    notificationManager.HandleNotification(notification);
                }
            }
        }
        #endregion
        #region SubscriptionHandling Methods
        internal void Subscribe(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription serviceProvider)
        {
            // The checks below throw before any handler is attached and before the subscriber is
            // added. A failed Subscribe therefore leaves the map empty, and the next call fetches
            // the services again.
            if (m_Subscriptions.Count == 0)
            {  // first Subscriber occures, start notification service and subscribe to events
                m_LibraryVersionService = serviceProvider.TryGetLibraryVersionService();
                m_LibraryContentService = serviceProvider.TryGetLibraryContentService();
                m_MddServiceFactory = serviceProvider.TryGetMddServiceFactoryInternal();
                m_InstructionProxyNotificationService = serviceProvider.TryGetInstructionProxyNotificationService();

                // The version service and the MDD factory are required. The content service and
                // the proxy notification service are optional, and their wiring is skipped when
                // null.
                if (m_LibraryVersionService == null)
                {
                    throw new IdentManagerException("RequiredService ILibraryVersionService was not available during notification subscription");
                }

                if (m_MddServiceFactory == null)
                {
                    throw new IdentManagerException("RequiredService IMDDServiceFactoryInternal was not available during notification subscription");
                }

                if (m_InstructionProxyNotificationService != null)
                {
                    m_InstructionProxyCreatedSubscription =
                        m_InstructionProxyNotificationService.CreateSubscription(NotificationType.Created).NotifyCreation();
                    m_InstructionProxyCreatedSubscription.Subscribe(InstructionProxyCreatedDeleted);

                    m_InstructionProxyDeletedSubscription =
                        m_InstructionProxyNotificationService.CreateSubscription(NotificationType.Created).NotifyDeletion();
                    m_InstructionProxyDeletedSubscription.Subscribe(InstructionProxyCreatedDeleted);
                }


                // These attachments happen only once per empty-to-non-empty transition, so the
                // handlers are never added twice while subscriptions exist.
                m_LibraryVersionService.StorageChangedEvent += LibraryVersionService_StorageChangedEvent;
                m_MddServiceFactory.OnLibElementDeletedEvent += OnLibElementDeleted;
                m_MddServiceFactory.LibElementDeletedEvent += LibElementDeleted;
                m_MddServiceFactory.UserDefinedLibraryTypesUpdated += UserDefinedLibraryTypeUpdated;

                if (m_LibraryContentService != null)
                {
                    m_LibraryContentService.ProjectProfileChangedEvent += ProjectProfileChanged;
                }

            }

            // A manager already listed for its target is not added again, so each manager receives
            // a notification at most once per matching target.
            if (!m_Subscriptions.ContainsKey(localNotificationManager.Target))
            {
                var subscribers = new PEList<IIdentLocalNotificationManager>();
                subscribers.Add(localNotificationManager);
                m_Subscriptions.Add(localNotificationManager.Target, subscribers);
            }
            else
            {
                PEList<IIdentLocalNotificationManager> subscribers = m_Subscriptions[localNotificationManager.Target];
                if (!subscribers.Contains(localNotificationManager))
                {
                    subscribers.Add(localNotificationManager);
                }
            }

        }

        internal void UnSubscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            // For an unknown target the method returns before reaching the Count check, so event
            // wiring is untouched.
            if (!m_Subscriptions.ContainsKey(localNotificationManager.Target))
            {
                return;
            }

            PEList<IIdentLocalNotificationManager> subscribers = m_Subscriptions[localNotificationManager.Target];
            // A manager that is not in the list leaves the map unchanged, but the Count check
            // below still runs.
            if (subscribers.Contains(localNotificationManager))
            {
                subscribers.Remove(localNotificationManager);
                if (subscribers.Count == 0)
                {
                    m_Subscriptions.Remove(localNotificationManager.Target);
                }
            }

            // For example, take two managers on target A and one on B. Removing both A managers
            // drops A's key, but Count is still 1 and the handlers stay. Removing the B manager
            // then empties the map, and everything is detached.
            if (m_Subscriptions.Count == 0)
            {   // last subscribers is gone: detach from Item model events
                m_LibraryVersionService.StorageChangedEvent -= LibraryVersionService_StorageChangedEvent;
                if (m_MddServiceFactory != null)
                {
                    m_MddServiceFactory.OnLibElementDeletedEvent -= OnLibElementDeleted;
                    m_MddServiceFactory.LibElementDeletedEvent -= LibElementDeleted;
                    m_MddServiceFactory.UserDefinedLibraryTypesUpdated -= UserDefinedLibraryTypeUpdated;
                }
                if (m_LibraryContentService != null)
                {
                    m_LibraryContentService.ProjectProfileChangedEvent -= ProjectProfileChanged;
                }
                // The proxy subscriptions are released explicitly and nulled below, so the next
                // first Subscribe creates new ones.
                if (m_InstructionProxyCreatedSubscription != null)
                {
                    m_InstructionProxyCreatedSubscription.Unsubscribe();
                }

                if (m_InstructionProxyDeletedSubscription != null)
                {
                    m_InstructionProxyDeletedSubscription.Unsubscribe();
                }

                m_LibraryVersionService = null;
                m_LibraryContentService = null;
                m_MddServiceFactory = null;
                m_InstructionProxyCreatedSubscription = null;
                m_InstructionProxyDeletedSubscription = null;
            }
        }
        #endregion
    }
}
