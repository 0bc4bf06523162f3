/*
 * Tracks registered core objects, added as objects and removed by ObjectId, answers whether it
 * handles a given one, and raises events when object ids are deleted or the persistence closes.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal interface IFomNotificationService
    {
        void RegisterCoreObject(ICoreObject coreObject);
        void UnregisterCoreObject(ObjectId objectId);

        bool HandlesCoreObject(ICoreObject coreObject);

        event EventHandler<ChangeOccuredEventArgs> ObjectIdsDeleted;
        event EventHandler<EventArgs> PersistenceClosed;
    }
}
