/*
 * Keeps one per-target tag notification manager for each target core object and routes subscribe
 * and unsubscribe calls from local notification managers to it. Subscribe creates the per-target
 * manager on first use and requires a tag service from the provider. Unsubscribe drops the manager
 * once its last subscriber leaves. The per-target manager hooks the tag service's TagsChanged
 * event while it has subscribers. On each user modification it builds a fresh collector and hands
 * it to every subscriber, and local managers in an online environment are ignored on both paths.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Tag;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Notification;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.IdentManager;
using System;

using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Tag
{
    
    internal class TagNotificationManager : ITagNotificationManager
    {
        /// <summary>
        /// Keyed by target core object; each stored manager has at least one subscriber, since it
        /// is subscribed right after creation and removed once empty.
        /// </summary>
        private readonly Dictionary<ICoreObject, TagNotificationManagerForTarget> m_Managers;

        public TagNotificationManager()
        {
            m_Managers = new Dictionary<ICoreObject, TagNotificationManagerForTarget>();
        }

        public void Subscribe(IIdentLocalNotificationManager localNotificationManager, IRequiredServicesForDoNotificationSubscription serviceProvider)
        {
            // Online local managers get no tag notifications; Unsubscribe makes the same check, so
            // they are never registered or removed.
            if (localNotificationManager.IsInOnlineEnvironment)
            {
                return;
            }

            ICoreObject target = localNotificationManager.Target;

            TagNotificationManagerForTarget manager;
            if (!m_Managers.TryGetValue(target, out manager))
            {
                ITagService installedTagService = serviceProvider.TryGetTagService(target);
                // Throws before anything is stored, so a failed subscription leaves m_Managers
                // unchanged; the constructor below can also throw before Add.
                if (installedTagService == null)
                {
                    throw new IdentManagerException("RequiredService ITagService was not available during notification subscription");
                }

                IEntityDeclarationDataProvider declarationDataProvider = serviceProvider.GetDeclarationDataProviderForTags();

                manager = new TagNotificationManagerForTarget(serviceProvider.GetSwTarget(target), installedTagService, declarationDataProvider);
                m_Managers.Add(target, manager);
            }

            // Runs for new and existing managers alike; a subscriber already registered is not
            // added again.
            manager.Subscribe(localNotificationManager);
        }

        public void Unsubscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            if (m_Managers.Count == 0 || localNotificationManager.IsInOnlineEnvironment)
            {
                return;
            }

            ICoreObject target = localNotificationManager.Target;
            TagNotificationManagerForTarget manager;
            if (m_Managers.TryGetValue(target, out manager))
            {
                manager.Unsubscribe(localNotificationManager);
                // Removing the empty manager means a later Subscribe for that target builds a new
                // one and fetches the services again.
                if (!manager.HasSubscriptions)
                {
                    m_Managers.Remove(target);
                }
            }
        }

        public bool HasSubscriptions { get { return m_Managers.Count > 0; } }
    }

    internal class TagNotificationManagerForTarget
    {
        private readonly ISwTarget m_Target;
        private readonly ITagService m_TagService;
        private readonly INotificationService m_TagNotificationService;
        private readonly List<IIdentLocalNotificationManager> m_Subscriptions;

        private readonly IEntityDeclarationDataProvider m_DeclarationDataProviderForTags;

        public bool HasSubscriptions
        {
            get
            {
                return m_Subscriptions.Count > 0;
            }
        }

        public TagNotificationManagerForTarget(ISwTarget target, ITagService tagService, IEntityDeclarationDataProvider declarationDataProviderForTags)
        {
            // Throws ArgumentNullException for a null target or tag service.
            m_Target = target ?? throw new ArgumentNullException("target");
            m_TagService = tagService ?? throw new ArgumentNullException("tagService");

            // Fetched once, so += and -= act on the same notification service instance.
            m_TagNotificationService = m_TagService.GetNotificationService();
            if (m_TagNotificationService == null)
            {
                throw new ArgumentNullException("m_TagNotificationService", "Could not retrieve NotificationService from TagService");
            }

            this.m_DeclarationDataProviderForTags = declarationDataProviderForTags;

            m_Subscriptions = new List<IIdentLocalNotificationManager>();
        }

        public void Subscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            // The event handler is attached only when going from zero subscribers to one, so it is
            // attached at most once at a time.
            if (m_Subscriptions.Count == 0)
            {
                m_TagNotificationService.TagsChanged += OnTagCreatedDeletedChanged;
            }

            if (!m_Subscriptions.Contains(localNotificationManager))
            {
                m_Subscriptions.Add(localNotificationManager);
            }
        }

        public void Unsubscribe(IIdentLocalNotificationManager localNotificationManager)
        {
            // Returning early keeps an extra unsubscribe from detaching the handler a second time.
            if (m_Subscriptions.Count == 0)
            {
                return;
            }

            // Removing an unknown subscriber changes nothing, and the handler stays attached while
            // others remain.
            m_Subscriptions.Remove(localNotificationManager);

            if (m_Subscriptions.Count == 0)
            {
                m_TagNotificationService.TagsChanged -= OnTagCreatedDeletedChanged;
            }
        }

        private void OnTagCreatedDeletedChanged(object sender, ITagChanges changes)
        {
            // Only batches with ChangeReason.UserModification are forwarded.
            if (m_Subscriptions.Count == 0 || changes.Reason != ChangeReason.UserModification)
            {
                return;
            }

            // A new collector per event, so buckets never carry over from one event to the next.
            TagCreatedDeletedChangedNotificationManager manager = new TagCreatedDeletedChangedNotificationManager();
            manager.CollectRelevantNotifications(changes);
            if (!manager.HasChanges())
            {
                return;
            }
            // Iterates over a copy, so a handler that subscribes or unsubscribes during
            // HandleNotification does not break the loop.
            foreach (IIdentLocalNotificationManager h in new List<IIdentLocalNotificationManager>(m_Subscriptions))
            {
                h.HandleNotification(manager);
            }
        }
    }
}
