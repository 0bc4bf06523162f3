/*
 * Forms the base of every notification service. It holds the persistence a service belongs to, a
 * map of the core objects registered with it keyed by id, and a subscription to the persistence's
 * working-context closed event. The private handler unsubscribes and then calls the abstract
 * OnPersistenceClosedEvent that each derived service implements. AddToCache rejects objects from
 * another persistence, and RemoveFromCache rejects ids that are not cached.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal abstract class FomNotificationServiceObjectCache
    {
        private readonly IWorkingContext m_PersistenceWorkingContext;

        protected abstract void OnPersistenceClosedEvent();

        private readonly IDictionary<ObjectId, ICoreObject> m_CachedCoreObjects =
            new Dictionary<ObjectId, ICoreObject>();

        protected FomNotificationServiceObjectCache(ICorePersistence corePersistence)
        {
            if (corePersistence == null)
            {
                throw new ArgumentNullException("corePersistence");
            }

            CorePersistence = corePersistence;

            // The persistence must also be an IDlc, otherwise this cast throws
            // InvalidCastException during construction.
            m_PersistenceWorkingContext = ((IDlc) corePersistence).WorkingContext;
            // The method group binds to the two-argument private overload, not the abstract
            // parameterless one, because only that overload fits an event handler signature.
            m_PersistenceWorkingContext.WorkingContextClosedEvent += OnPersistenceClosedEvent;
        }

        private void OnPersistenceClosedEvent(object sender, EventArgs e)
        {
            // Because the handler unsubscribes first, a later raise of the same event no longer
            // reaches this object.
            m_PersistenceWorkingContext.WorkingContextClosedEvent -= OnPersistenceClosedEvent;

            OnPersistenceClosedEvent();
        }

        protected ICorePersistence CorePersistence { get; private set; }

        protected IEnumerable<ICoreObject> CachedCoreObjects
        {
            get { return m_CachedCoreObjects.Values; }
        }

        protected void AddToCache(ICoreObject coreObject)
        {
            // The test is reference inequality on the interface type, so the object must carry the
            // same persistence instance, not merely an equal one.
            if (IsDifferentPersistence(coreObject))
            {
                throw new InvalidOperationException(
                    String.Format(
                        "The core object persistence {0} does not match the object factory persistence.",
                        coreObject.Id));
            }
            // Dictionary.Add throws on a duplicate id, so callers check Contains first.
            m_CachedCoreObjects.Add(coreObject.Id, coreObject);
        }

        protected void RemoveFromCache(ObjectId objectId)
        {
            if (!m_CachedCoreObjects.ContainsKey(objectId))
            {
                throw new InvalidOperationException("The core object is not part of the cache.");
            }
            m_CachedCoreObjects.Remove(objectId);
        }

        protected ICoreObject GetCoreObject(ObjectId objectId)
        {
            // The indexer throws KeyNotFoundException for an id that is not cached.
            return m_CachedCoreObjects[objectId];
        }

        protected bool Contains(ObjectId objectId)
        {
            return m_CachedCoreObjects.ContainsKey(objectId);
        }

        private bool IsDifferentPersistence(ICoreObject coreObject)
        {
            return coreObject.Persistence != CorePersistence;
        }

        protected void ClearCache()
        {
            m_CachedCoreObjects.Clear();
        }
    }
}
