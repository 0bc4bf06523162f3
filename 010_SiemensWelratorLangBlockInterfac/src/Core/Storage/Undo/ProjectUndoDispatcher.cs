/*
 * Subscribes to the project's object notification service and turns undo-time change notifications
 * into per-block undo work. Load creates at most one dispatcher per live project working context,
 * and the working context's closing event detaches it. UpdateBL notifications on interface version
 * roots, parts and comment parts go through SplitOnBlocks, which groups the objects that still
 * exist by owning block and gathers deleted ids. Each group not marked Ignore is then passed to
 * ExecuteUndo on its block's declaration. Block create/delete notifications handle removed comment
 * and current-interface links and snapshot link changes. Three snapshot subscriptions share two
 * flags so that the Read handler can tell a project undo from other snapshot refreshes.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.Undo
{
    /// <summary>
    /// This class is responsible for dispatching changes that should be stored in the undo stack to the block. More precisely, its purpose is to subscribe to OPNS
    /// notifications and then split changes per block. The block then decides whether and how changes should be applied. 
    /// </summary>
    internal sealed class ProjectUndoDispatcher
    {
        #region Cons

        /// <summary>
        /// Static, so it is shared by all instances. It is set when an instance is constructed and
        /// cleared on Detach, so Load does nothing while a dispatcher is attached.
        /// </summary>
        internal static bool Loaded { private get; set; }

        private ProjectUndoDispatcher(IDeclaration decl)
        {
            m_WorkingContext = decl.WorkingContext;
            m_CorePersistence = decl.CoreObject.Persistence;
            m_NotificationIdList = new List<NotificationId>();

            SubscribeToNotificationService();

            // When the working context closes, Detach clears Loaded, which allows a later Load to
            // create a fresh dispatcher.
            m_WorkingContext.WorkingContextClosingEvent += (sender, args) => Detach();
            // Set even when no notification service was available and nothing was subscribed, so
            // Load will not try again until the working context closes.
            Loaded = true;
        }

        /// <summary>
        /// Load the ProjectUndoDispatcher should only be called once and only in the project context.
        /// </summary>
        /// <param name="decl">This class must be initialized with an existing (loaded) interface!</param>
        public static void Load(IDeclaration decl)
        {
            if (decl == null)
            {
                throw new ArgumentNullException(nameof(decl));
            }

            if (Loaded)
            {
                return;
            }

            var curObj = decl.CoreObject;

            // Transient, read-only or non-project objects, and the system-library creation mode,
            // get no dispatcher.
            if (curObj.IsTransient ||
                BlockInterfaceContext.IsCreateSysLibActive ||
                curObj.Persistence.IsReadOnly ||
                curObj.Context.EnvironmentType != EnvironmentType.Project)
            {
                return;
            }

            if (!IsProjectWorkingContext(decl.WorkingContext))
            {
                return;
            }

            // The ProjectUndoDispatcher doesn't have an owning reference -> it will be released by the GC.
            // As long as the WorkingContext is open the ProjectUndoDispatcher will be accessible and the notifications work.
            var unused = new ProjectUndoDispatcher(decl);
        }

        /// <summary>
        /// Qualifies only a live working context that is not a view context and whose scope is not
        /// "Conversion".
        /// </summary>
        private static bool IsProjectWorkingContext(Automation.Basics.IWorkingContext workingContext)
        {
            if (workingContext.WorkingContextEnvironment != Automation.Basics.WorkingContextEnvironment.Live)
            {
                return false;
            }

            if (workingContext.IsViewContext || workingContext.Scope == "Conversion")
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Helpers

        private void Detach()
        {
            // Cleared first, so the static flag is reset even when no notification service was
            // ever obtained.
            Loaded = false;
            if (m_NotService != null)
            {
                UnsubscribeFromNotificationService(m_NotService);
                m_NotService = null;
            }

            m_CorePersistence = null;
            m_WorkingContext = null;
        }

        /// <summary>
        /// Shared handler for the three UpdateBL part subscriptions. ignoreVersionElement is true
        /// only when it is reached from the version-root subscription, and it makes
        /// HandleInterfacePartData flag blocks as ignored instead of adding parts to them.
        /// </summary>
        private void OnPartChanged(NotificationType notificationType, IModelChanges modelChanges, bool ignoreVersionElement)
        {
            if (notificationType != NotificationType.UpdateBL)
            {
                throw new ArgumentException("This handler only supports the UpdateBL event");
            }

            if (modelChanges == null)
            {
                throw new ArgumentNullException(nameof(modelChanges));
            }

            // deletedParts collects ids across all blocks, and that single list is handed to every
            // block's ExecuteUndo.
            var changedPerBlock = SplitOnBlocks(modelChanges, out IList<ObjectId> deletedParts, ignoreVersionElement);

            foreach (var blockChanges in changedPerBlock.Values)
            {
                if (!blockChanges.Ignore)
                {
                    var declaration = blockChanges.Block.GetDeclaration();
                    declaration.ExecuteUndo(blockChanges, deletedParts);
                }
            }
        }

        private void OnPartChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            OnPartChanged(notificationType, modelChanges, false);
        }

        private void OnVersionPartChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            OnPartChanged(notificationType, modelChanges, true);
        }    

        /// <summary>
        /// Handles link changes on code blocks, data blocks, technological data blocks and user
        /// types. Comment and current-interface links are acted on only when removed, while
        /// snapshot links are acted on whether added or removed.
        /// </summary>
        private void OnLinkChanged(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            if (notificationType != NotificationType.UpdateBL)
            {
                throw new ArgumentException("This handler only supports the UpdateBL event");
            }

            if (modelChanges == null)
            {
                throw new ArgumentNullException(nameof(modelChanges));
            }

            // Nothing is done unless the change set includes a creation or a deletion.
            if (!modelChangeTypes.HasAnyFlag(ModelChangeTypes.Deleted | ModelChangeTypes.Created))
            {
                return;
            }

            foreach (var modifiedObj in modelChanges.GetChangedObjects(m_BlockNotificationId))
            {
                var objectChanges = modelChanges.GetObjectChanges(modifiedObj);

                foreach (var change in objectChanges.GetChangedLinks())
                {
                    if (change.Relation.Id == BlockInterfaceBaseData.InterfaceComments)
                    {
                        if (change.IsRemoved && OnCommentPartDeleted(modifiedObj))
                        {
                            // Once a handler reports that it acted on this object, the object's
                            // remaining link changes are skipped, and the outer loop continues
                            // with the next object.
                            break;
                        }
                    }
                    else if (change.Relation.Id == BlockInterfaceBaseData.CurrentInterface ||
                        change.Relation.Id == BlockInterfaceBaseData.CurrentLibraryInterface)
                    {
                        if (change.IsRemoved && OnTypeLibElementFirstUndo(modifiedObj))
                        {
                            break;
                        }
                    }
                    else if (change.Relation.Id == DataBlockData.SnapshotData)
                    {
                        if (OnSnapshotStateChanged(modifiedObj, change.IsRemoved))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replays the first undo of a block that has no user root part but links a current library
        /// interface carrying the type-library-element context. It builds changes with that
        /// interface as the root and calls ExecuteUndo with no deleted-part list. It returns false,
        /// so the caller keeps scanning links, when the object is gone, already has a user root
        /// part, or the library interface does not qualify.
        /// </summary>
        private bool OnTypeLibElementFirstUndo(ObjectId objectId)
        {
            var coreObject = m_CorePersistence.ProjectContext.LookupInstance(objectId);
            if (coreObject == null)
            {
                return false;
            }

            var interfacePart = coreObject.GetUserRootPart();

            if (interfacePart != null)
            {
                return false;
            }

            interfacePart = coreObject.GetLinkedObject(BlockInterfaceBaseData.CurrentLibraryInterface);
            if (interfacePart == null || !interfacePart.GetRootContext().Has(InterfaceContext.TypeLibraryElement))
            {
                return false;
            }

            var blockUndoChanges = new BlockUndoChanges(coreObject);
            blockUndoChanges.AddRoot(interfacePart);
            var declaration = coreObject.GetDeclaration();
            declaration.ExecuteUndo(blockUndoChanges, null);
            return true;
        }

        /// <summary>
        /// Returns true whenever the block still exists, after telling its comment manager that the
        /// comment part was changed by undo.
        /// </summary>
        private bool OnCommentPartDeleted(ObjectId objectId)
        {
            var coreObject = m_CorePersistence.ProjectContext.LookupInstance(objectId);
            if (coreObject == null)
            {
                return false;
            }

            var declaration = coreObject.GetDeclaration();
            declaration.CommentManager.OnCommentPartChangedByUndo();

            return true;
        }

        /// <summary>
        /// A removed snapshot link removes the snapshot and an added one refreshes it. The cause is
        /// always ProjectUndo here because this path is reached only from the UpdateBL link
        /// handler.
        /// </summary>
        private bool OnSnapshotStateChanged(ObjectId objectId, bool objectDeleted)
        {
            var coreObject = m_CorePersistence.ProjectContext.LookupInstance(objectId);
            if (coreObject == null)
            {
                return false;
            }

            UpdateSnapshot(coreObject, removeSnapshot: objectDeleted, cause: EventCause.ProjectUndo);

            return true;
        }

        private void OnSnapshotDataChangedBulkWrite(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            if (notificationType != NotificationType.BulkWrite)
            {
                throw new ArgumentException("This handler only supports the BulkWrite event");
            }

            if (modelChanges == null)
            {
                throw new ArgumentNullException(nameof(modelChanges));
            }

            // Records that a BulkWrite refresh was seen. The next Read notification uses this flag
            // to classify the refresh as something other than a project undo.
            m_BulkWriteNotifiedForOnSnapshotDataChanged = true;
        }

        private void OnSnapshotDataChangedUpdateBL(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            if (notificationType != NotificationType.UpdateBL)
            {
                throw new ArgumentException("This handler only supports the UpdateBL event");
            }

            if (modelChanges == null)
            {
                throw new ArgumentNullException(nameof(modelChanges));
            }
                                  
            // Records that an UpdateBL refresh was seen. The next Read notification needs this
            // flag to classify the refresh as a project undo.
            m_UpdateBLNotifiedForOnSnapshotDataChanged = true;
        }

        private void OnSnapshotDataChangedRead(NotificationType notificationType, ModelChangeTypes modelChangeTypes,
            IModelChanges modelChanges)
        {
            if (notificationType != NotificationType.Read)
            {
                throw new ArgumentException("This handler only supports the Read event");
            }

            if (modelChanges == null)
            {
                throw new ArgumentNullException(nameof(modelChanges));
            }

            // For example, UpdateBL seen and BulkWrite not seen gives ProjectUndo, both seen gives
            // Other, and neither seen gives Other.
            var cause = (!m_BulkWriteNotifiedForOnSnapshotDataChanged && m_UpdateBLNotifiedForOnSnapshotDataChanged)
                ? EventCause.ProjectUndo
                : EventCause.Other;

            // Both flags are reset on every Read notification before the Refreshed check, so a
            // Read without Refreshed still clears them.
            m_UpdateBLNotifiedForOnSnapshotDataChanged = false;
            m_BulkWriteNotifiedForOnSnapshotDataChanged = false;

            if (!modelChangeTypes.HasFlag(ModelChangeTypes.Refreshed))
            {
                return;
            }

            foreach (var modifiedObj in modelChanges.GetChangedObjects(m_SnapshotReadNotificationId))
            {
                var snapshotObj = m_CorePersistence.ProjectContext.LookupInstance(modifiedObj);
                // Objects that no longer resolve or are not snapshot data are skipped.
                if (snapshotObj == null || !snapshotObj.IsTypeOf(typeof(SnapshotData)))
                {
                    continue;
                }

                // The snapshot's parent is the data block whose declaration supplies the snapshot
                // provider.
                var dbObj = snapshotObj.GetLinkedObject(CoreObject.Parent);
                UpdateSnapshot(dbObj, cause: cause);
            }
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the storage manager returns a provider
        /// of another type.
        /// </summary>
        private static void UpdateSnapshot(ICoreObject coreObject, bool removeSnapshot = false, EventCause cause = EventCause.Other)
        {
            var declaration = coreObject.GetDeclaration();
            var snapshotProvider = (SnapshotDataProvider)declaration.StorageManager.GetSnapshotValueProvider();
            snapshotProvider.OnSnapshotChanged(removeSnapshot, cause);
        }
     
        /// <summary>
        /// Split all changed objects over the owning blocks.
        /// </summary>
        private IDictionary<ICoreObject, IBlockUndoChanges> SplitOnBlocks(IModelChanges modelChanges, out IList<ObjectId> deletedParts,
            bool ignoreVersionElement)
        {
            // One BlockUndoChanges per block object, created on first use by GetBlockChanges.
            var changedPerBlock = new PEDictionary<ICoreObject, IBlockUndoChanges>();
            deletedParts = new List<ObjectId>();

            // Only the three interface subscriptions are in this list, so block and snapshot
            // notifications are never split here.
            foreach (var notificationId in m_NotificationIdList)
            {
                foreach (var objId in modelChanges.GetChangedObjects(notificationId))
                {
                    var objectChanges = modelChanges.GetObjectChanges(objId);
                    // A deleted object is no longer looked up, so only its id is recorded.
                    if (objectChanges.IsDeleted)
                    {
                        deletedParts.Add(objId);
                        continue;
                    }

                    // A non-deleted object that cannot be found aborts the whole dispatch with an
                    // exception, and no block receives its changes.
                    var changedCoreObject = m_CorePersistence.ProjectContext.LookupInstance(objId) ?? throw new BlockInterfaceException("Failed to lookup instance " + objId);
                    var changedTypeId = changedCoreObject.GetObjectType().Id;

                    // Version roots and comment parts each have their own owner lookup. Every
                    // other object is treated as an interface part reached through its version
                    // roots.
                    if (changedTypeId == InterfaceVersionRootData.TypeId)
                    {
                        HandleInterfaceVersionRootData(changedCoreObject, objectChanges, changedPerBlock);
                    }
                    else if (changedTypeId == InterfaceCommentsPartData.TypeId)
                    {
                        HandleInterfaceCommentsPartData(changedCoreObject, objectChanges, changedPerBlock);
                    }
                    else
                    {
                        HandleInterfacePartData(changedCoreObject, objectChanges, changedPerBlock, ignoreVersionElement);
                    }
                }
            }

            return changedPerBlock;
        }

        private void HandleInterfaceVersionRootData(ICoreObject changedCoreObject, IObjectChanges objectChanges,
            IDictionary<ICoreObject, IBlockUndoChanges> changedPerBlock)
        {
            // Without an owning block, the root is forwarded only to qualifying library blocks,
            // and only when its ErrorStore attribute changed.
            var block = changedCoreObject.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
            if (block == null)
            {
                // Linked objects get removed before their parents...
                SplitForErrorStore(changedPerBlock, changedCoreObject, objectChanges);
                return;
            }

            var blockChanges = GetBlockChanges(changedPerBlock, block);
            blockChanges.AddPart(changedCoreObject, objectChanges);
        }

        private void HandleInterfaceCommentsPartData(ICoreObject changedCoreObject, IObjectChanges objectChanges,
            IDictionary<ICoreObject, IBlockUndoChanges> changedPerBlock)
        {
            // The comment part is grouped under the object on its inverse comments link. A comment
            // part with no such object is dropped.
            var root = changedCoreObject.GetLinkedObject(InterfaceCommentsPartData.InverseInterfaceComments);

            if (root == null)
            {
                return;
            }

            var blockChanges = GetBlockChanges(changedPerBlock, root);
            blockChanges.AddPart(changedCoreObject, objectChanges);
        }

        private void HandleInterfacePartData(ICoreObject changedCoreObject, IObjectChanges objectChanges,
            IDictionary<ICoreObject, IBlockUndoChanges> changedPerBlock, bool ignoreVersionElement)
        {
            // A part shared by several version roots can reach several blocks, and each of them
            // receives the part. Version roots without a block are passed over.
            var versionRoots = changedCoreObject.EnumerateLinkedObjects(InterfacePartData.UsedByVersions, false);
            foreach (var versionRoot in versionRoots)
            {
                var block = versionRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                if (block != null)
                {
                    var blockChanges = GetBlockChanges(changedPerBlock, block);

                    if (ignoreVersionElement)
                    {
                        // The shown code never resets Ignore during a dispatch, so a flagged block
                        // skips ExecuteUndo even if other parts were added to it.
                        blockChanges.Ignore = true;
                    }
                    else
                    {
                        blockChanges.AddPart(changedCoreObject, objectChanges);
                    }
                }
            }
        }

        /// <summary>
        /// Block update:
        /// 
        /// New error store -> [InterfaceVersionRootData + Errors] 
        /// </summary>
        private void SplitForErrorStore(IDictionary<ICoreObject, IBlockUndoChanges> changedPerBlock, ICoreObject root,
            IObjectChanges objectChanges)
        {
            // For example, a root whose changed attributes do not include one named "ErrorStore"
            // returns here without touching any block.
            if (!objectChanges.IsAttributesChanged || objectChanges.GetChangedAttributes().All(a => a.AttributeName != "ErrorStore"))
            {
                return;
            }

            var usedByLibraryBlocks = root.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks, false);
            foreach (var libraryBlock in usedByLibraryBlocks)
            {
                // Blocks inside a library environment, and blocks that already have a user root
                // part, are skipped. Each remaining block gets the root as a root part.
                if (libraryBlock.IsInsideLibaryEnvironment() || libraryBlock.GetUserRootPart() != null)
                {
                    continue;
                }

                var blockUndoChanges = GetBlockChanges(changedPerBlock, libraryBlock);
                blockUndoChanges.AddRoot(root);
            }
        }

        /// <summary>
        /// Returns the existing entry for the block or adds a new empty one, so all changes for a
        /// block accumulate in one object.
        /// </summary>
        private IBlockUndoChanges GetBlockChanges(IDictionary<ICoreObject, IBlockUndoChanges> changedPerBlock, ICoreObject block)
        {
            if (!changedPerBlock.TryGetValue(block, out var blockChanges))
            {
                blockChanges = new BlockUndoChanges(block);
                changedPerBlock.Add(block, blockChanges);
            }

            return blockChanges;
        }

        /// <summary>
        /// Returns null when persistence is gone, read-only or outside a project environment. In
        /// that case nothing is subscribed and Detach has nothing to unsubscribe.
        /// </summary>
        private INotificationService TryGetNotificationService()
        {
            if (m_CorePersistence == null)
            {
                return null;
            }

            if (m_CorePersistence.IsReadOnly)
            {
                return null;
            }

            var environmentType = m_CorePersistence.ProjectContext.EnvironmentType;
            if (environmentType != EnvironmentType.Project)
            {
                return null;
            }

            var notService = m_CorePersistence.GetService<INotificationService>();

            return notService;
        }

        private void SubscribeToNotificationService()
        {
            m_NotService = TryGetNotificationService();

            if (m_NotService == null)
            {
                return;
            }

            // The ids kept in m_NotificationIdList are the ones SplitOnBlocks scans. The block and
            // snapshot ids are kept in separate fields so they stay out of that scan.
            m_NotificationIdList.Add(m_NotService.SubscribeNotification(
                NotificationType.UpdateBL,
                ModelChangeTypes.Renamed | ModelChangeTypes.LinksChanged | ModelChangeTypes.Transient | ModelChangeTypes.Attributes,
                InterfaceVersionRootData.TypeId,
                OnVersionPartChanged));

            m_NotificationIdList.Add(m_NotService.SubscribeNotification(
                NotificationType.UpdateBL,
                ModelChangeTypes.Renamed | ModelChangeTypes.LinksChanged | ModelChangeTypes.Transient | ModelChangeTypes.Attributes,
                InterfacePartData.TypeId,
                OnPartChanged));

            m_BlockNotificationId = m_NotService.SubscribeNotification(
                NotificationType.UpdateBL,
                ModelChangeTypes.Created | ModelChangeTypes.Deleted,
                new[] { CodeBlockData.TypeId, DataBlockData.TypeId, TechnologicalDataBlockData.TypeId, UserTypeData.TypeId },
                OnLinkChanged);

            m_NotificationIdList.Add(m_NotService.SubscribeNotification(
                NotificationType.UpdateBL,
                ModelChangeTypes.Renamed | ModelChangeTypes.LinksChanged | ModelChangeTypes.Transient | ModelChangeTypes.Attributes,
                InterfaceCommentsPartData.TypeId,
                OnPartChanged));

            // Snapshot import
            m_SnapshotBulkWriteNotificationId = m_NotService.SubscribeNotification(
                NotificationType.BulkWrite,
                ModelChangeTypes.Refreshed,
                SnapshotData.TypeId,
                OnSnapshotDataChangedBulkWrite);

            m_SnapshotUpdateBLNotificationId = m_NotService.SubscribeNotification(
                NotificationType.UpdateBL,
                ModelChangeTypes.Refreshed,
                SnapshotData.TypeId,
                OnSnapshotDataChangedUpdateBL);

            m_SnapshotReadNotificationId = m_NotService.SubscribeNotification(
                NotificationType.Read,
                ModelChangeTypes.Refreshed,
                SnapshotData.TypeId,
                OnSnapshotDataChangedRead);
        }

        private void UnsubscribeFromNotificationService(INotificationService notificationService)
        {
            if (notificationService == null)
            {
                throw new ArgumentNullException(nameof(notificationService));
            }

            // The list is cleared afterwards, so a repeated call does not unsubscribe the same ids
            // twice.
            foreach (var id in m_NotificationIdList)
            {
                notificationService.UnsubscribeNotification(id);
            }
            m_NotificationIdList.Clear();

            // Separately held ids are unsubscribed only when they are not InvalidId.
            if (m_BlockNotificationId != NotificationId.InvalidId)
            {
                notificationService.UnsubscribeNotification(m_BlockNotificationId);
            }

            if (m_SnapshotReadNotificationId != NotificationId.InvalidId)
            {
                notificationService.UnsubscribeNotification(m_SnapshotReadNotificationId);
            }

            if (m_SnapshotBulkWriteNotificationId != NotificationId.InvalidId)
            {
                notificationService.UnsubscribeNotification(m_SnapshotBulkWriteNotificationId);
            }

            if (m_SnapshotUpdateBLNotificationId != NotificationId.InvalidId)
            {
                notificationService.UnsubscribeNotification(m_SnapshotUpdateBLNotificationId);
            }
        }

        #endregion

        #region Fields

        private readonly List<NotificationId> m_NotificationIdList;

        private NotificationId m_BlockNotificationId;

        private NotificationId m_SnapshotReadNotificationId;

        private NotificationId m_SnapshotUpdateBLNotificationId;

        private NotificationId m_SnapshotBulkWriteNotificationId;

        private Automation.Basics.IWorkingContext m_WorkingContext;

        private INotificationService m_NotService;

        private ICorePersistence m_CorePersistence;

        /// <summary>
        /// Set by the UpdateBL snapshot handler and consumed and reset by the next Read
        /// notification.
        /// </summary>
        private bool m_UpdateBLNotifiedForOnSnapshotDataChanged;

        /// <summary>
        /// Set by the BulkWrite snapshot handler and consumed and reset by the next Read
        /// notification.
        /// </summary>
        private bool m_BulkWriteNotifiedForOnSnapshotDataChanged;

        #endregion

    }
}
