/*
 * Keeps one notification service per persistence and routes register and unregister calls for core
 * objects to the right one. It creates services on demand through the factory it registers on
 * attach. Each service's ObjectIdsDeleted is re-raised as the holder's own event with the holder
 * as sender, and each service's PersistenceClosed makes the holder unhook and drop that service. A
 * second map from object id to core object lets UnregisterCoreObject, which receives only an id,
 * find the persistence and so the service. Detaching unhooks all services and clears both
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
    internal class FomNotificationServiceHolder : AbstractDlc, IFomNotificationServiceHolder
    {
        /// <summary>
        /// At most one entry may handle a given persistence, because
        /// TryGetExistingFomNotificationService uses SingleOrDefault and would throw if two entries
        /// matched.
        /// </summary>
        private readonly IList<IFomNotificationService> m_NotificationServices = new List<IFomNotificationService>();

        private readonly IDictionary<ObjectId, ICoreObject> m_CoreObjectCache =
            new Dictionary<ObjectId, ICoreObject>();

        private FomNotificationServiceHolder()
        {
        }

        public event EventHandler<ChangeOccuredEventArgs> ObjectIdsDeleted;

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            // The factory must be registered here before any RegisterCoreObject call, because
            // GetOrCreateFomNotificationService resolves it.
            Register<IFomNotificationFactory, FomNotificationFactory>();
        }

        protected override void OnPreDetach()
        {
            base.OnPreDetach();
            CleanUpCache();
        }

        public void RegisterCoreObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            GetOrCreateFomNotificationService(coreObject).RegisterCoreObject(coreObject);

            // The service already ignores duplicates, and this check stops a second registration
            // of the same id from throwing in Dictionary.Add.
            if (!m_CoreObjectCache.ContainsKey(coreObject.Id))
            {
                m_CoreObjectCache.Add(coreObject.Id, coreObject);
            }
        }

        public void UnregisterCoreObject(ObjectId objectId)
        {
            ICoreObject coreObject;
            // An id that was never registered, or was already unregistered, leaves everything
            // unchanged.
            if (m_CoreObjectCache.TryGetValue(objectId, out coreObject))
            {
                IFomNotificationService fomNotificationService;
                if (TryGetExistingFomNotificationService(coreObject, out fomNotificationService))
                {
                    fomNotificationService.UnregisterCoreObject(objectId);
                }
                // The entry is dropped even when no service is found, for example after that
                // persistence closed and its service was removed.
                m_CoreObjectCache.Remove(objectId);
            }
        }

        private void CleanUpCache()
        {
            // ToList takes a copy because RemoveNotificationServiceFromCache removes items from
            // m_NotificationServices while the loop runs.
            foreach (var fomNotificationService in m_NotificationServices.ToList())
            {
                RemoveNotificationServiceFromCache(fomNotificationService);
            }
            m_CoreObjectCache.Clear();
        }

        private IFomNotificationService GetOrCreateFomNotificationService(ICoreObject coreObject)
        {
            IFomNotificationService fomNotificationService;
            if (!TryGetExistingFomNotificationService(coreObject, out fomNotificationService))
            {
                // A new service is created only when none matches, which keeps the
                // one-service-per-persistence rule.
                fomNotificationService = Resolve<IFomNotificationFactory>().CreateFomNotificationService(coreObject);
                fomNotificationService.ObjectIdsDeleted += OnObjectIdsDeleted;
                fomNotificationService.PersistenceClosed += OnPersistenceClosed;
                m_NotificationServices.Add(fomNotificationService);
            }
            return fomNotificationService;
        }

        private void OnPersistenceClosed(object sender, EventArgs e)
        {
            // The sender is a service this holder subscribed to in
            // GetOrCreateFomNotificationService.
            var fomNotificationService = (IFomNotificationService)sender;
            RemoveNotificationServiceFromCache(fomNotificationService);
        }

        private bool TryGetExistingFomNotificationService(ICoreObject coreObject, out IFomNotificationService fomNotificationService)
        {
            fomNotificationService = m_NotificationServices.SingleOrDefault(t => t.HandlesCoreObject(coreObject));
            return fomNotificationService != null;
        }

        private void OnObjectIdsDeleted(object sender, ChangeOccuredEventArgs e)
        {
            InvokeObjectIdsDeleted(e);
        }

        private void RemoveNotificationServiceFromCache(IFomNotificationService fomNotificationService)
        {
            fomNotificationService.ObjectIdsDeleted -= OnObjectIdsDeleted;
            fomNotificationService.PersistenceClosed -= OnPersistenceClosed;
            m_NotificationServices.Remove(fomNotificationService);
        }

        private void InvokeObjectIdsDeleted(ChangeOccuredEventArgs e)
        {
            var handler = ObjectIdsDeleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
