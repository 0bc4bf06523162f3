/*
 * Bridges one target's tag notification service to the ident local notification managers
 * subscribed for that target. The GlobalConstantsChanged event is attached when the first
 * subscriber arrives and detached when the last one leaves. Each committed change event becomes a
 * new GlobalConstantCreatedDeletedChangedNotificationManager entry. That entry gathers created,
 * deleted and modified tag constants and is handed to every subscriber in subscription order.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.GlobalConstant
{
    internal class GlobalConstantNotificationManagerForTarget
    {
        #region Attributes
        private readonly ITagService m_TagService;
        private readonly INotificationService m_NotificationService;

        /// <summary>
        /// Holds each local manager at most once, in subscription order; its count decides when the
        /// event handler is attached or detached.
        /// </summary>
        private readonly List<IIdentLocalNotificationManager> m_Subscriptions;
        private readonly ISwTarget m_Target;
        private readonly IEntityDeclarationDataProvider m_DeclarationDataProviderForTags;
        #endregion

        #region Constructor
        public bool HasSubscriptions
        {
            get { return m_Subscriptions.Count > 0; }
        }

        public GlobalConstantNotificationManagerForTarget(ISwTarget target, ITagService tagService, IEntityDeclarationDataProvider declarationDataProviderForTags)
        {
            m_Target = target ?? throw new ArgumentNullException(nameof(target));
            m_TagService = tagService ?? throw new ArgumentNullException(nameof(tagService));

            // The notification service is fetched once here, and the same instance is used both to
            // attach and to detach the handler.
            m_NotificationService = m_TagService.GetNotificationService();

            if (m_NotificationService == null)
                throw new ArgumentNullException(nameof(m_NotificationService), "Could not retrieve NotificationService from TagService");


            m_DeclarationDataProviderForTags = declarationDataProviderForTags;
            m_Subscriptions = new List<IIdentLocalNotificationManager>();
        }
        #endregion

        #region Methods

        public void Subscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            // Checking the count before adding attaches the handler only for the first subscriber,
            // so repeated subscriptions never attach it twice.
            if (m_Subscriptions.Count == 0)
            {
                m_NotificationService.GlobalConstantsChanged += OnCreatedDeletedChanged;
            }
            if (!m_Subscriptions.Contains(localNotificationManager))
                m_Subscriptions.Add(localNotificationManager);
        }

        public void Unsubscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            if (m_Subscriptions.Count == 0)
                return;

            // Removing a manager that is not in the list leaves the count unchanged, so the
            // handler stays attached for the others.
            m_Subscriptions.Remove(localNotificationManager);
            if (m_Subscriptions.Count == 0)
            {
                m_NotificationService.GlobalConstantsChanged -= OnCreatedDeletedChanged;
            }
        }

        /// <summary>
        /// Event Handler for the notificationService's created/deleted/modified changes 
        /// </summary>
        private void OnCreatedDeletedChanged(object sender, IGlobalConstantChanges changes)
        {
            // Events with a reason other than Commit are ignored.
            if (m_Subscriptions.Count == 0 || changes.Reason != ChangeReason.Commit)
                return;

            // A fresh entry per event keeps the created, deleted and changed lists of separate
            // commits apart.
            var globalConstantCreatedDeletedChangedNotificationManager = new GlobalConstantCreatedDeletedChangedNotificationManager();

            globalConstantCreatedDeletedChangedNotificationManager.CollectRelevantNotifications(changes);

            // Returns when the commit touched only constants with no create, delete, name, type,
            // value or fail-safe flag.
            if (!globalConstantCreatedDeletedChangedNotificationManager.HasChanges())
                return;

            // Notify all Managers
            // Create, Delete, Modify
            // Important: Notify in the order of subscription!
            var subscriptionsCopy = new List<IIdentLocalNotificationManager>(m_Subscriptions);
            // Iterating a copy lets a subscriber subscribe or unsubscribe during its handling
            // without changing the list being enumerated.
            foreach (var identLocalNotificationManager in subscriptionsCopy)
            {
                // Every subscriber gets the same entry instance; the entry's own
                // HandleNotification reports deletions, then modifications, then creations inside
                // one transaction.
                identLocalNotificationManager.HandleNotification(globalConstantCreatedDeletedChangedNotificationManager);
            }
        }

        #endregion
    }
}
