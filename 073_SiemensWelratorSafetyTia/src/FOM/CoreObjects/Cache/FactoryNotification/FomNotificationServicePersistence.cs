/*
 * Serves ordinary persistent objects. It groups registered object ids by their type and registers
 * each type once with a failsafe notification service. Each ChangeOccuredEvent from that service
 * is re-raised unchanged as ObjectIdsDeleted. When the last id of a type is removed, the type is
 * unregistered. When the persistence closes, the failsafe service is unhooked and disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal class FomNotificationServicePersistence : FomNotificationServiceBase
    {
        private readonly IFailsafeNotificationService m_NotificationService;
        /// <summary>
        /// There is one entry per TypeId, and lookups use SingleOrDefault, so a second entry for
        /// the same type would make them throw.
        /// </summary>
        private readonly List<IFomTypeId> m_HandledTypes;
        private readonly IFomNotificationFactory m_FomNotificationFactory;

        public FomNotificationServicePersistence(
            IFailsafeNotificationService notificationService,
            IFomNotificationFactory fomNotificationFactory,
            ICorePersistence corePersistence)
            : base(corePersistence)
        {
            if (notificationService == null)
            {
                throw new ArgumentNullException("notificationService");
            }
            if (fomNotificationFactory == null)
            {
                throw new ArgumentNullException("fomNotificationFactory");
            }
            if (corePersistence == null)
            {
                throw new ArgumentNullException("corePersistence");
            }
            m_NotificationService = notificationService;
            // The subscription is made here and removed only in CleanupCache, which runs when the
            // persistence's working context closes.
            m_NotificationService.ChangeOccuredEvent += NotificationServiceChangeOccuredEvent;
            m_FomNotificationFactory = fomNotificationFactory;
            m_HandledTypes = new List<IFomTypeId>();
        }

        protected override void OnRegisterCoreObject(ICoreObject coreObject)
        {
            GetFailsafeTypeId(coreObject).RegisterObjectId(coreObject.Id);
        }

        protected override void OnUnregisterCoreObject(ObjectId objectId)
        {
            RemoveObject(objectId);
        }

        protected override void CleanupCache()
        {
            m_NotificationService.ChangeOccuredEvent -= NotificationServiceChangeOccuredEvent;

            // The failsafe service is disposed here, so this instance is not usable after its
            // persistence has closed.
            m_NotificationService.Dispose();

            m_HandledTypes.Clear();
        }

        /// <summary>
        /// Example: registering objects A and B of type T creates one FomTypeId for T and calls
        /// Register(T) only for the first object, A; B is then added to the same set.
        /// </summary>
        private IFomTypeId GetFailsafeTypeId(ICoreObject coreObject)
        {
            TypeId typeId = coreObject.GetObjectType().Id;
            IFomTypeId failsafeTypeId = m_HandledTypes.SingleOrDefault(t => t.TypeId == typeId);
            if (failsafeTypeId == null)
            {
                failsafeTypeId = m_FomNotificationFactory.CreateFomTypeId(typeId);
                m_NotificationService.Register(typeId);
                m_HandledTypes.Add(failsafeTypeId);
            }
            return failsafeTypeId;
        }

        private void NotificationServiceChangeOccuredEvent(object sender, ChangeOccuredEventArgs e)
        {
            InvokeObjectIdsDeleted(e);
        }

        private void RemoveObject(ObjectId objectId)
        {
            // An id that belongs to no handled type is ignored. Continuing the example, removing A
            // leaves B, so T stays registered; removing B empties the set, and RemoveTypeId calls
            // Unregister(T).
            IFomTypeId failsafeTypeId = m_HandledTypes.SingleOrDefault(t => t.ContainsObjectId(objectId));
            if (failsafeTypeId != null)
            {
                failsafeTypeId.RemoveObjectId(objectId);
                if (failsafeTypeId.IsEmpty())
                {
                    RemoveTypeId(failsafeTypeId);
                }
            }
        }

        private void RemoveTypeId(IFomTypeId failsafeTypeId)
        {
            m_NotificationService.Unregister(failsafeTypeId.TypeId);
            m_HandledTypes.Remove(failsafeTypeId);
        }
    }
}
