/*
 * Gives the transient and persistence notification services a shared lifecycle. Registration is
 * guarded by the inherited object cache, and each derived class supplies the hooks for
 * subscribing, unsubscribing and cleanup. When the persistence's working context closes, the
 * derived cleanup runs first and PersistenceClosed is raised afterwards, so listeners always see a
 * service that is already cleaned up.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal abstract class FomNotificationServiceBase : FomNotificationServiceObjectCache, IFomNotificationService
    {
        protected abstract void CleanupCache();

        protected abstract void OnUnregisterCoreObject(ObjectId objectId);

        protected abstract void OnRegisterCoreObject(ICoreObject coreObject);

        protected FomNotificationServiceBase(ICorePersistence corePersistence) : base(corePersistence)
        {
        }

        protected override void OnPersistenceClosedEvent()
        {
            CleanupCache();
            var handler = PersistenceClosed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void RegisterCoreObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // An id that is already cached is ignored, so registering the same object twice calls
            // OnRegisterCoreObject only once. If the hook throws, nothing is added to the cache.
            if (!Contains(coreObject.Id))
            {
                OnRegisterCoreObject(coreObject);
                AddToCache(coreObject);
            }
        }

        public void UnregisterCoreObject(ObjectId objectId)
        {
            // The hook runs before the cache entry is removed because the transient service looks
            // the object up with GetCoreObject. An id that is not cached makes the call fail.
            OnUnregisterCoreObject(objectId);
            RemoveFromCache(objectId);
        }

        public bool HandlesCoreObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Matches by persistence equality, so all objects of one persistence are handled by
            // the same service.
            return coreObject.Persistence.Equals(CorePersistence);
        }

        public event EventHandler<ChangeOccuredEventArgs> ObjectIdsDeleted;
        public event EventHandler<EventArgs> PersistenceClosed;

        protected void InvokeObjectIdsDeleted(ChangeOccuredEventArgs e)
        {
            var handler = ObjectIdsDeleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
