/*
 * Tracks the tag tables that belong to one offline target and raises TagTablesChanged when model
 * notifications touch any of them. The first handler added to the public event takes a snapshot of
 * the target's tag tables through the lazily loaded tag service and subscribes to model
 * notifications for the tag table type. ModelChangedNotificationHandler keeps that snapshot
 * current and reports the affected tables. Removing the last handler drops the snapshot and the
 * subscription, so the next add starts over from a fresh snapshot.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.PlcLanguages.SplTagService;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal class OfflineTagTableObserver
    {
        private readonly ICoreObject m_OfflineTarget;

        private readonly INotificationService m_NotificationService;

        private ISplTagService m_TagService;

        private IList<ICoreObject> m_TagTables;

        private NotificationId m_NotificationId = NotificationId.InvalidId;

        public OfflineTagTableObserver(ICoreObject target, INotificationService notificationService)
        {
            this.m_OfflineTarget = target;
            this.m_NotificationService = notificationService;
        }

        private ISplTagService OfflineTagService
        {
            get
            {
                // The tag service is loaded by name from the target's working context on first use
                // and cached in m_TagService after that.
                return this.m_TagService ?? (this.m_TagService = (ISplTagService) this.m_OfflineTarget.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService"));
            }
        }

        public event EventHandler<TagTablesChangedEventArgs> TagTablesChanged
        {
            add
            {
                this.TagTablesChanged_Priv += value;

                // Only the first add subscribes. With no notification service, nothing is
                // snapshotted or subscribed, so the handler never runs and handlers are never
                // called.
                if (this.m_NotificationId == NotificationId.InvalidId && this.m_NotificationService != null)
                {
                    this.m_TagTables = new List<ICoreObject>(this.OfflineTagService.GetAllTagTables(this.m_OfflineTarget));
                    this.m_NotificationId = this.m_NotificationService.SubscribeNotification(NotificationType.ModelNotification, ModelChangeTypes.ObjectChanged | ModelChangeTypes.ObjectCreated | ModelChangeTypes.ObjectDeleted | ModelChangeTypes.ObjectLinksChanged, EAMTZTagTableData.TypeId, this.ModelChangedNotificationHandler);
                }
            }
            remove
            {
                // Removing a handler when none is registered does nothing.
                if (this.TagTablesChanged_Priv != null)
                {
                    this.TagTablesChanged_Priv -= value;
                    // Once the last handler is gone, the id is reset to InvalidId so that a later
                    // add resubscribes and rebuilds m_TagTables.
                    if (this.TagTablesChanged_Priv == null)
                    {
                        this.m_TagTables = null;
                        this.m_NotificationService?.UnsubscribeNotification(this.m_NotificationId);
                        this.m_NotificationId = NotificationId.InvalidId;
                    }
                }
            }
        }

        private void ModelChangedNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            var modifiedTagTables = new List<ChangedTagTable>();

            var changedObjects = modelChanges.GetChangedObjects(this.m_NotificationId);
            foreach (var objectId in changedObjects)
            {
                // ReturnDeletedObjects lets deleted tag tables still resolve, so they can be
                // reported and removed from the snapshot instead of being skipped as null.
                var changedObject = this.m_OfflineTarget.Context.LookupInstance(objectId, new LoadParams {ReturnDeletedObjects = true});
                if (changedObject == null || !changedObject.IsTypeOf(EAMTZTagTableData.FullName))
                {
                    continue;
                }

                var objectChanges = modelChanges.GetObjectChanges(objectId);

                // A newly created table is adopted only if its target is this observer's target
                // and it is not already in the snapshot.
                if (objectChanges.IsCreated)
                {
                    var tagTableTarget = changedObject.GetTarget();
                    if (tagTableTarget == this.m_OfflineTarget && !this.m_TagTables.Contains(changedObject))
                    {
                        this.m_TagTables.Add(changedObject);
                    }
                }

                // This check comes after the add and before the remove. As a result, a table
                // created in this notification is reported at once, and a deleted table is
                // reported one last time before it leaves the snapshot.
                if (this.m_TagTables.Contains(changedObject))
                {
                    modifiedTagTables.Add(new ChangedTagTable(changedObject, objectChanges.IsChanged));
                }

                if (objectChanges.IsDeleted)
                {
                    this.m_TagTables.Remove(changedObject);
                }
            }

            // The event fires at most once per notification and carries every affected known
            // table. Notifications that touch no known table raise nothing.
            if (modifiedTagTables.Count > 0)
            {
                this.TagTablesChanged_Priv?.Invoke(this, new TagTablesChangedEventArgs(modifiedTagTables));
            }
        }

        private event EventHandler<TagTablesChangedEventArgs> TagTablesChanged_Priv;
    }
}
