/*
 * Maps core object ids to weakly referenced F-objects, so an F-object can be reused for its core
 * object without being kept alive. Register stores only valid, non-deleting objects and registers
 * the core object with the notification holder. TryGetValidObject evicts entries whose target was
 * collected or that are no longer valid. Deletion notifications put cached ids into a
 * transaction-local set, which hides them from lookups and calls PreDelete. A later create in an
 * OfflineOnline notification reverses this, and each executed command evicts the marked ids. Every
 * removal goes through DisposeAndUnregister, which disposes the F-object and unregisters the id.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;
    using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification;
    using Siemens.Welrator.Safety.Interface.FOM.Caching;

    internal class FailsafeObjectCache : IFailsafeObjectCache, IDisposable
    {
        /// <summary>
        /// Number of Register calls between sweeps for collected entries. It must be nonzero,
        /// because CheckForCacheCleanup takes the counter modulo this value.
        /// </summary>
        internal static int s_CleanupCacheCount = 2000;

        /// <summary>
        /// Weak references let cached F-objects be garbage-collected. A collected entry is removed
        /// when a lookup or a sweep finds its Target null.
        /// </summary>
        private readonly IDictionary<ObjectId, WeakReference> m_Cache;
        /// <summary>
        /// Ids reported deleted while cached. They count as invalid for lookups until the next
        /// executed command evicts them or an OfflineOnline create notification restores them.
        /// </summary>
        private readonly ISet<ObjectId> m_TransactionLocallyDeletedObjects;
        private readonly IFomNotificationServiceHolder m_FactoryNotification;
        private readonly IObjectKeeper m_ObjectKeeper;
        private readonly ICommandProcessor m_CommandProcessor;
        /// <summary>
        /// Counts Register calls modulo s_CleanupCacheCount, not lookups.
        /// </summary>
        private int m_TryGetCount;

        public FailsafeObjectCache(IFomNotificationServiceHolder factoryNotification, IObjectKeeper objectKeeper, ICommandProcessor commandProcessor)
        {
            if (factoryNotification == null)
            {
                throw new ArgumentNullException("factoryNotification");
            }

            if (objectKeeper == null)
            {
                throw new ArgumentNullException("objectKeeper");
            }

            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            this.m_FactoryNotification = factoryNotification;
            m_ObjectKeeper = objectKeeper;
            m_CommandProcessor = commandProcessor;

            m_FactoryNotification.ObjectIdsDeleted += FactoryNotificationObjectIdsDeleted;

            m_Cache = new Dictionary<ObjectId, WeakReference>();
            m_TransactionLocallyDeletedObjects = new HashSet<ObjectId>();
            m_CommandProcessor.Executed += OnCommandProcessorExecuted;
        }

        /// <summary>
        /// Runs after each command. It passes false so that RemoveFromCache does not modify the set
        /// being iterated; the set is then cleared in one step.
        /// </summary>
        private void OnCommandProcessorExecuted(object sender, CommandCancelEventArgs e)
        {
            m_TransactionLocallyDeletedObjects.ForEach(t => RemoveFromCache(t, false));
            m_TransactionLocallyDeletedObjects.Clear();
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        public void Clear()
        {
            // DisposeAndUnregister only reads the dictionary, so iterating Keys while calling it
            // is allowed. The entries are dropped together afterwards.
            foreach(var id in m_Cache.Keys)
            {
                DisposeAndUnregister(id);
            }

            m_Cache.Clear();
            m_TransactionLocallyDeletedObjects.Clear();
        }

        /// <summary>
        /// Removes the cache entry for objects with the given id.
        /// </summary>
        /// <param name="id">The object id to remove any cache entry for.</param>
        public void Remove(ObjectId id)
        {
            // Unknown ids are ignored, because DisposeAndUnregister indexes the dictionary
            // directly.
            if(!m_Cache.ContainsKey(id))
            {
                return;
            }

            m_TransactionLocallyDeletedObjects.Remove(id);
            DisposeAndUnregister(id);
            m_Cache.Remove(id);
        }

        /// <summary>
        /// Tries the get failsafe object from the cache for the given core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="result">The result.</param>
        /// <returns>
        /// A value indicating that a valid object could be found
        /// </returns>
        public bool TryGetValidObject(ICoreObject coreObject, out IFObject result)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // An entry that exists but fails IsValidObject is disposed and evicted, so a following
            // Register for the same core object passes VerifyNotCached. A collected target is
            // already removed inside TryTakeFromCache and leaves result null.
            if (TryTakeFromCache(coreObject, out result) && !IsValidObject(result))
            {
                RemoveFromCache(coreObject.Id);
                result = null;
            }

            return result != null;
        }

        /// <summary>
        /// Registers the failsafe object with the given core object as key.
        /// </summary>
        /// <param name="failsafeObject">The failsafe object.</param>
        /// <param name="coreObject">The core object.</param>
        public void Register(IFObject failsafeObject, ICoreObject coreObject)
        {
            if (failsafeObject == null)
            {
                throw new ArgumentNullException("failsafeObject");
            }

            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Throws when a valid object is already cached for this id. As a side effect, a stale
            // or invalid entry for the id is evicted first.
            VerifyNotCached(coreObject);

            // An invalid or deleting object is not cached, yet it is still marked by the object
            // keeper below. For example, with IsDeleting true, m_Cache stays unchanged and
            // RegisterCoreObject is skipped.
            if (failsafeObject.IsValid && !failsafeObject.IsDeleting)
            {
                m_FactoryNotification.RegisterCoreObject(coreObject);
                m_Cache[coreObject.Id] = new WeakReference(failsafeObject);
            }

            CheckForCacheCleanup();
            m_ObjectKeeper.MarkObject(failsafeObject);
        }

        private void CheckForCacheCleanup()
        {
            // With the default of 2000, the counter runs 1 to 1999 and then wraps to 2000 % 2000 =
            // 0, so every 2000th Register sweeps the cache.
            m_TryGetCount++;
            m_TryGetCount %= s_CleanupCacheCount;

            if (m_TryGetCount == 0)
            {
                CleanupCache();
            }
        }

        private void VerifyNotCached(ICoreObject coreObject)
        {
            IFObject obj;
            if (TryGetValidObject(coreObject, out obj))
            {
                throw new InvalidOperationException(string.Format("The core object (if={0}) already part of the cache.",coreObject.Id));
            }
        }
        
        private bool TryTakeFromCache(ICoreObject coreObject, out IFObject result)
        {
            result = null;

            WeakReference weakReference;
            // A hit whose Target is null means the F-object was collected. The entry is then
            // removed and the lookup reports a miss.
            if(m_Cache.TryGetValue(coreObject.Id, out weakReference))
            {
                result = (IFObject)weakReference.Target;

                if(result == null)
                {
                    RemoveFromCache(coreObject.Id);
                }

                return result != null;
            }

            return false;
        }

        private void CleanupCache()
        {
            //// copy the list of keys, because the foreach will remove items and modify the list.
            foreach (var objectId in m_Cache.Where(t => t.Value.Target == null).Select(t => t.Key).ToList())
            {
                // For these entries DisposeFObject finds no target, so removal only unregisters
                // the id from the notification holder.
                RemoveFromCache(objectId);
            }
        }

        private bool IsValidObject(IFObject fObject)
        {
            // An object is valid only if its caching state, when it implements
            // IFObjectCachingState, says so, IsValid is true, and its id is not marked deleted in
            // the current transaction.
            return IsValidCachedObject(fObject) && fObject.IsValid && !m_TransactionLocallyDeletedObjects.Contains(fObject.Id);
        }

        private bool IsValidCachedObject(IFObject fObject)
        {
            var state = fObject as IFObjectCachingState;
            // Objects that carry no caching state count as valid here.
            return state == null || state.IsValidCached;
        }

        private void FactoryNotificationObjectIdsDeleted(object sender, ChangeOccuredEventArgs e)
        {
            foreach (var changedObject in e.ObjectChanges)
            {
                // Only ids present in the cache are marked; deletions of uncached objects are
                // ignored.
                if (changedObject.Value.IsDeleted && m_Cache.ContainsKey(changedObject.Key))
                {
                    MarkAsDeleted(changedObject.Key);
                }

                // A create during an OfflineOnline notification for a marked id removes the mark
                // and calls UndoPreDelete, so lookups see the cached object again.
                if (changedObject.Value.IsCreated && e.NotificationType == NotificationType.OfflineOnline && m_TransactionLocallyDeletedObjects.Contains(changedObject.Key))
                {
                    RemoveDeletionMark(changedObject.Key);
                }
            }
        }

        private void RemoveDeletionMark(ObjectId objectId)
        {
            m_TransactionLocallyDeletedObjects.Remove(objectId);
            HandlePreDeletion(objectId, o => o.UndoPreDelete());
        }

        private void MarkAsDeleted(ObjectId objectId)
        {
            m_TransactionLocallyDeletedObjects.Add(objectId);
            HandlePreDeletion(objectId, o => o.PreDelete());
        }

        private void HandlePreDeletion(ObjectId objectId, Action<IPreDeletableFObject> doAction)
        {
            WeakReference reference;
            // The entry may already have been evicted; then no action is taken. Collected targets
            // and objects that are not IPreDeletableFObject are skipped as well.
            if (!m_Cache.TryGetValue(objectId, out reference)) return;
            var preDeletable = reference.Target as IPreDeletableFObject;
            if (preDeletable != null)
            {
                doAction(preDeletable);
            }
        }

        private void RemoveFromCache(ObjectId objectId, bool removeFromTransientDeletedObjects = true)
        {
            // The default of true keeps the deleted set consistent with the cache. The command
            // handler passes false while it iterates that set.
            if (removeFromTransientDeletedObjects && m_TransactionLocallyDeletedObjects.Contains(objectId))
            {
                m_TransactionLocallyDeletedObjects.Remove(objectId);
            }

            DisposeAndUnregister(objectId);
            m_Cache.Remove(objectId);
        }

        private void DisposeAndUnregister(ObjectId objectId)
        {
            // Requires the id to be in the cache; the indexer throws KeyNotFoundException
            // otherwise.
            DisposeFObject(m_Cache[objectId]);
            m_FactoryNotification.UnregisterCoreObject(objectId);
        }

        private void DisposeFObject(WeakReference weakReference)
        {
            // Target is null once the object is collected, and not every F-object is disposable;
            // both cases are skipped.
            var disposable = weakReference.Target as IDisposable;

            if(disposable != null)
            {
                disposable.Dispose();
            }
        }

        public void Dispose()
        {
            // Clear disposes the cached objects before the event handlers are detached.
            Clear();
            m_CommandProcessor.Executed -= OnCommandProcessorExecuted;
            m_FactoryNotification.ObjectIdsDeleted -= FactoryNotificationObjectIdsDeleted;
        }
    }
}
