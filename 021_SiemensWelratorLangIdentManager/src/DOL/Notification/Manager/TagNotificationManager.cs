using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Tag;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.PlcLanguages.IdentManager;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager
{
    /// <summary>
    /// This class represents a notification manager that is used for tags and save the subscriptions
    /// of local notification managers.
    /// </summary>
    internal class TagNotificationManager : ITagNotificationManager
    {
        #region Fields

        /// <summary>
        /// Pool with all subscriptions for tag changed notifications.
        /// </summary>
        readonly PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>> m_Subscriptions;

        /// <summary>
        /// The object frame notification service.
        /// </summary>
        INotificationService m_OFNotificationService;

        /// <summary>
        /// The notification id which made the subscription to created/deleted tag notifications.
        /// </summary>
        NotificationId m_CreatedDeleted_NotificationId;

        /// <summary>
        /// The notification id which made the subscription to the tag changed notifications. Needed to
        /// unsubscribe if all interested object are unsubscribed.
        /// </summary>
        NotificationId m_Changed_NotificationId;

        /// <summary>
        /// Context to use
        /// </summary>
        ICoreContext m_Context;

        /// <summary>
        /// Declaration data provider for tags.
        /// </summary>
        IEntityDeclarationDataProvider m_DeclarationDataProviderForTags;

        #endregion // end of Fields

        #region Constructors

        /// <summary>
        /// Creates an instance of the <see cref="TagNotificationManager"/> class.
        /// </summary>
        public TagNotificationManager()
        {
            // Initialize dictionary
            m_Subscriptions = new PEDictionary<ICoreObject, PEList<IIdentLocalNotificationManager>>();

            // Create the changed ids that are used to unsubscribe
            m_Changed_NotificationId = NotificationId.InvalidId;
            // Both ids start invalid; they only become valid while at least one subscriber is
            // registered, and Unsubscribe resets them when the last one leaves.
            m_CreatedDeleted_NotificationId = NotificationId.InvalidId;

            // Set notification service to null, to be able to check its availability when subscribing
            m_OFNotificationService = null;
            // The data provider and context are captured from the first subscriber and cleared
            // again with the last unsubscribe, so they are null whenever there are no
            // subscriptions.
            m_DeclarationDataProviderForTags = null;
            m_Context = null;
        }

        #endregion // end of Constructors

        #region methods

        /// <summary>
        /// Called on tag changed.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="modelChangeTypes">The model change types.</param>
        /// <param name="modelChanges">The model changes.</param>
        public void OnTagChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
                                 IModelChanges modelChanges)
        {
            // With no subscribers the context is null and the ids are invalid, so nothing is
            // collected; a late callback after the last unsubscribe ends here.
            if (m_Subscriptions.Count == 0)
                return;

            // Collect all relevant notifications
            TagChangedNotificationManager tagNoticationManager = TagChangedNotificationManager.CreateInstance(m_Context);
            // The subscription id is passed so the collector can pick out the changes delivered
            // for this particular subscription.
            tagNoticationManager.CollectRelevantNotifications(modelChanges, m_Changed_NotificationId);

            // Fire the notification for all interested objects
            foreach (KeyValuePair<ICoreObject, PEList<IIdentLocalNotificationManager>> subscr in
                NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
            {
                // Only if host instances for the target object have changes, the event is fired
                if (tagNoticationManager.HasChangesForTarget(subscr.Key))
                {
                    // Inform interested objects about there changes
                    foreach (IIdentLocalNotificationManager localNotificationMgr in subscr.Value)
                    {
                        // Handlers may subscribe or unsubscribe while being notified; iterating
                        // over a copy of the subscriptions keeps the loop valid when the live
                        // dictionary changes.
                        localNotificationMgr.HandleNotification(tagNoticationManager);
                    }
                }
            }
        }

        /// <summary>
        /// Called on tag created/deleted.
        /// </summary>
        /// <param name="notificationType">Type of the notification.</param>
        /// <param name="modelChangeTypes">The model change types.</param>
        /// <param name="modelChanges">The model changes.</param>
        public void OnTagCreatedDeleted(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
                                        IModelChanges modelChanges)
        {
            // Same guard as for tag changes: no subscribers means no context, so the notification
            // is ignored.
            if (m_Subscriptions.Count == 0)
                return;

            // Collect all relevant notifications
            TagCreatedDeletedNotificationManager tagNoticationManager =
                TagCreatedDeletedNotificationManager.CreateInstance(m_Context);
            // This collector works with the created/deleted subscription id, which is distinct
            // from the one used for hierarchy changes.
            tagNoticationManager.CollectRelevantNotifications(modelChanges, m_CreatedDeleted_NotificationId);

            // Fire the notification for all interested objects
            foreach (KeyValuePair<ICoreObject, PEList<IIdentLocalNotificationManager>> subscr in
                NotificationManagerHelper.CopySubscriptions(m_Subscriptions))
            {
                // Only if host instances for the target object have changes, the event is fired
                if (tagNoticationManager.HasChangesForTarget(subscr.Key))
                {
                    // Inform interested objects about there changes
                    foreach (IIdentLocalNotificationManager localNotificationMgr in subscr.Value)
                    {
                        // Every local manager registered for the same target receives the same
                        // collected instance.
                        localNotificationMgr.HandleNotification(tagNoticationManager);
                    }
                }
            }
        }

        /// <summary>
        /// Subscribe the given <see cref="IIdentLocalNotificationManager"/>.
        /// The <paramref name="serviceProvider" /> will only be requested when currently no other subscription is active (== first call).
        /// </summary>
        /// <param name="localNotificationManager">The local notification manager.</param>
        /// <param name="serviceProvider">access to external service. </param>
        public void Subscribe(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription serviceProvider)
        {

            // If the dictionary is empty, the first interested object is subscribing, so subscribe to
            // notifications.
            if (m_Subscriptions.Count == 0)
            {
                // The service provider is only consulted for the first subscriber; later
                // subscribers reuse the services fetched here even if they pass a different
                // provider.
                m_OFNotificationService = serviceProvider.TryGetObjectFrameNotificationService();
                if (m_OFNotificationService == null)
                {
                    // Failing here leaves the dictionary empty, so a later Subscribe call will
                    // retry the whole first-subscriber setup.
                    throw new IdentManagerException(
                        @"RequiredService INotificationService was not available during notification subscription");
                }
                m_DeclarationDataProviderForTags = serviceProvider.GetDeclarationDataProviderForTags();

                // The shared context comes from the first subscriber's target, and it is used for
                // every later collection until all subscribers are gone.
                m_Context = localNotificationManager.Target.Context;

                // subscribe tag mount and dismount
                m_CreatedDeleted_NotificationId =
                    m_OFNotificationService.SubscribeNotification(NotificationType.Change,
                                                                  ModelChangeTypes.AtomicChange
                                                                  | ModelChangeTypes.AtomicCreation,
                                                                  EAMTZTagData.TypeId,
                                                                  OnTagCreatedDeleted);

                // subscribe tag changes
                m_Changed_NotificationId =
                    m_OFNotificationService.SubscribeNotification(NotificationType.Change,
                                                                  ModelChangeTypes.HierarchyTreeChange,
                                                                  EAMTZTagData.TypeId,
                                                                  OnTagChanged);
            }

            // Check if the object is already subscribed
            if (m_Subscriptions.ContainsKey(localNotificationManager.Target))
            {
                // get the subscription list for the object
                PEList<IIdentLocalNotificationManager> localNotificationManagement =
                    m_Subscriptions[localNotificationManager.Target];
                // Check if the local notification management is already subscribed
                if (!localNotificationManagement.Contains(localNotificationManager))
                {
                    // The same local manager is never added twice for one target, so it is
                    // notified at most once per event.
                    localNotificationManagement.Add(localNotificationManager);
                }
            }
            else
            {
                // A target is keyed only while its list is non-empty; Unsubscribe removes the key
                // when the list becomes empty.
                PEList<IIdentLocalNotificationManager> localNotificationManagement =
                    new PEList<IIdentLocalNotificationManager>();

                localNotificationManagement.Add(localNotificationManager);
                m_Subscriptions.Add(localNotificationManager.Target, localNotificationManagement);
            }
        }

        /// <summary>
        /// Unsubscribes the local notification manager.
        /// </summary>
        /// <param name="localNotificationManager">The local notification manager.</param>
        public void Unsubscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            // Unsubscribing with nothing registered must return here; otherwise the block below
            // would call the service while it is null.
            if (m_Subscriptions.Count == 0)
                return;

            // Check if the object stays as key in the notification dictionary
            if (m_Subscriptions.ContainsKey(localNotificationManager.Target))
            {
                // get the subscription list for the object
                PEList<IIdentLocalNotificationManager> localNotificationMgmtList =
                    m_Subscriptions[localNotificationManager.Target];
                // Check if the local notification management really stayed in the list
                if (localNotificationMgmtList.Contains(localNotificationManager))
                {
                    // Remove the local notification management from the subscription list
                    localNotificationMgmtList.Remove(localNotificationManager);
                    // Check if no other object stays subscribed for the the given <paramref name="Target"/>
                    if (localNotificationMgmtList.Count == 0)
                    {
                        // Removing the empty list keeps Count equal to the number of targets with
                        // live subscribers, which drives the first/last checks.
                        m_Subscriptions.Remove(localNotificationManager.Target);
                    }
                }
            }

            // Check if no other object is interested in notifications
            if (m_Subscriptions.Count == 0)
            {
                // This only runs when the last subscriber leaves, so both object frame
                // subscriptions are dropped together and the next Subscribe re-creates them.
                m_OFNotificationService.UnsubscribeNotification(m_Changed_NotificationId);
                m_OFNotificationService.UnsubscribeNotification(m_CreatedDeleted_NotificationId);
                m_Changed_NotificationId = NotificationId.InvalidId;
                m_CreatedDeleted_NotificationId = NotificationId.InvalidId;

                // Clearing the service marks the manager as idle, matching the state right after
                // construction.
                m_OFNotificationService = null;
                m_DeclarationDataProviderForTags = null;
                m_Context = null;
            }
        }

        /// <summary>
        /// True while at least one target still has a registered local notification manager.
        /// </summary>
        public bool HasSubscriptions
        {
            get
            {
                return m_Subscriptions.Count != 0;
            }
        }

		#endregion // end of methods
    }
}
