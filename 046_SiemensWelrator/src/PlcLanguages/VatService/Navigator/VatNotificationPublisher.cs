/*
 * Turns object-frame deletions of variable tables into domain messages. The constructor subscribes
 * to before-delete notifications for the variable table type. For each deleted object, the handler
 * builds a domain entity id from the object id bytes and publishes a table-deleted message on the
 * broker. Dispose removes the subscription once; with no finalizer, the subscription lasts until
 * Dispose is called.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainObject.Notification;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    /// <summary>
    /// Publishes Domain messages based on ObjectFrame notifications.
    /// </summary>
    internal class VatNotificationPublisher : IDisposable
    {
        public VatNotificationPublisher(
                IDomainMessageBroker domainMessageBroker,
                IDomainEntityIdFactory domainEntityIdFactory,
                ICorePersistence corePersistence)
        {
            if (domainMessageBroker == null) throw new ArgumentNullException("domainMessageBroker");
            DomainMessageBroker = domainMessageBroker;
            if (domainEntityIdFactory == null) throw new ArgumentNullException("domainEntityIdFactory");
            DomainEntityIdFactory = domainEntityIdFactory;
            if (corePersistence == null) throw new ArgumentNullException("corePersistence");
            // Only the arguments are checked: if the persistence offers no working context
            // provider, the next line throws NullReferenceException.
            IWorkingContextProvider workingContextProvider = corePersistence.GetService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
            this.WorkingContext = workingContextProvider.WorkingContext;
            // If no notification service is offered, the null-conditional call leaves
            // m_NotificationId null, no subscription is made and no messages are ever published.
            this.NotificationService = (INotificationService)corePersistence.GetService(typeof(INotificationService));
            m_NotificationId = NotificationService?.SubscribeNotification(
                            NotificationType.Before,
                            ModelChangeTypes.Delete,
                            VarTableData.TypeId,
                            OnModelChanged);
        }

        public void OnModelChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // Repeats the subscription filter, so calls with any other notification or change type
            // do nothing.
            if (notificationType == NotificationType.Before && modelChangeTypes == ModelChangeTypes.Delete)
            {
                // Reading Value throws InvalidOperationException if the method is called while no
                // subscription exists.
                IEnumerable<Automation.ObjectFrame.ObjectId> objectIds = modelChanges.GetChangedObjects(m_NotificationId.Value);
                foreach (var objectId in objectIds)
                {
                    // The id is built from the provider name and the raw object id bytes; the
                    // message itself carries nothing beyond that id.
                    var domainEntityId = DomainEntityIdFactory.Create<byte[]>(WorkingContext, "Siemens.Welrator.Lang.VAT.DomainEntityProvider", objectId.ToByteArray());
                    DomainMessageBroker.Publish<IVarTableDeletedMessage>(new VarTableDeletedMessage(), domainEntityId);
                }
            }

        }

        #region Dispose pattern
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Clearing the id after unsubscribing means a later call finds nothing left to
                    // remove.
                    if (m_NotificationId.HasValue)
                    {
                        NotificationService?.UnsubscribeNotification(m_NotificationId.Value);
                        m_NotificationId = null;
                    }
                }
                // The flag is set even when disposing is false, although nothing is released in
                // that case.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        private IDomainMessageBroker DomainMessageBroker { get; }
        private IDomainEntityIdFactory DomainEntityIdFactory { get; }
        private IWorkingContext WorkingContext { get; }
        private INotificationService NotificationService { get; }
        private NotificationId? m_NotificationId;
        private bool disposedValue = false;
    }
}
