using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.ProgUnit;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.OnlineServices
{
    /// <summary>
    /// This class publishes Offline UnitData object in case of it's single unit updation and unit creation
    /// Offline UnitData object to be used to set/update the fingerprint container properties
    /// </summary>
    internal class OfflineUnitObserver
    {
        /// <summary>
        /// Event gets triggered when Unit object gets updated
        /// </summary>
        public event EventHandler<UnitChangedEventArgs> UnitChanged
        {
            add
            {
                UnitChanged_Priv += value;

                // Subscribes once, on the first listener; later additions reuse the same
                // subscription because the id is no longer invalid.
                if ((m_NotificationId == NotificationId.InvalidId)
                    && (m_NotificationService != null))
                {
                    m_NotificationId = m_NotificationService.SubscribeNotification(NotificationType.ModelChanged,
                        ModelChangeTypes.Create | ModelChangeTypes.Delete | ModelChangeTypes.Update,
                        UnitData.TypeId, ModelChangedNotificationHandler);
                }
            }

            remove
            {
                // Removing from an empty event does nothing and must not unsubscribe an id that
                // was never obtained.
                if (UnitChanged_Priv != null)
                {
                    UnitChanged_Priv -= value;

                    // The service subscription is dropped only when the last listener leaves, so
                    // notifications cost nothing while nobody listens.
                    if ((UnitChanged_Priv == null) && (m_NotificationService != null))
                    {
                        m_NotificationService.UnsubscribeNotification(m_NotificationId);
                        // Resetting the id lets a later add subscribe again.
                        m_NotificationId = NotificationId.InvalidId;
                    }
                }
            }
        }

        /// <summary>
        /// Private event handler to handle the notification handling in case of single unit update and create
        /// </summary>
        private event EventHandler<UnitChangedEventArgs> UnitChanged_Priv;

        /// <summary>
        /// This is the only constructor which creates instance of Offlineunitobserver class
        /// </summary>
        /// <param name="offlineTarget">Offline Target will be injected from the caller who creates instance</param>
        public OfflineUnitObserver(ICoreObject offlineTarget)
        {
            m_OfflineTarget = offlineTarget;
            // With a null target the service stays null, so adding listeners never subscribes and
            // no events are raised.
            m_NotificationService = offlineTarget?.GetNotificationService();
        }

        /// <summary>
        /// This is the Notification handler for the single unit create and update and does the following
        /// 1. Checks if the model is changed
        /// 2. If changed check if the core object if not null
        /// 3. Check if the object is a type of UnitData
        /// 4. and finally will publish the event to the subscriber
        /// </summary>
        /// <param name="notificationType">notification type</param>
        /// <param name="modelChangeTypes">Change types</param>
        /// <param name="modelChanges">Model change object</param>
        private void ModelChangedNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // The handler runs only while subscribed, so the stored id is valid here.
            IEnumerable<ObjectId> changedObjectIds = modelChanges.GetChangedObjects(m_NotificationId);
            foreach (ObjectId objectId in changedObjectIds)
            {
                // ReturnDeletedObjects is needed so removed units still resolve and reach
                // listeners; without it a deleted unit would be looked up as null and silently
                // skipped.
                ICoreObject unitObjectCO = m_OfflineTarget.Context.LookupInstance(objectId, new LoadParams { ReturnDeletedObjects = true });
                // Only units owned by this observer's offline target are published, so units of
                // other projects in the same context are ignored.
                if ((unitObjectCO != null) && unitObjectCO.IsTypeOf(UnitData.FullName) && (unitObjectCO.GetTarget() == m_OfflineTarget))
                {
                    IObjectChanges objectChanges = modelChanges.GetObjectChanges(objectId);
                    // IsAdded is true only for created units; updates and deletions both arrive
                    // with false, so listeners cannot tell them apart from this flag alone.
                    UnitChanged_Priv?.Invoke(this, new UnitChangedEventArgs(unitObjectCO, objectChanges.IsCreated));
                }
            }
        }



        /// <summary>
        /// Notification ID
        /// </summary>
        private NotificationId m_NotificationId = NotificationId.InvalidId;

        /// <summary>
        /// Offline target injected from the caller to func unit so that this can be passed on the caller to work on it
        /// </summary>
        private readonly ICoreObject m_OfflineTarget;

        /// <summary>
        /// Notification service which is used to handle notification for single unit create and update
        /// </summary>
        private readonly INotificationService m_NotificationService;
    }

    /// <summary>
    /// Generic class to update the args for notification handler
    /// </summary>
    internal sealed class UnitChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The argument is the unit that changed; isAdded marks a newly created unit.
        /// </summary>
        public UnitChangedEventArgs(ICoreObject fingerprintContainberCoreObject, bool isAdded)
        {
            CoreObject = fingerprintContainberCoreObject;
            IsAdded = isAdded;
        }

        public ICoreObject CoreObject { get; }

        public bool IsAdded { get; }
    }
}
