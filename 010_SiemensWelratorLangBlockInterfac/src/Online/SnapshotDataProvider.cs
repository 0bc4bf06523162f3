using System;
using System.Diagnostics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.Base;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockInterface.Internal.Base;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    /// <summary>
    /// The debugger view shows the declaration and whether a snapshot was found at the last state
    /// update.
    /// </summary>
    [DebuggerDisplay("{m_Declaration} snapshotLoaded={m_HasSnapshot}")]
    internal sealed class SnapshotDataProvider : ISnapshotDataProvider
    {
        /// <summary>
        /// Shown for every member when no snapshot access can be built.
        /// </summary>
        public const String InvalidDisplayText = "---";

        private readonly IDeclaration m_Declaration;
        private readonly IStorageManager m_StorageManager;
        private readonly ISignatureFacade m_SignatureFacade;
        private IDisposable m_StructureChangeNotification = null;
        private IOnlineStateProvider m_OnlineStateProvider = null;
        /// <summary>
        /// Both state flags are recomputed only in UpdateSnapshotState. Comparing them with the
        /// previous pair decides whether observers must be told.
        /// </summary>
        private bool m_HasSnapshot; // true if there is a snapshot available
        private bool m_SnapshotUpToDate; // true if current snapshot is up-to-date
        private ISnapshotData m_Snapshot;   // can be not up-to-date
        private DateTime? m_SnapTime;
        private ISnapshotDataAccess m_SnapshotAccess = null;
        /// <summary>
        /// Single-entry cache for GetValue. It holds the last member asked for and its formatted
        /// text, and ClearCaches resets it.
        /// </summary>
        private IMember m_CachedContext = null;
        private String m_CachedValue = null;

        private IOnlineStateProvider OnlineStateProvider
        {
            // Resolved lazily and cached. A null result is not cached, so it is asked for again on
            // the next access.
            get { return m_OnlineStateProvider ?? (m_OnlineStateProvider = (OnlineStateProvider)(Object)m_StorageManager.GetDataBlockOnlineProvider()); }
        }

        private ISplOnlineService OnlineService { get; }

        private ICoreObject CoreObject
        {
            // Null once the declaration is no longer alive. Callers that dereference it assume a
            // live declaration.
            get { return m_Declaration.IsAlive ? m_Declaration.CoreObject : null; }
        }

        internal bool IsOnlineCoreObject
        {
            get { return OnlineService.IsOnlineObject(CoreObject); }
        }

        // load snapshot data from the storage
        // do nothing if the snapshot has been already loaded
        private void LoadSnapshotFromStorage()
        {
            // A snapshot already held is kept, even if the stored one has changed since.
            // OnSnapshotChanged with objectDeleted, or ReleaseSnapshot, forces a reload.
            if (m_Snapshot != null)
                return;
            m_Snapshot = GetSnapshotFromStorage(CoreObject);
            if (m_Snapshot == null)
                return;
            // Caches built from an older snapshot must go before the state is recomputed against
            // the new one.
            ClearCaches();
            UpdateSnapshotState();
        }

        private void ReleaseSnapshot()
        {
            // Called when the last ValuesChanged handler is removed, so an unobserved provider
            // holds no snapshot data.
            m_Snapshot = null;
            ClearCaches();
        }
        
        /// <summary>
        /// Return the timestamp of the block's structure
        /// </summary>
        private DateTime StructureModifiedTimestamp
        {
            get 
            {
                return m_Declaration.BlockTimestamps.StructureModified;
            }
        }

        private ISnapshotData Snapshot
        {
            get
            {
                if (m_Snapshot == null)
                    LoadSnapshotFromStorage();
                return m_Snapshot;
            }
        }

        public DateTime? SnapshotTimestamp
        {
            get
            {
                // Read straight from storage rather than through Snapshot, so the timestamp is
                // available without loading or holding m_Snapshot. ClearCaches resets it.
                if (!m_SnapTime.HasValue && CoreObject != null)
                {
                    ISnapshotData snap = GetSnapshotFromStorage(CoreObject);
                    if (snap != null)
                        m_SnapTime = snap.Timestamp;
                }
                return m_SnapTime;
            }
        }

        private ISnapshotDataAccess SnapshotAccess
        {
            get
            {
                // Built lazily and dropped by ClearCaches, so it always wraps the snapshot that
                // was current when it was built.
                if (m_SnapshotAccess == null)
                {
                    if (Snapshot == null)
                        return null;
                    // The value formatter factory is loaded by name from the working context each
                    // time the access object is rebuilt.
                    var DlcService = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<IValueFormatterFactory>(m_Declaration.WorkingContext, "Siemens.Welrator.Lang.ValueFormatting.ValueFormatter");
                    m_SnapshotAccess = new SnapshotDataAccess(m_Declaration, m_Snapshot, DlcService);
                }
                return m_SnapshotAccess;
            }
        }

        public event EventHandler ValuesChanged
        {
            add
            {
                // The first subscriber wires up the notifications and loads the snapshot. Later
                // subscribers only add their handler.
                if (m_ValuesChanged == null)
                {
                    if (OnlineStateProvider != null)
                        OnlineStateProvider.IsSnapshotPossibleChanged += OnIsSnapshotPossibleChanged;
                    // Structure change events are only subscribed for offline objects. For an
                    // online object, m_StructureChangeNotification stays null.
                    if (IsOnlineCoreObject == false)
                        m_StructureChangeNotification = CoreObject.SubscribeReadEvent(ModelChangeTypes.AttributeChange, OnStructureChanged);
                    LoadSnapshotFromStorage();
                }
                m_ValuesChanged += value;
            }
            remove
            {
                m_ValuesChanged -= value;
                // Unwinds everything the first add set up once no subscriber is left.
                if (m_ValuesChanged == null)
                {
                    if (OnlineStateProvider != null)
                        OnlineStateProvider.IsSnapshotPossibleChanged -= OnIsSnapshotPossibleChanged;
                    if (m_StructureChangeNotification != null)
                    {
                        m_StructureChangeNotification.Dispose();
                        m_StructureChangeNotification = null;
                    }
                    ReleaseSnapshot();
                }
            }
        }

        private static void OnIsSnapshotPossibleChanged(Object sender, EventArgs e)
        {
        }

        private void FireValuesChanged(Boolean sendOverallRefresh = true, EventCause cause = EventCause.ApiCall)
        {
            m_ValuesChanged?.Invoke(this, EventArgs.Empty);
            
            // The overall refresh goes to the declaration's event broker in addition to the direct
            // ValuesChanged subscribers.
            if (sendOverallRefresh)
                m_Declaration.EventBroker.RaiseChangedEvent(MemberID.Root, MemberProperty.Offline, cause);
        }

        private EventHandler m_ValuesChanged;

        public SnapshotDataProvider(IDeclaration decl, ISignatureFacade signatureFacade, ISplOnlineService onlineService)
        {
            m_Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
            m_SignatureFacade = signatureFacade ?? throw new ArgumentNullException(nameof(signatureFacade));
            OnlineService = onlineService ?? throw new ArgumentNullException(nameof(onlineService));
            m_StorageManager = decl.StorageManager;
            // Part of construction: the declaration's undo manager is loaded before the provider
            // is used.
            decl.LoadUndoManager();
        }

        private void OnStructureChanged(ObjectId objectId, IObjectChanges changeInfo)
        {
            foreach (var change in changeInfo.GetChangedAttributes())
            {
                var name = change.AttributeName;
                // Only a change of the StructureModified attribute affects whether the snapshot is
                // up to date. Other attribute changes are ignored.
                if (name == "StructureModified")
                    OnStructureChanged();
            }
        }

        public void OnStructureChanged()
        {
            if (UpdateSnapshotState() )
            {
                // structure has changed, register is no longer valid
                ClearCaches();
                FireValuesChanged(m_Declaration.IsInstanceDB == false); // structure change affects multi instances; but must be sent only to observers of standard DB
            }
        }

        public void OnUndoRedo()
        {
            // Undo or redo may revert the structure timestamp, so the caches are rebuilt and the
            // state is recomputed. No event is fired here.
            ClearCaches();
            UpdateSnapshotState();
        }

        // calculates and updates the status of the snapshot on the basis of the timestamps of all available data (m_Snapshot, the stored snapshot data timestamp)
        // returns true if an update was necessary
        private bool UpdateSnapshotState()
        {
            bool oldHasSnapshot = m_HasSnapshot;
            bool oldSnapshotUpToDate = m_SnapshotUpToDate;
            m_HasSnapshot = m_Snapshot != null;
            // Up to date only if the structure timestamp stored with the snapshot equals the
            // block's current one. Any recompile that changes the structure makes it outdated.
            m_SnapshotUpToDate = (m_Snapshot != null) && m_Snapshot.SnapshotTimestamp == StructureModifiedTimestamp;
            // Without a snapshot before and after, nothing observable changed.
            if (!oldHasSnapshot && !m_HasSnapshot)
                return false;
            // When only the up-to-date flag flips, an existing access object is given the latest
            // stored snapshot so that its offsets follow the new state.
            if (oldHasSnapshot && m_HasSnapshot && oldSnapshotUpToDate != m_SnapshotUpToDate)
            {
                // this time we fetch the current version of the snapshot data, potentially just stored by the online provider
                var modelUpToDate = GetSnapshotFromStorage(m_Declaration.CoreObject);
                m_SnapshotAccess?.UpdateOffsetProvider(modelUpToDate);
            }
            return true;
        }

        // called by the online provider or after creating a new snapshot to update the caches and fire the valuesChanged event adequately
        // objectDeleted: set to true if the online provider has deleted the data by itself (i.e. without calling UpdateSnapshot)
        internal void OnSnapshotChanged(Boolean objectDeleted = false, EventCause cause = EventCause.ApiCall)
        {
            // The provider itself deleted the data, so the held reference must go. Otherwise
            // LoadSnapshotFromStorage would keep the deleted snapshot.
            if (objectDeleted)
                m_Snapshot = null;
            ClearCaches();
            UpdateSnapshotState();
            FireValuesChanged(cause: cause);
        }

        public bool HasSnapshot()
        {
            int DataBlockTypeID = (int)CoreObject.GetObjectType().Id;

            // User type data objects never report a snapshot, whatever is stored.
            if ((TypeId)DataBlockTypeID == UserTypeData.TypeId || (TypeId)DataBlockTypeID == OnlineUserTypeData.TypeId)
                return false;

            if (GetSnapshotFromStorage(CoreObject) == null)
                return false;
            return true;
        }
        public Boolean LoadSnapshot()
        {
            var result = LoadSnapshotFromPLC(out var modifiedOnPlc);
            // A structure mismatch with the device is reported to the user as a warning, in
            // addition to the false result.
            if (modifiedOnPlc)
            {
                IFeedbackContext fc = m_Declaration.GetService<IFeedbackService>().DefaultContext;
                MultiLanguageString msg = Utilities.GetFeedbackString(Siemens.Welrator.Lang.BlockInterface.Definitions.Feedback.MsgSnapshot_BlockOverwrittenOnPLC, m_Declaration.Name); 
                IMessageCell messageCell = fc.LogDirect(MessageClass.Warning, 0, 0, msg, null, true);
                fc.FlushDelayed(messageCell, DisplayStrategy.Manual);
            }
            return result;
        }


        public bool CanLoadSnapshot { get { return OnlineStateProvider?.IsSnapshotPossible ?? false; } }

        private Boolean LoadSnapshotFromPLC(out Boolean modifiedOnPlc)
        {
            modifiedOnPlc = false;
            Boolean localIsOnlineObject = IsOnlineCoreObject;
            // An offline block is mapped to its online counterpart. A missing counterpart or a
            // non-data-block counterpart makes the load fail.
            var onlineCoreObj = localIsOnlineObject ? CoreObject : OnlineService.GetOnlineObject(CoreObject, false);
            var dbOnline = (onlineCoreObj != null ? onlineCoreObj.GetIECPLObject() : null) as IOnlineDataBlock;
            if (dbOnline == null)
                return false;

            OnlineBinary binaries;
            // Blocks kept only in load memory skip the structure checks below. Their buffers are
            // taken as they are.
            if (m_Declaration.OnlyStoreInLoadMemory())
            {
                if (!dbOnline.GetCurrentLoadMemoryBuffers(out binaries))
                    return false;
            }
            else
            {
                if (!dbOnline.GetCurrentWorkMemoryBuffers(readFromAS: true, out binaries))
                    return false;

                // Only check for structure change on standard, classic DB
                IIECPLTimeStamps blockTimestamps = m_Declaration.BlockTimestamps;
                // Classic devices compare the time from the device header with the interface
                // timestamp at online precision. Any difference means the block on the device has
                // another structure.
                if (m_Declaration.IsClassicPLC == true 
                    && InternalUtilities.CompareTimeStampsWithOnlinePrecision(new DateTime((Int64)(binaries.StructureModified)), blockTimestamps.InterfaceModified, false) == false)
                {
                    modifiedOnPlc = true;
                    return false;
                }
                
                // Plus devices carry a structure signature in the StructureModified field instead
                // of a time, so it is compared with the locally computed signature.
                if ( m_Declaration.IsPlusPLC && binaries.StructureModified != m_SignatureFacade.GetStructureSignature(m_Declaration.CoreObject))
                {
                    modifiedOnPlc = true;
                    return false;
                }
            }

            // The snapshot is written to the project before the state is updated, so that
            // observers of the event below find it stored.
            ISnapshotData snap = StoreSnapshot(CoreObject, binaries);
            m_Snapshot = snap;
            ClearCaches();
            UpdateSnapshotState();

            FireValuesChanged(cause: EventCause.ApiCall);
            return true;
        }

        // Clears the cache for snapshot register values
        private void ClearCaches()
        {
            m_SnapshotAccess = null;
            m_SnapTime = null;
            m_CachedContext = null;
        }

        public bool TryLoadSnapshotFromPLC(out String messageId)
        {
            messageId = null;
            // Snapshots are only loaded through the offline object, so calls on the online object
            // return false and leave messageId null.
            if (OnlineService.IsOnlineObject(CoreObject))
            {
                return false;
            }

            IOfflineOnlineStatus status = OnlineStateProvider?.GetOfflineOnlineStatus();
            if (status == null )
            {
                messageId = "MsgLoadingSnapshotFailed";
                return false;
            }
          
            if (status.StatusDetails.IsSnapshotPossible == false)
            {
                // The message names whether the device block was overwritten, or whether online
                // and offline simply differ.
                messageId = m_Declaration.OverwrittenOnPLC() ? Siemens.Welrator.Lang.BlockInterface.Definitions.Feedback.MsgSnapshot_BlockOverwrittenOnPLC: "MsgOnlineOfflineDifferent";
                return false;
            }

            if (LoadSnapshotFromPLC(out Boolean modifiedOnPlc) == false)
            {
                messageId = modifiedOnPlc ? Siemens.Welrator.Lang.BlockInterface.Definitions.Feedback.MsgSnapshot_BlockOverwrittenOnPLC : "MsgLoadingSnapshotFailed";
                return false;
            }
            messageId = "MsgSnapshotLoaded";
            return true;
        }

        /// <summary>
        /// Return the snapshot attribute set for the block from the storage
        /// </summary>
        /// <remarks>May return null</remarks>
        public static ISnapshotData GetSnapshotFromStorage(ICoreObject block)
        {
            // The snapshot lives in a separate linked object. Without that link, no snapshot
            // exists.
            var snapObj = block.GetLinkedObject(DataBlockData.SnapshotData);
            return snapObj?.GetAttributeSet<ISnapshotData>();
        }

        /// <summary>
        /// Store the snapshot to the DB object
        /// </summary>
        /// <param name="block">The Block</param>
        /// <param name="binaries">The snapshot data to set in the model</param>
        /// <returns>The attribute set of block data, containing the snapshot information</returns>
        public static ISnapshotData StoreSnapshot(ICoreObject block, OnlineBinary binaries)
        {
            if (block == null)
                throw new ArgumentNullException("block");
            if (binaries == null)
                throw new ArgumentNullException("binaries");

            var snapObj = block.GetLinkedObject(DataBlockData.SnapshotData);
            // The snapshot object is created and linked on first store, and reused afterwards. A
            // snapshot of a transient block is transient as well.
            if (snapObj == null)
            {
                var createParams = new CreateParams { Transient = block.IsTransient };
                snapObj = SnapshotData.CreateInstance(block.Context, block, createParams);
                block.AddLink(DataBlockData.SnapshotData, snapObj);
            }

            var declaration = Utilities.GetDeclaration(block);
            if (declaration.Features.ArchiveOffsetsForSnapshot)
                SetLinkToRootProvidingOffsets(block, snapObj);

            var snapData = snapObj.GetAttributeSet<ISnapshotData>();
            // The snapshot records two times. Timestamp is the time of the load. SnapshotTimestamp
            // is the block's structure time, which is used for the up-to-date check.
            snapData.Timestamp = Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions.EnhancedUtcNow;

            var timestamp = block.GetAttributeSet<ITimestampData>();
            snapData.SnapshotTimestamp = timestamp.StructureModified;

            // A buffer missing from the device becomes an empty blob, never null.
            snapData.RetainBuffer = CreateBlob(binaries.RetainData);
            snapData.VolatileBuffer = CreateBlob(binaries.VolatileData);
            snapData.ClassicBuffer = CreateBlob(binaries.ClassicData);
            return snapData;
        }

        public static void SetLinkToRootProvidingOffsets(ICoreObject coreObject, ICoreObject snapshotDataObject)
        {
            // Online data blocks keep no offset link.
            if (coreObject.IsTypeOf(typeof(OnlineDataBlockData)))
                return;

            var root = coreObject.GetRootPart();
            // For an instance DB, the offset root is the first used part of its root. For other
            // blocks, the root's version element is locked for this block.
            if (root.IsRootOfIDB())
                // An IDB is Model-wise not linked to its version element, therefore we must extract this information from the root
                root = root.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts);
            else
                // The snapshot data object shall hook itself to the least used part under which the offsets are provided. 
                VersionElementWorkflowHandler.Instance.LockVersionElement(root, coreObject);

            var oldOffsetRoot = snapshotDataObject.GetLinkedObject(SnapshotData.ProvidingOffsets);
            // If the link already points at this root, the old one is neither released nor
            // relinked.
            if (root == oldOffsetRoot)
                return;

            if (oldOffsetRoot != null)
            {
                // The old root's version element is released when its link is replaced.
                snapshotDataObject.RemoveLink(SnapshotData.ProvidingOffsets, oldOffsetRoot);
                VersionElementWorkflowHandler.Instance.ReleaseVersionElement(oldOffsetRoot);
            }
            snapshotDataObject.AddLink(SnapshotData.ProvidingOffsets, root);
        }

        private static CoreBlob CreateBlob(Byte[] buffer)
        {
            if (buffer == null)
                return new CoreBlob();
            return new CoreBlob(buffer);
        }

        #region ISnapshotDataProvider Members
        public String GetValue(IMember member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            // Reference comparison only. Asking for the same member again returns the cached text
            // without formatting it again.
            if (member == m_CachedContext)
                return m_CachedValue;
            m_CachedContext = member;
            m_CachedValue = SnapshotAccess == null ? InvalidDisplayText : SnapshotAccess.GetValue(member);
            return m_CachedValue;
        }

        public Byte[] GetBulkValue(IMember member, int byteCount)
        {
            return SnapshotAccess?.GetBulkValue(member, byteCount);
        }

        /// <summary>Checks whether the DB has an inconsistent snapshot. A snapshot is considered inconsistent, if there's a reference from 
        /// the snapshot to its offsets, but the root has never been compiled. This is a legacy situation, existing only when a snapshot was 
        /// created in 17.0 or earlier and the block was not recompiled in 17.0.</summary>
        /// <returns>True if an inconsitent snapshot was detected, false otherwise.</returns>
        public bool HasInconsistentSnapshot()
        {
            if (!m_Declaration.IsDB)
                return false;

            var snapshotObject = CoreObject.GetLinkedObject(DataBlockData.SnapshotData);
            if (snapshotObject == null)
                return false;

            var rootObj = snapshotObject.GetLinkedObject(SnapshotData.ProvidingOffsets);
            // A link to an offset root with no version element attached counts as inconsistent. A
            // snapshot with no offset root at all does not.
            if (rootObj != null)
            {
                var version = rootObj.GetLinkedObject(InterfaceVersionRootData.VersionElementToBlock) 
                              ?? rootObj.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) 
                              ?? rootObj.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks);

                // it is perfectly legal to have no (downward) version element, since the root only provides the offsets and might be unused 
                if (version != null)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public bool TryRemoveInconsistentSnapshot()
        {
            if (HasInconsistentSnapshot())
            {
                // The order is important. First delete the CoreObject, so that HasSnapshot() switches to false. 
                // Then update the caches and fire the event. When this event is processed, the snapshot must already be deleted.
                var snapshotObject = CoreObject.GetLinkedObject(DataBlockData.SnapshotData);
                // The linked offset root is read from the deleted object after the event. This
                // relies on links still being readable once Delete has run.
                snapshotObject.Delete();
                OnSnapshotChanged(objectDeleted: true);
                var rootObject = snapshotObject.GetLinkedObject(SnapshotData.ProvidingOffsets);
                if (rootObject != null)
                {
                    VersionElementWorkflowHandler.Instance.ReleaseVersionElement(rootObject);
                }
                return true;
            }
            return false;
        }
        #endregion ISnapshotDataProvider Members

        // information for export/download from online data blocks 
        internal Boolean CanProvideOnlineBinary(out String messageId)
        {
            if (HasSnapshot() == false)
            {
                messageId = "MsgNoSnapshotAvailable";
                return false;
            }
            messageId = null;
            return true;
        }

        // returns the DB's binaries for export/download from online data blocks (null if the data blobs could not be generated)
        internal OnlineBinary GetOnlineBinary()
        {
            ISnapshotData snapData = Snapshot;
            if (snapData == null)
                throw new InvalidOperationException("No snapshot data, Could not create online binary");

            // An up-to-date snapshot is passed on as stored. An outdated one is regenerated for
            // the current structure from the snapshot values, and null is returned if that has
            // errors.
            if (IsSnapshotUpToDate)
                return new OnlineBinary(snapData.RetainBuffer, snapData.VolatileBuffer, snapData.ClassicBuffer);

            var compileResult = new CompileResult(new Common.ErrorCollection());
            Compile.DBBlobGenerator.GenerateDataBlobs(m_Declaration, compileResult, false, SnapshotAccess);
            if (compileResult.HasErrors)
                return null;
            return new OnlineBinary(compileResult.RetainDataBlob, compileResult.VolatileDataBlob, compileResult.ClassicDataBlob);
        }

        private bool IsSnapshotUpToDate
        {
            // Same rule as m_SnapshotUpToDate, but evaluated freshly against the snapshot, not
            // through the cached flag.
            get { return Snapshot != null && Snapshot.SnapshotTimestamp == StructureModifiedTimestamp; }
        }
    }
}
