/*
 * Serves read-only persistences. Registration and unregistration do nothing and no object is
 * cached, so its only activity is raising PersistenceClosed when the persistence's working context
 * closes, which lets the holder drop it. HandlesCoreObject matches by persistence equality, as the
 * other services do.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal class FomNotificationServiceReadOnly : FomNotificationServiceObjectCache, IFomNotificationService
    {
        public FomNotificationServiceReadOnly(ICorePersistence corePersistence)
            : base(corePersistence)
        {
        }

        public void RegisterCoreObject(ICoreObject coreObject)
        {
        }

        public void UnregisterCoreObject(ObjectId objectId)
        {
        }

        public bool HandlesCoreObject(ICoreObject coreObject)
        {
            return CorePersistence.Equals(coreObject.Persistence);
        }

        public event EventHandler<ChangeOccuredEventArgs> ObjectIdsDeleted;
        public event EventHandler<EventArgs> PersistenceClosed;

        protected override void OnPersistenceClosedEvent()
        {
            var handler = PersistenceClosed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
