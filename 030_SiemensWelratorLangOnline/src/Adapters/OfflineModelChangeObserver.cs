using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    /// <summary>
    /// An adapter class of <see cref="IOfflineModelChangeObserver"/> which uses Automation.ObjectFrame.Notification.INotificationService.
    /// This is generic implementation of the <see cref="IOfflineModelChangeObserver"/> . Any Derived from <see cref="IModelChangeFilter{TObject}"/> 
    /// interface could be used as ModelChangeFilter, which provides OfflineModelChangeObserver to observe the model change for the given ModelChangeFilter.
    /// </summary>
    /// <typeparam name="TObject">An interface for the enumeration of the changed objects, which can be generic interface or non generic interface.</typeparam>
    internal class OfflineModelChangeObserver<TObject> : IOfflineModelChangeObserver<TObject>
    {
        private readonly IModelChangeFilter<TObject> m_modelObservation;
        /// <summary>
        /// InvalidId means not subscribed; Start and Stop and the handler all rely on this
        /// sentinel.
        /// </summary>
        private NotificationId m_notificationId;
        private readonly INotificationService m_externalNotificationService;
        private Action<IEnumerable<TObject>> m_modelChangedHandler;

        /// <summary>
        /// Event which can communicate the change notification to dependent module.
        /// ModelChanged event is activated when ModelChanged adds a Handler and deactivated when ModelChanged removes the only 
        /// remaining Handler which is subscribed to it.
        /// </summary>
        public event Action<IEnumerable<TObject>> ModelChanged
        {
            //EXPLANATION
            //The subscription to the notifications is only alive as long as there are actually handlers for the observer.

            add
            {
                // The subscription lives only while there is at least one handler: the first add
                // starts it and removing the last handler stops it. The accessors are not locked,
                // so concurrent add and remove can race.
                bool isFirstSubscriber = m_modelChangedHandler == null;
                m_modelChangedHandler += value;

                if (isFirstSubscriber)
                {
                    Start();
                }
            }
            remove
            {
                m_modelChangedHandler -= value;

                // Removing a handler that was never added leaves the delegate unchanged and does
                // not stop the subscription.
                if (m_modelChangedHandler == null)
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the <see cref="T:Siemens.Simatic.Lang.Online.Adapters.OfflineModelChangeObserver<TObject>"></see> class.
        /// </summary>
        /// <param name="externalNotificationService">The notification service to subscribe and unsubscribe.</param>
        /// <param name="modelObservation">Filter to filter the observed notifications.</param>
        public OfflineModelChangeObserver(INotificationService externalNotificationService,
            IModelChangeFilter<TObject> modelObservation)
        {
            if (externalNotificationService == null)
            {
                throw new ArgumentNullException("externalNotificationService");
            }

            if (modelObservation == null)
            {
                throw new ArgumentNullException("modelObservation");
            }

            m_externalNotificationService = externalNotificationService;
            m_modelObservation = modelObservation;
            m_notificationId = NotificationId.InvalidId;
        }

        /// <summary>
        /// Subscribes for the model change notification using all the ObservedObjects of the given ModelChangeFilter.
        /// </summary>
        private void Start()
        {
            // Guards against a second live subscription, which would leak the first id.
            if (m_notificationId != NotificationId.InvalidId)
            {
                throw new InvalidOperationException("There is already a subscription!");
            }

            IEnumerable<TypeId> changedTypeIds = m_modelObservation.ObservedObjectTypes;
            // With no observed types nothing is subscribed and the id stays InvalidId, so Stop and
            // OnModelChanged treat the observer as inactive.
            if (changedTypeIds.Count() > 0)
            {
                m_notificationId = m_externalNotificationService.SubscribeNotification(NotificationType.ModelChangedNotification,
                    m_modelObservation.ObservedChanges, changedTypeIds, OnModelChanged);
            }
        }

        /// <summary>
        /// Unsubscribes for the model change notification.
        /// </summary>
        private void Stop()
        {
            if (m_notificationId != NotificationId.InvalidId)
            {
                m_externalNotificationService.UnsubscribeNotification(m_notificationId);
                m_notificationId = NotificationId.InvalidId;
            }
        }

        /// <summary>
        /// Notification handler for Model change.
        /// </summary>
        /// <param name="notificationType">The received notification type.</param>
        /// <param name="modelChangeTypes">The received model change type.</param>
        /// <param name="modelChanges">The model changes as <see cref="IModelChanges"/>.</param>
        private void OnModelChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (notificationType != NotificationType.ModelChangedNotification)
            {
                throw new ArgumentException("Notified for an unexpected notification type : " + notificationType.ToString(), "notificationType");
            }

            // The flags need only overlap: a notification carrying Attributes plus other change
            // kinds is accepted.
            if ((modelChangeTypes & m_modelObservation.ObservedChanges) == ModelChangeTypes.None)
            {
                throw new ArgumentException("Notification does not contain any of the expected changes but " + modelChangeTypes.ToString());
            }

            if (modelChanges == null)
            {
                throw new ArgumentNullException("modelChanges");
            }

            // A notification delivered after Stop is ignored, because the id it would be queried
            // with is no longer valid.
            if (m_notificationId == NotificationId.InvalidId)
            {
                return;
            }

            List<TObject> changedObjects = new List<TObject>();
            // The changed objects are fetched per subscription id, so only objects of the observed
            // types for this subscription are listed.
            foreach (ObjectId objectId in modelChanges.GetChangedObjects(m_notificationId))
            {
                TObject changedObject;

                // HasRelevantChange runs first and TryResolveChangedObject only for relevant
                // objects, so resolving can assume the change passed the filter.
                if (m_modelObservation.HasRelevantChange(objectId, modelChanges) &&
                    m_modelObservation.TryResolveChangedObject(objectId, out changedObject))
                {
                    changedObjects.Add(changedObject);
                }
            }

            InvokeModelChangedHandler(changedObjects);
        }

        /// <summary>
        /// Fires the ModelChanged event if the change list is not empty.
        /// </summary>
        /// <param name="changedObjects">List of changed objects, can be empty but not null.</param>
        private void InvokeModelChangedHandler(List<TObject> changedObjects)
        {
            // Subscribers are not called for notifications that resolved no objects.
            if (changedObjects.Count != 0)
            {
                m_modelChangedHandler?.Invoke(changedObjects);
            }
        }
    }
}
