/*
 * Serves transient core objects. Instead of using a failsafe notification service, it subscribes
 * directly to each registered object's ObjectDeletedEvent. A deletion is reported as
 * ObjectIdsDeleted with a one-id list and NotificationType.Delete. Each object must implement
 * ICoreObjectEvents and belong to this service's persistence, otherwise registration throws. On
 * close, the handlers on all cached objects are removed and the cache is cleared.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal class FomNotificationServiceTransient : FomNotificationServiceBase
    {
        public FomNotificationServiceTransient(ICorePersistence corePersistence) : base(corePersistence)
        {
        }

        protected override void OnRegisterCoreObject(ICoreObject coreObject)
        {
            // An object of another persistence is rejected before any handler is attached, so
            // nothing is cached for it.
            if (!HandlesCoreObject(coreObject))
            {
                throw new InvalidOperationException("Cannot register this core object, because core object is not transient.");
            }

            GetCoreObjectEvents(coreObject).ObjectDeletedEvent += CoreObjectEventsObjectDeletedEvent;
        }

        protected override void OnUnregisterCoreObject(ObjectId objectId)
        {
            // This throws KeyNotFoundException if the id is not cached, since the base class calls
            // this method before RemoveFromCache.
            ICoreObject coreObject = GetCoreObject(objectId);
            if (!HandlesCoreObject(coreObject))
            {
                throw new InvalidOperationException("Cannot unregister this core object, because core object is not transient.");
            }

            RemoveEvents(coreObject);
        }

        protected override void CleanupCache()
        {
            // The loop enumerates the cache's values and the cache is cleared only after the loop,
            // so the dictionary is not changed during enumeration.
            foreach (ICoreObject coreObject in CachedCoreObjects)
            {
                RemoveEvents(coreObject);
            }
            ClearCache();
        }

        private void RemoveEvents(ICoreObject coreObject)
        {
            GetCoreObjectEvents(coreObject).ObjectDeletedEvent -= CoreObjectEventsObjectDeletedEvent;
        }

        private ICoreObjectEvents GetCoreObjectEvents(ICoreObject coreObject)
        {
            var coreObjectEvents = coreObject as ICoreObjectEvents;
            if (!(coreObject is ICoreObjectEvents))
            {
                throw new InvalidOperationException("Transient core object has no core object events!");
            }
            return coreObjectEvents;
        }

        private void CoreObjectEventsObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            // The id comes from the object carried in the event args, and the list always has
            // exactly one element.
            InvokeObjectIdsDeleted(new ChangeOccuredEventArgs(new List<ObjectId>{ e.Object.Id }, NotificationType.Delete));
        }
    }
}
