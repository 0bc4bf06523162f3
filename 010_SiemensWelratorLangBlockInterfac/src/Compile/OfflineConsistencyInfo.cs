/*
 * Tracks whether an offline block interface is still consistent with the types and blocks it
 * depends on. Notification subscriptions are created when the first ConsistencyStateChanged
 * handler attaches and are released when the last one detaches. Until the first handler attaches,
 * IsUpToDate recomputes the state on every read. The notification callbacks filter incoming
 * changes against the tracked sub-checks and the context object, then trigger
 * CheckStateInsideTransaction. UpdateInterfaceInternal rebuilds the declaration.
 * CanUpdateInterface decides whether such a rebuild is allowed, based on read-only state, open
 * mode, release state and know-how protection.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    using System;
    using System.Collections.Generic;
    using BCU = Siemens.Welrator.PlcLanguages.Utilities;
    using BSIN = Siemens.Welrator.PlcLanguages.BlockLogic;
    using Internal;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
    using Siemens.Welrator.Lang.Block.Common;
    using Siemens.Welrator.Lang.BlockInterface.Common;
    using Siemens.Welrator.Lang.BlockInterface.Common.Exceptions;
    using Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl;
    using Siemens.Welrator.Lang.BlockInterface.Data;
    using Siemens.Welrator.Lang.ErrorHandling;
    using Siemens.Welrator.Lang.MC7plus.External;
    using Siemens.Welrator.Lang.Model.Internal.OpnsBridge;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.PLInterface;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
    using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;

    internal sealed class OfflineConsistencyInfo : ConsistencyInfo
    {
        /// <summary>
        /// Holds the unsubscribe actions registered when the first handler attaches. It is null
        /// while no handler is attached, and the last detaching handler disposes each entry and
        /// then clears the list.
        /// </summary>
        private List<IDisposable> m_DisposeList;
        /// <summary>
        /// Write and undo subscriptions to the software unit's accessibility changes. Both stay
        /// null when the block has no unit element.
        /// </summary>
        private IDisposable m_UnitAccessibilityChangeNotification;
        private IDisposable m_UnitAccessibilityChangeUndoNotification;
        /// <summary>
        /// Used only to refuse interface updates for objects that have a released copy version.
        /// </summary>
        private readonly IReleasedVersionProvider m_ReleasedVersionProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineConsistencyInfo"/> class.
        /// </summary>
        public OfflineConsistencyInfo(IStorageManager storageManager, IReleasedVersionProvider releasedVersionProvider)
            : base(storageManager)
        {
            // A null provider throws, so the update check never has to test this field for null.
            m_ReleasedVersionProvider = releasedVersionProvider ?? throw new ArgumentNullException("releasedVersionProvider");
        }

        private OfflineConsistencyInfo(ICoreObject coreObject, IReleasedVersionProvider releasedVersionProvider)
            : base(coreObject)
        {
            m_ReleasedVersionProvider = releasedVersionProvider ?? throw new ArgumentNullException("releasedVersionProvider");
        }

        protected override IConsistencyInfo CreateConsistencyInfo(ICoreObject externalType)
        {
            // Consistency infos for external types get the shared wrapper instance, not this
            // instance's provider.
            return new OfflineConsistencyInfo(externalType, ReleasedVersionProviderWrapper.Instance);
        }

        public override bool IsUpToDate
        {
            get
            {
                // With no handler attached there are no notifications to keep m_IsUpToDate
                // current, so each read recomputes the state. Once a handler is attached, the
                // cached value is returned.
                if (m_ConsistencyEventHandlers == null)
                {
                    CheckState(true);
                }
                return m_IsUpToDate;
            }
        }

        public override event EventHandler<ConsistencyEventArgs> ConsistencyStateChanged
        {
            add
            {
                // This flag can only become true during the first subscription, so
                // CheckState(false) runs at most once per setup.
                bool consistencyIsIrrelevant = false;
                if (m_ConsistencyEventHandlers == null)
                {
                    m_DisposeList = new List<IDisposable>();
                    IIECPLObject contextObject = m_CoreObject.GetIECPLObject();
                    // Content changes and other changes on the block's own context object trigger
                    // a recheck through OnContextObjectChanged.
                    int contextSubscriptionId = IecplNotificationService.SubscribeForObject(NotificationType.Write,
                        IecplObjectChangeTypes.ContentChange | IecplObjectChangeTypes.Change,
                        contextObject,
                        OnContextObjectChanged);
                    var consistencyDisposer = OnDispose.Invoke(() => IecplNotificationService.UnsubscribeNotification(contextSubscriptionId));
                    m_DisposeList.Add(consistencyDisposer);                   
                    // An IDB with a master is tracked through the master. Any other block listens
                    // target-wide for create, delete and merge, both on write and on undo.
                    if (m_MasterBlock != null)
                    {
                        RegisterMaster();
                    }
                    else
                    {
                        int subscriptionId = IecplNotificationService.SubscribeForObjectsInTarget(NotificationType.Write,
                            IecplObjectChangeTypes.Merge | IecplObjectChangeTypes.Create | IecplObjectChangeTypes.Delete,
                            Declaration.Target,
                            OnBlockChanged);
                        int subscriptionIdUndo = IecplNotificationService.SubscribeForObjectsInTarget(NotificationType.Undo,
                            IecplObjectChangeTypes.Merge | IecplObjectChangeTypes.Create | IecplObjectChangeTypes.Delete,
                            Declaration.Target,
                            OnBlockChangedUndo);
                        var disposer = OnDispose.Invoke(() => IecplNotificationService.UnsubscribeNotification(subscriptionId));
                        var disposerUndo = OnDispose.Invoke(() => IecplNotificationService.UnsubscribeNotification(subscriptionIdUndo));
                        m_DisposeList.Add(disposer);
                        m_DisposeList.Add(disposerUndo);
                    }

                    RegisterForLibraryVersionChange();
                    RegisterToUnitAccessibilityChanges();

                    // Without a view context, or for an instance DB, the state is computed
                    // immediately. Otherwise the block is first assumed up to date until a
                    // notification triggers a check.
                    consistencyIsIrrelevant = m_StorageManager.ViewContext == null || Declaration.IsInstanceDB;
                    if (!consistencyIsIrrelevant)
                    {
                        m_IsUpToDate = true;
                    }
                }
                // The handler is added before CheckState(false) runs, so the initial check already
                // has a subscriber.
                m_ConsistencyEventHandlers += value;
                if (consistencyIsIrrelevant)
                {
                    CheckState(false);
                }
            }
            remove
            {
                m_ConsistencyEventHandlers -= value;
                // Removing the last handler tears everything down in reverse: the master
                // registration, sub-checks, queued unsubscriptions and unit accessibility
                // subscriptions.
                if (m_ConsistencyEventHandlers == null)
                {
                    UnregisterMaster();
                    DisposeSubChecks();
                    if (m_DisposeList != null)
                    {
                        foreach (var item in m_DisposeList)
                        {
                            if (item != null)
                            {
                                item.Dispose();
                            }
                        }

                        m_DisposeList = null;
                    }

                    UnregisterToUnitAccessibilityChanges();
                }
            }
        }

        public override void OnDependenciesChanged(bool isUndoActive = false)
        {
            // The master's consistency is only propagated outside an undo context. This stops undo
            // replays from cascading into the master.
            if (!BlockInterfaceContext.IsUndoActive)
            {
                m_MasterConsistency?.OnDependenciesChanged();
            }

            if (!isUndoActive)
            {
                if (m_ConsistencyEventHandlers != null)
                {
                    CheckState(true);
                }
            }
            else
            {
                // When the caller signals undo, the recheck runs inside an undo scope, so nested
                // logic sees BlockInterfaceContext as undoing.
                using (BlockInterfaceContext.InsideUndo())
                {
                    if (m_ConsistencyEventHandlers != null)
                    {
                        CheckState(true);
                    }
                }
            }
        }

        internal override bool UpdateInterfaceInternal()
        {
            // The rebuild requires a transaction. m_UpdatingInterface stays true only during
            // ValidateDeclaration, and the finally block resets it even if the rebuild throws.
            using (BlockInterfaceContext.RequireTransaction())
            {
                try
                {
                    m_UpdatingInterface = true;
                    using (Declaration.Transaction())
                    {
                        m_StorageManager.ValidateDeclaration(rebuild: true);
                    }
                }
                finally
                {
                    m_UpdatingInterface = false;
                    // After a rebuild the master object may no longer be valid. In that case its
                    // registration is renewed before the state is rechecked.
                    if (m_MasterBlock != null && !IsValidObject(m_MasterBlock)) // idb has been regenerated
                    {
                        UnregisterMaster();
                        RegisterMaster();
                    }

                    CheckState(true);
                }

                return true;
            }
        }

        protected override bool CanUpdateInterface()
        {
            // The checks run in this order: already up to date, read-only or frozen, open mode,
            // then either the block itself or its master. A missing open mode provider counts as
            // edit access.
            if (m_IsUpToDate)
            {
                return false;
            }

            if (Declaration.IsReadOnly || Declaration.IsFreezedInterface)
            {
                return false;
            }

            IIECPLObject iecPLObject = Declaration.BlockLogicObject;
            IOpenModeProvider provider = InternalUtilities.GetLanguageService<IOpenModeProvider>(iecPLObject);
            OpenMode openMode = provider?.GetOpenMode().State ?? OpenMode.EditAccess;
            if (openMode != OpenMode.EditAccess)
            {
                return false;
            }

            if (m_MasterBlock == null)
            {
                return CanUpdateInterface(iecPLObject);
            }

            // An IDB whose source block cannot be found cannot be regenerated.
            if (Declaration.SourceBlockOfIDB == null)
            {
                return false;
            }

            var master2Object = m_MasterBlock.GetIECPLObject();
            bool masterIsInEditAccess = master2Object != null && CanUpdateInterface(master2Object);

            // When the master itself cannot be edited, the update is still allowed if the master's
            // consistency is up to date.
            if (!masterIsInEditAccess && m_MasterConsistency != null)
            {
                masterIsInEditAccess = m_MasterConsistency.IsUpToDate;
            }

            return masterIsInEditAccess;
        }

        private bool CanUpdateInterface(IIECPLObject iecplObject)
        {
            // Released copy versions are always refused. Know-how protection blocks updates except
            // for user data types, which pass whether protected or not.
            return m_ReleasedVersionProvider.GetReleasedCopyVersionElement(iecplObject.CoreObject) == null &&
                   ((iecplObject is IUserDataType) || !iecplObject.IsKnowHowProtectionActive());
        }

        private void DisposeSubChecks()
        {
            if (m_SubChecksExternals != null)
            {
                foreach (var item in m_SubChecksExternals.Values)
                {
                    // Each sub-check is disposed with this instance as owner. The dictionaries are
                    // then set to null, so later type matching finds nothing.
                    item.Dispose(this);
                }

                m_SubChecksExternals = null;
            }

            if (m_SubChecksReferences != null)
            {
                foreach (var item in m_SubChecksReferences.Values)
                {
                    item.Dispose(this);
                }

                m_SubChecksReferences = null;
            }
        }

        private void RegisterForLibraryVersionChange()
        {
            // The unsubscription goes into m_DisposeList, so this is only valid while that list
            // exists, that is during first-handler setup.
            BSIN.ILibraryVersionService libraryVersionService = Declaration.DlcLocater.GetCommonService<BSIN.ILibraryVersionService>();
            libraryVersionService.StorageChangedEvent += OnLibraryVersionChanged;
            m_DisposeList.Add(OnDispose.Invoke(() => libraryVersionService.StorageChangedEvent -= OnLibraryVersionChanged));
        }

        private void RegisterToUnitAccessibilityChanges()
        {
            // A null unit element skips all unit subscriptions, including unit reference changes.
            // A non-null element of another type makes the cast throw.
            var swUnit = (ISplSwUnitCodeElement)UnitAccessChecker.UnitAccessibleElement;
            if (swUnit == null)
            {
                return;
            }

            m_UnitAccessibilityChangeNotification = swUnit.NotificationProvider.Subscribe(
                NotificationType.Write,
                SplSwUnitChangeType.UnitAccessible,
                OnUnitAccessibilityChanged);

            m_UnitAccessibilityChangeUndoNotification = swUnit.NotificationProvider.Subscribe(
                NotificationType.Undo,
                SplSwUnitChangeType.UnitAccessible,
                OnUnitAccessibilityChangedUndo);

            RegisterToUnitReferenceChanges();
        }

        private void UnregisterToUnitAccessibilityChanges()
        {
            m_UnitAccessibilityChangeNotification?.Dispose();
            m_UnitAccessibilityChangeUndoNotification?.Dispose();
            UnregisterToUnitReferenceChanges();
        }

        private void OnBlockChanged(NotificationType notificationType, IecplObjectChangeTypes iecplObjectChangeTypes, IIecplObjectChanges iecplObjectChanges)
        {
            foreach (IIecplObjectChange change in iecplObjectChanges.GetChangedIecplObjects())
            {
                // This test sits inside the loop, but it returns from the whole handler as soon as
                // no sub-checks are tracked.
                if ((m_SubChecksExternals == null || m_SubChecksExternals.Count == 0) &&
                    (m_SubChecksReferences == null || m_SubChecksReferences.Count == 0))
                {
                    return;
                }

                // This flag is set from the Delete flag alone.
                bool isContentChangeOrDelete = change.ChangeTypes.HasFlag(IecplObjectChangeTypes.Delete);
                bool isCreate = change.ChangeTypes.HasFlag(IecplObjectChangeTypes.Create);
                bool isMerge = change.ChangeTypes.HasFlag(IecplObjectChangeTypes.Merge);

                if (isContentChangeOrDelete || isCreate || isMerge)
                {
                    IIECPLObject iecPlType = change.ChangedObject;
                    if (iecPlType != null)
                    {
                        // Only the five listed block classes can affect consistency. Any other
                        // changed object is ignored.
                        if (IsRelevantIecplObject(iecPlType.Blocktype))
                        {
                            // A pure merge, with neither delete nor create, matches tracked roots
                            // only by type reference name, not by object identity.
                            bool checkForTRefOnly = isMerge && !isContentChangeOrDelete && !isCreate;
                            if (ContainsType(iecPlType, checkForTRefOnly))
                            {
                                // Create or delete always rechecks. A pure merge skips the recheck
                                // when merged externals are detected. Because & does not
                                // short-circuit, CheckForMergeExternals runs for every merge.
                                // There is no break, so several matching changes can each trigger
                                // a recheck.
                                if (!isMerge || !(checkForTRefOnly & CheckForMergeExternals(iecPlType)))
                                {
                                    CheckStateInsideTransaction();
                                }
                            }
                        }
                    }
                }
            }
        }

        private void OnContextObjectChanged(NotificationType notificationType, IecplObjectChangeTypes iecplObjectChangeTypes, IIecplObjectChanges iecplObjectChanges)
        {
            // Changes arriving after the declaration's object was deleted are ignored.
            if (Declaration.CoreObject.IsDeleted == true)
            {
                return;
            }

            foreach (IIecplObjectChange change in iecplObjectChanges.GetChangedIecplObjects())
            {
                IecplObjectChangeTypes changeTypes = change.ChangeTypes;
                if (changeTypes.HasFlag(IecplObjectChangeTypes.ContentChange) || changeTypes.HasFlag(IecplObjectChangeTypes.Change))
                {
                    CheckStateInsideTransaction();
                    // One recheck covers the whole batch, so the loop stops at the first content
                    // change or change.
                    break;
                }
            }
        }

        private void OnBlockChangedUndo(NotificationType notificationType, IecplObjectChangeTypes iecplObjectChangeTypes, IIecplObjectChanges iecplObjectChanges)
        {
            // Undo notifications follow the same filtering as write notifications, inside an undo
            // scope.
            using (BlockInterfaceContext.InsideUndo())
            {
                OnBlockChanged(notificationType, iecplObjectChangeTypes, iecplObjectChanges);
            }
        }

        private bool IsRelevantIecplObject(BlockClass blockClass)
        {
            // For example, a changed UDT is relevant, while any class not in this list returns
            // false.
            if (blockClass == BlockClass.UDT
                || blockClass == BlockClass.SFC
                || blockClass == BlockClass.SFB
                || blockClass == BlockClass.SFBT
                || blockClass == BlockClass.SFCT)
            {
                return true;
            }

            return false;
        }

        private bool ContainsType(IIECPLObject type, bool checkForTRefOnly)
        {
            return ContainsType(m_SubChecksExternals?.Keys, type, checkForTRefOnly) ||
                   ContainsType(m_SubChecksReferences?.Keys, type, checkForTRefOnly);
        }

        /// <summary>
        /// A tracked root matches by object identity, unless only type references are checked. A
        /// type-reference root also matches by case-insensitive name, so a TRef root named "MyUdt"
        /// matches a type named "myudt". An empty or null collection never matches.
        /// </summary>
        private static bool ContainsType(ICollection<ICoreObject> externals, IIECPLObject type, bool checkForTRefOnly)
        {
            if (externals == null || externals.Count == 0)
            {
                return false;
            }

            foreach (ICoreObject root in externals)
            {
                if (!checkForTRefOnly)
                {
                    if (ReferenceEquals(root, type.CoreObject))
                    {
                        return true;
                    }
                }

                if (root.IsTRef)
                {
                    string coName = root.GetName();
                    if (coName != null && coName.Equals(type.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool CheckForMergeExternals(IIECPLObject iecplObject)
        {
            // Instance sub-checks are consulted first with their own manager, and reference
            // sub-checks only when the first call returns false.
            return CheckForMergeExternals(iecplObject, m_SubChecksExternals, m_StorageManager.ExternalTypeInstanceManager) ||
                   CheckForMergeExternals(iecplObject, m_SubChecksReferences, m_StorageManager.ExternalTypeReferenceManager);
        }

        /// <summary>
        /// The first sub-check whose object differs by id but whose name equals the merged object's
        /// name, ignoring case, decides the result. Its manager is then asked whether merged
        /// externals exist under that sub-check's external root.
        /// </summary>
        private bool CheckForMergeExternals(IIECPLObject iecplObject, IDictionary<ICoreObject, SubCheck> subChecks, IExternalTypeManager manager)
        {
            if (subChecks == null || subChecks.Count == 0)
            {
                return false;
            }

            ObjectId coObjectId = iecplObject.CoreObject.Id;
            foreach (var subCheck in subChecks)
            {
                ICoreObject subCheckCo = subCheck.Key;
                if (subCheckCo.Id != coObjectId)
                {
                    string coName = subCheckCo.GetName();
                    if (coName.Equals(iecplObject.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        return manager.MergedExternalsDetected(subCheck.Value.ExternalRoot);
                    }
                }
            }

            return false;
        }
    }
}
