using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.Lang.IPI.Target.Notification;
using System;
using System.Linq;
using Siemens.Welrator.Lang.Common.Toolbox;
using BlockInterfaceNotificationChangeTypes = Siemens.Welrator.Lang.Common.BlockInterface.BlockInterfaceNotificationChangeTypes;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// This class implements the DLC 'Siemens.Welrator.Lang.IPE.BlockInterface.NotificationManager'
    /// which provides a client with write-notifications about the block interface
    /// </summary>
    public sealed class IpeStructureNotificationForwarder : AbstractDlc, IStructureNotificationForwarder, IIpeStructureNotificationInvoker
    {
        #region Fields

        /// <summary>
        /// Name of the DLC
        /// </summary>
        public const string                                 DlcName = "Siemens.Welrator.Lang.IPE.BlockInterface.NotificationManager";

        /// <summary>
        /// Set by SubscribeInternal and cleared by Unsubscribe; every forwarding path returns early
        /// while it is null, so events arriving after Unsubscribe are dropped.
        /// </summary>
        private IStructureNotificationHandler               m_Handler;
        private ITargetSubscription                         m_WriteCreatedDeletedSubscription;
        private ITargetSubscription                         m_UndoRedoSubscription;
        
        #endregion

        #region Constructor

        /// <summary>
        /// Private constructor: instances are only created through the DLC loading mechanism, not
        /// with new.
        /// </summary>
        private IpeStructureNotificationForwarder()
        {
        }

        #endregion

        #region Methods

        #region IStructureNotificationForwarder Members

        void IStructureNotificationForwarder.SubscribeInternal(IWorkingContext context, IStructureNotificationHandler handler)
        {
            // The handler is stored before the null check on context, so a call with a null
            // context still leaves the handler set.
            m_Handler = handler;
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // If the target notification service cannot be loaded, no subscriptions are made and
            // the handler receives nothing from this forwarder.
            var targetNotificationService = (ITargetNotificationService)context.DlcManager.Load("Siemens.Welrator.Lang.IPI.Target.TargetNotificationService");
            if (targetNotificationService == null)
                return;

            // Write notifications cover only creation and deletion of instances and trefs;
            // attribute writes are not subscribed here.
            m_WriteCreatedDeletedSubscription = targetNotificationService.CreateSubscription(NotificationType.Write);
            m_WriteCreatedDeletedSubscription
                .AddInstanceCreation()
                .AddInstanceDeletion()
                .AddTrefCreation()
                .AddTrefDeletion()
                .Subscribe(IpiTargetInstanceChanges);

            // The undo/redo subscription also listens to every target attribute, but
            // ForwardUpdateBLEvents only forwards the deletions among them.
            m_UndoRedoSubscription = targetNotificationService.CreateSubscription(NotificationType.UndoRedo);
            m_UndoRedoSubscription
                .AddInstanceCreation()
                .AddInstanceDeletion()
                .AddTrefCreation()
                .AddTrefDeletion()
                .AddNotifyAttribute(IpiTargetAttributes.Any)
                .Subscribe(ForwardUpdateBLEvents);
        }

        void IStructureNotificationForwarder.Unsubscribe()
        {
            // The handler is cleared first, so a notification arriving while the subscriptions are
            // being released is already ignored.
            m_Handler = null;
            m_WriteCreatedDeletedSubscription?.Unsubscribe();
            m_UndoRedoSubscription?.Unsubscribe();
        }

        /// <summary>
        /// Handles changes to the structure (e.g. a new interface is compiled, so all readers should
        /// re-read their values if neccessary) from root level
        /// </summary>
        /// <param name="notificationType"></param>
        /// <param name="changedType">Reason for the change (created,changed,deleted)</param>
        /// <param name="rootCoreObject">the change occured on</param>
        public void RootChanged(NotificationType notificationType, BlockInterfaceNotificationChangeTypes changedType, ICoreObject rootCoreObject)
        {
            if (m_Handler == null)
            {
                return;
            }
            // The root object is wrapped in a one-element array because the handler maps a set of
            // root objects to item ids.
            var rootItemIds = m_Handler.TransformRootInformationContainerToItemId(new[] { rootCoreObject });
            var mappedItemChanges = m_Handler.MapToItemChanges(changedType);
            rootItemIds.ForEach(itemId => m_Handler.SaveChangedEvent(notificationType, mappedItemChanges, itemId));
            // Also add in a read event if this was a write notification
            if (notificationType == NotificationType.Write) { 
                // A write is saved a second time as a read event for the same items, so readers
                // also re-read the changed values.
                rootItemIds.ForEach(itemId => m_Handler.SaveChangedEvent(NotificationType.Read, mappedItemChanges, itemId));
            }
        }

        /// <summary>
        /// This method flush forwards the events that have been gathered during an iteration round.
        /// </summary>
        public void Flush()
        {
            // Both flags are passed as true; their meaning lies in the handler.
            m_Handler?.Flush(true, true);
        }
        
        internal void ForwardUpdateBLEvents(ITargetChanges changes)
        {
            // The guard runs before changes is touched, so a null changes object is only
            // dereferenced while a handler is set.
            if (m_Handler == null) return;
            foreach (var change in changes.ObjectChanges)
            {
                // Forward an structure changed event for all changes to IPI targets/instances which were undone/redone
                // so that the cache in LBSU is frushed
                var reason = GetReasonForChange(change);
                // Only deletions are forwarded for undo/redo; created, interface-changed and
                // ignored changes produce no event here.
                if (reason == BlockInterfaceNotificationChangeTypes.Deleted)
                {
                    // in the undo case some other IPI object instance could have been deleted (like the 'base' instance),
                    // but the real changes (f.e. an interface or behavior change) have to be forwarded. But if our direct deleted IPI
                    // object is also affected it is valid project-wise to delete all these files independent of the others.
                    // Therfore both delete reasons are treated the same for undo/redo.
                    RootChanged(change.NotificationType, reason, change.ChangedObject.CoreObject);
                }
            }
            // Flush runs even if no change was forwarded, so events gathered earlier in the round
            // are still sent.
            Flush();
        }

        internal void IpiTargetInstanceChanges(ITargetChanges changes)
        {
            if (m_Handler == null) return;
            // The returned mustFlush value is ignored here because Flush is always called right
            // afterwards.
            SaveNotificationsInHandler(changes);
            Flush();
        }

        private bool SaveNotificationsInHandler(ITargetChanges changes)
        {
            // Unlike ForwardUpdateBLEvents, a null changes object throws here.
            if (changes == null) throw new ArgumentNullException("changes");
            var mustFlush = false;
            foreach (var targetData in changes.ObjectChanges)
            {
                // Forward notifications for all changes to IPI targets/instances
                // Based on IpiInstanceEventForwarder only InstanceCreated, InstanceDeleted and InterfaceChanged are needed
                var reason = GetReasonForChange(targetData);
                // Changes mapped to None are passed on too; RootChanged forwards them with the
                // mapped None reason.
                RootChanged(targetData.NotificationType, reason, targetData.ChangedObject.CoreObject);
                // mustFlush becomes true if at least one change in the batch was a deletion.
                mustFlush |= reason == BlockInterfaceNotificationChangeTypes.Deleted;
            }
            return mustFlush;
        }
        
        private static BlockInterfaceNotificationChangeTypes GetReasonForChange(ITargetChange changed)
        {
            // Order matters: a change flagged as both deleted and created is reported as Deleted.
            if (changed.Changes.ObjectDeleted)
                return BlockInterfaceNotificationChangeTypes.Deleted;

            if (changed.Changes.ObjectCreated)
                return BlockInterfaceNotificationChangeTypes.Created;

            foreach (var attr in changed.Changes.Attributes)
            {
                // The first attribute matching InterfaceModified or Any decides; an empty
                // attribute list falls through to None.
                if (attr == IpiTargetAttributes.InterfaceModified || attr == IpiTargetAttributes.Any)
                    return BlockInterfaceNotificationChangeTypes.All;
            }
            // ignore other changes (esp. system file proxy)
            return BlockInterfaceNotificationChangeTypes.None;
        }

        #endregion

        #endregion
    }
}
