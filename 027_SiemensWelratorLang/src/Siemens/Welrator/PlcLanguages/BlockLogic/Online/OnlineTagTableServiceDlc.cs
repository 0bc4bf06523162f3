/*
 * Keeps one tag table cache per online target object, creating it on first request and tearing it
 * down when the target is deleted or the component detaches. Creating a cache fetches two
 * notification brokers for the target, subscribes the cache to online-state and
 * offline-tag-modified notifications and hooks the target's deletion event; both teardown paths
 * undo these steps and dispose the cache. The public queries resolve the cache first and then use
 * the online service to sort tag tables into online-only ones and online/offline pairs. Attach
 * must run before any query, because it creates the dictionary and loads the services.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Events;
    using Siemens.Welrator.Lang.Online.Adapters;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.Notifications;
    using Siemens.Welrator.Lang.Online.Notifications.NotificationTypes;
    using Siemens.Welrator.PlcLanguages.Online;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    internal class OnlineTagTableServiceDlc : DlcBase, IOnlineTagTableService, IOnlineOnlyTagTableProvider
    {
        /// <summary>
        /// Keyed by the target core object; entries are added only in CreateTargetCache and removed
        /// only by the deletion handler or the Clear in PreDetach.
        /// </summary>
        private Dictionary<ICoreObject, OnlinePlusTargetTagTableCache> m_Cache;
        private ISplOnlineService m_SplOnlineService;
        private IDlc m_NotificationBrokerDlc;
        private ISwControllerTargetFactory m_SwControllerTargetFactory;

        protected override void Attach()
        {
            base.Attach();

            m_Cache = new Dictionary<ICoreObject, OnlinePlusTargetTagTableCache>();

            // The null-conditional call leaves m_SplOnlineService null when the load yields no
            // service provider.
            IServiceProvider splOnlineService = WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider;
            m_SplOnlineService = splOnlineService?.GetService(typeof(ISplOnlineService)) as ISplOnlineService;

            // The same loaded object is later cast to both IOnlineNotificationBrokerService and
            // IOnlineNotificationRegistryService, so it must implement both interfaces.
            m_NotificationBrokerDlc = WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Notifications.INotificationService") as IDlc;
            m_SwControllerTargetFactory = new SwControllerTargetFactory();
        }

        protected override void PreDetach()
        {
            // Each cached target is unhooked from deletion, unsubscribed and disposed; the
            // dictionary is cleared only after the loop, since changing it during the foreach
            // would throw.
            foreach (var tagTableCacheEntry in m_Cache)
            {
                UnregisterTargetDeleted(tagTableCacheEntry.Key);
                UnregisterFromStateChanges(tagTableCacheEntry.Key, tagTableCacheEntry.Value);
                tagTableCacheEntry.Value.Dispose();
            }
            m_Cache.Clear();

            base.PreDetach();
        }

        private OnlinePlusTargetTagTableCache CreateOrGetTagTableCache(ICoreObject onlineTarget)
        {
            // A target that is being deleted or already deleted gets null and no new cache; the
            // public callers turn null into an empty result.
            if (onlineTarget.IsDeleting || onlineTarget.IsDeleted)
            {
                return null;
            }

            OnlinePlusTargetTagTableCache tagTableCache;
            if (!m_Cache.TryGetValue(onlineTarget, out tagTableCache))
            {
                // CreateTargetCache adds the new entry to m_Cache itself, and it can also return
                // null.
                tagTableCache = CreateTargetCache(onlineTarget);
            }
            return tagTableCache;
        }

        private OnlinePlusTargetTagTableCache CreateTargetCache(ICoreObject onlineTargetCoreObj)
        {
            ISwControllerTarget controllerTarget;
            // When no controller target can be made, nothing is cached, so the next request for
            // this target tries again.
            if (!m_SwControllerTargetFactory.TryCreateOnlineTarget(onlineTargetCoreObj, out controllerTarget))
            {
                return null;
            }

            var onlineNotificationBrokerSvc = (IOnlineNotificationBrokerService)m_NotificationBrokerDlc;
            // Both brokers are looked up by the controller target and passed to the cache
            // constructor.
            var offlineTagsModifiedBroker = onlineNotificationBrokerSvc.GetNotificationBroker<OfflineTagsModifiedNotification>(controllerTarget);
            var onlineContentUpdatedModifiedBroker = onlineNotificationBrokerSvc.GetNotificationBroker<OnlineContentUpdatedNotification>(controllerTarget);

            var tagTableCache = new OnlinePlusTargetTagTableCache(
                                        onlineTargetCoreObj,
                                        CoreExtensionFacade.Instance,
                                        IecplUtilitiesFacade.Instance,
                                        offlineTagsModifiedBroker,
                                        onlineContentUpdatedModifiedBroker);

            // Add throws on a duplicate key; this line is reached only after TryGetValue has
            // missed for this target.
            m_Cache.Add(onlineTargetCoreObj, tagTableCache);

            // Subscriptions and the deletion hook are set up only after the entry is in m_Cache,
            // so the deletion handler can always find what it must undo.
            RegisterToStateChanges(controllerTarget, tagTableCache);
            RegisterTargetDeleted(onlineTargetCoreObj);

            return tagTableCache;
        }

        private void RegisterToStateChanges(ISwControllerTarget controllerTarget, OnlinePlusTargetTagTableCache tagTableCache)
        {
            IOnlineNotificationRegistryService onlineNotificationSvc = (IOnlineNotificationRegistryService)m_NotificationBrokerDlc;
            onlineNotificationSvc.Subscribe<OnlineTargetOnlineStateNotification>(controllerTarget, tagTableCache);
            onlineNotificationSvc.Subscribe<OfflineTagsModifiedNotification>(controllerTarget, tagTableCache);
        }

        private void UnregisterFromStateChanges(ICoreObject onlineTargetCoreObj, OnlinePlusTargetTagTableCache tagTableCache)
        {
            ISwControllerTarget controllerTarget;
            // The controller target is rebuilt from the core object rather than stored; if the
            // factory fails here, the method returns without unsubscribing.
            if (!m_SwControllerTargetFactory.TryCreateOnlineTarget(onlineTargetCoreObj, out controllerTarget))
            {
                return;
            }

            IOnlineNotificationRegistryService onlineNotificationSvc = (IOnlineNotificationRegistryService)m_NotificationBrokerDlc;
            onlineNotificationSvc.Unsubscribe<OnlineTargetOnlineStateNotification>(controllerTarget, tagTableCache);
            onlineNotificationSvc.Unsubscribe<OfflineTagsModifiedNotification>(controllerTarget, tagTableCache);
        }

        private void RegisterTargetDeleted(ICoreObject target)
        {
            // Objects that do not implement ICoreObjectEvents get no deletion hook, so their cache
            // is released only in PreDetach.
            if (target is ICoreObjectEvents targetEvents)
            {
                targetEvents.ObjectDeletedEvent += OnTargetObjectDeletedEvent;
            }
        }

        private void UnregisterTargetDeleted(ICoreObject target)
        {
            if (target is ICoreObjectEvents targetEvents)
            {
                targetEvents.ObjectDeletedEvent -= OnTargetObjectDeletedEvent;
            }
        }

        private void OnTargetObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            // The handler is removed first, whether or not a cache exists for the deleted object.
            UnregisterTargetDeleted(e.Object);

            if (m_Cache.TryGetValue(e.Object, out OnlinePlusTargetTagTableCache tagTableCache))
            {
                UnregisterFromStateChanges(e.Object, tagTableCache);
                tagTableCache.Dispose();
                // The entry is removed only after the cache has been unsubscribed and disposed.
                m_Cache.Remove(e.Object);
            }
        }

        /// <summary>
        /// Unlike the public queries, this returns null as it stands when no cache can be made.
        /// </summary>
        OnlinePlusTargetTagTableCache IOnlineTagTableService.GetTagTableCache(ICoreObject onlineTarget)
        {
            return CreateOrGetTagTableCache(onlineTarget);
        }

        public IReadOnlyCollection<IBrowsable> GetRequestedOnlineOnlys(ICoreObject onlineTarget, IBrowsingFilter filter)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            OnlinePlusTargetTagTableCache tagTableCache = CreateOrGetTagTableCache(onlineTarget);
            if (tagTableCache == null)
            {
                return Array.Empty<IBrowsable>();
            }

            var matchedOnlineOnlyTagTables = new List<IBrowsable>();
            var onlineOnlyTagTables = tagTableCache.GetAllTagTables();
            foreach (var onlineOnlyTagTable in onlineOnlyTagTables)
            {
                // A table counts as online-only when the online service finds no offline object
                // for it, and a null filter accepts every table. For example, with three cached
                // tables of which one has an offline counterpart and a null filter, two tables are
                // returned.
                if (m_SplOnlineService.FindOfflineObject(onlineOnlyTagTable) == null &&
                    (filter == null || filter.MatchesFilter(onlineOnlyTagTable as IBrowsable)))
                {
                    matchedOnlineOnlyTagTables.Add((IBrowsable)onlineOnlyTagTable);
                }
            }
            return matchedOnlineOnlyTagTables;
        }

        public IReadOnlyCollection<TagTablePair> GetOnlineOfflineTagTablePairs(ICoreObject onlineTarget, ICoreObject tagFolder)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            OnlinePlusTargetTagTableCache tagTableCache = CreateOrGetTagTableCache(onlineTarget);
            if (tagTableCache == null)
            {
                return Array.Empty<TagTablePair>();
            }

            var tagTablePairList = new List<TagTablePair>();
            // Here the tables come from the cache's tag service for the given folder, and the
            // lookup runs the other way: each table is mapped to its online object with
            // FindOnlineObject.
            var childTagTables = tagTableCache.OnlineTagService.GetTagTables(tagFolder);
            foreach (var childTagTable in childTagTables)
            {
                ICoreObject correspondingOnlineObj = m_SplOnlineService.FindOnlineObject(childTagTable);
                // Tables with no online counterpart are skipped; each pair stores the online
                // object first and the folder's table second.
                if (correspondingOnlineObj != null)
                {
                    tagTablePairList.Add(new TagTablePair(correspondingOnlineObj, childTagTable));
                }
            }
            return tagTablePairList;
        }

        public ICollection<ICoreObject> GetAllTagTables(ICoreObject onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            OnlinePlusTargetTagTableCache tagTableCache = CreateOrGetTagTableCache(onlineTarget);
            if (tagTableCache == null)
            {
                // A fresh empty list is returned for targets that have no cache.
                return new List<ICoreObject>(0);
            }
            // The cache's own collection is returned, not a copy.
            return tagTableCache.GetAllTagTables();
        }

        /// <summary>
        /// The cache is not touched directly; the notifications go out through the brokers for the
        /// target, the same broker types that the cache constructor receives.
        /// </summary>
        public void NotifyOnlineContentUpdated(ICoreObject onlineTargetCoreObj)
        {
            if (!m_SwControllerTargetFactory.TryCreateOnlineTarget(onlineTargetCoreObj, out ISwControllerTarget controllerTarget))
            {
                return;
            }

            var onlineNotificationBrokerSvc = (IOnlineNotificationBrokerService)m_NotificationBrokerDlc;

            var contentUpdatedBroker = onlineNotificationBrokerSvc.GetNotificationBroker<OnlineContentUpdatedNotification>(controllerTarget);
            // The content-updated notification is sent before the tags-modified notification.
            contentUpdatedBroker.Notify(new OnlineContentUpdatedNotification(true));

            var tagsModifiedBroker = onlineNotificationBrokerSvc.GetNotificationBroker<OfflineTagsModifiedNotification>(controllerTarget);
            tagsModifiedBroker.Notify(new OfflineTagsModifiedNotification());
        }

        public void CleanupOnlineObjects(ICoreObject onlineTarget)
        {
            // Every not-yet-deleted table from GetAllTagTables is collected first, so the deletion
            // does not change the collection while it is being enumerated; a null target makes
            // GetAllTagTables throw ArgumentNullException.
            var objectsToDelete = new List<ICoreObject>();
            foreach (var onlineOnlyTagTable in GetAllTagTables(onlineTarget))
            {
                if (!onlineOnlyTagTable.IsDeleted)
                {
                    objectsToDelete.Add(onlineOnlyTagTable);
                }
            }
            // The deletion is issued as one batch through the target's context, and only when
            // there is something to delete.
            if (objectsToDelete.Count > 0)
            {
                onlineTarget.Context.DeleteObjects(objectsToDelete.ToArray());
            }
        }
    }
}
