/*
 * Manages the stored interface of one block declaration. The cached root part is resolved lazily
 * from the block's core object, opening the block when no root exists yet. An instance DB takes
 * its interface from a master block's root, either directly, as a shadow root, or as a new part
 * with a shadow member context. Validation either refreshes library references or brings an IDB in
 * line with its master, copying relink, timestamps, attributes, type information and remapped
 * values. Undo replays recorded part changes onto the loaded parts in a fixed order. Parts
 * registered as dirty are written back by FlushDirtyXmlParts inside a transaction, with the root
 * last; the reset methods clear the cached root, member context, error store and extension memory
 * state together.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    using BlockInterface.Annotations;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.BlockHandling.TIA.Interfaces;
    using Siemens.Welrator.Lang.BlockInterface.Annotation;
    using Siemens.Welrator.Lang.BlockInterface.Common;
    using Siemens.Welrator.Lang.BlockInterface.Compile;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Attributes;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Undo;
    using Siemens.Welrator.Lang.BlockInterface.Core.Support;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
    using Siemens.Welrator.Lang.BlockInterface.Online;
    using Siemens.Welrator.Lang.BlockInterface.Services;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.Lang.Common.Tracking.Public;
    using Siemens.Welrator.Lang.Make;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Structures;
    using Siemens.Welrator.Lang.PLInterface;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
    using Siemens.Welrator.Lang.Public.BlockInterface;
    using Siemens.Welrator.Lang.SharedServices;
    using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
    using Siemens.Welrator.Lang.SwTarget.Interfaces.BlockInterface;
    using Siemens.Welrator.Lang.Symbols.Internal;
    using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.Services;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Values;
    using Siemens.Welrator.PlcLanguages.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Public.Blocks;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using JetBrains.Annotations;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;

    [DebuggerDisplay("{m_Declaration}")]
    internal class StorageManager : StorageManagerBase, IStorageManager, IStorageManagerBase
    {
        /// <summary>
        /// Cached root part. Null means it is not resolved yet, and the next GetRoot rebuilds it;
        /// ResetRoot, ClearStorage, SetupStorage and the IDB undo reload set it back to null.
        /// </summary>
        private IXmlPartRoot m_Root;
        /// <summary>
        /// Member context shared by root parts that arrive without one. GetChildMemberContext
        /// creates it on demand, and it is dropped together with the root.
        /// </summary>
        private MemberContext m_Context;
        /// <summary>
        /// Created once by GetStorageInOut and used for reading and storing messages.
        /// </summary>
        private StorageInOut m_StorageInOut;
        /// <summary>
        /// Re-entrancy guard for UploadBlock. While the block is being opened, a nested GetRoot
        /// that reaches UploadBlock gets null instead of opening the block again.
        /// </summary>
        private bool m_UploadingBlock;
        /// <summary>
        /// Recursion guard for ValidateDeclaration. OutOfDate means idle; any other value means a
        /// validation is running, and a nested call on the same manager returns RecursionError.
        /// </summary>
        private ValidationResult m_ValidatingRecursion;
        /// <summary>
        /// Parts registered by AddDirtyPart. The list is null rather than empty when nothing is
        /// pending, and ResetRoot throws while it is non-null.
        /// </summary>
        private List<XmlPartBase> m_DirtyParts;
        /// <summary>
        /// Created by GetExtensionMemoryManager only when the root has or can initialise extension
        /// memory. ClearStorage drops it.
        /// </summary>
        private ExtensionMemoryManager m_ExtensionMemoryManager;
        /// <summary>
        /// Consistency checker. GetConsistencyChecker replaces it on create whenever no client is
        /// registered on the current one.
        /// </summary>
        private IConsistencyInfoInternal m_ConsistencyManager;
        /// <summary>
        /// Created lazily by the ErrorStore getter. It is unloaded and dropped when part managers
        /// are reset with resetErrorStore.
        /// </summary>
        private ErrorStore m_ErrorStore;
        private IFeedbackContext m_FeedbackContext;

        /// <summary>
        /// Set by the non-IDB undo path. The public ExecuteUndo then runs the consistency state
        /// checks once and clears the flag.
        /// </summary>
        public bool RefreshConsistencyInfoInUndo { get; set; }

        public StorageManager(IDeclaration declaration,
            Welrator.PlcLanguages.Utilities.Toolbox.Extensions.IWorkingContextExtensionFacade workingContextExtensionFacade)
            : base(declaration, workingContextExtensionFacade)
        {
            // Starts idle so that the first ValidateDeclaration call is allowed through the
            // recursion guard.
            m_ValidatingRecursion = ValidationResult.OutOfDate;
        }

        protected StorageManager(ICoreObject block, ICoreObject root,
            Welrator.PlcLanguages.Utilities.Toolbox.Extensions.IWorkingContextExtensionFacade workingContextExtensionFacade)
            : base(GetOrCreateDeclaration(block, root), workingContextExtensionFacade)
        {
            // The root part is built right away from the given root core object, with the same
            // null parent and -1 arguments used wherever a root part is created here.
            m_Root = (XmlPartRoot)XmlPartBase.CreateInstance(this, root, null, -1);
        }

        /// <summary>
        /// Reuses the declaration already attached to the block. Otherwise it builds one and
        /// initialises it from the given root (forUpdate false), so the base constructor always
        /// receives a usable declaration.
        /// </summary>
        private static IDeclaration GetOrCreateDeclaration(ICoreObject block, ICoreObject root)
        {
            IDeclaration decl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(block);
            if (decl == null)
            {
                decl = new Declaration(block, DeclarationServiceProvider.Instance, true);
                ((Declaration)decl).InitFromRootPart(root, forUpdate: false);
            }

            return decl;
        }

        #region IStorageManager

        /// <summary>
        /// GetRoot returns the cached root when present. Otherwise it reads the block's root part
        /// and, if none exists and upload is true, tries UploadBlock. A still-missing root makes it
        /// return m_Root, which is null, or the root that opening the block set as a side effect. A
        /// found root core object goes through SetRoot, which also covers the IDB case.
        /// </summary>
        [DebuggerStepThrough]
        public override IXmlPartRoot GetRoot(bool upload = true)
        {
            if (m_Root != null)
            {
                return m_Root;
            }

            ICoreObject block = Block;
            if (block == null)
            {
                // The message depends on whether a declaration exists at all, because Declaration
                // itself may be null here.
                throw new BlockInterfaceException(Declaration == null
                    ? "No Declaration available in StorageManager"
                    : Declaration + ": cannot retrieve CoreObject!");
            }

            ICoreObject rootCoreObject = block.GetRootPart();

            if (rootCoreObject == null)
            {
                if (upload)
                {
                    // Opening the block can populate m_Root. UploadBlock then returns null, and
                    // the following branch returns that root.
                    rootCoreObject = UploadBlock();
                }

                if (rootCoreObject == null)
                {
                    return m_Root;
                }
            }

            return SetRoot(rootCoreObject);
        }

        /// <summary>
        /// Refreshes the declaration from the root part first. For a non-IDB, it wraps the part as
        /// the root. For an IDB, the given part is the value part: it goes to the value part
        /// manager, and the interface root comes from its first UsedParts link through SetIDBRoot.
        /// </summary>
        private IXmlPartRoot SetRoot(ICoreObject rootPart)
        {
            Declaration.InitFromRootPart(rootPart, forUpdate: true); // updates relevant data in declaration

            if (!Declaration.IsInstanceDB)
            {
                return SetRoot((XmlPartRoot)XmlPartBase.CreateInstance(this, rootPart, null, -1));
            }

            var valueRoot = (ValuesExtensionPart)XmlPartBase.CreateInstance(this, rootPart, null, -1);

            // The value part must be registered before the interface root is resolved, since both
            // belong to the same IDB.
            InitValuePartManager(valueRoot);

            // this is the interface of the IDB
            return SetIDBRoot(rootPart.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts));
        }

        /// <summary>
        /// The local offline is true whenever the block type family is not InstDB. A null master
        /// root falls back to the source declaration's root part; in the offline case that root
        /// goes straight through the core-object SetRoot overload, which reinitialises the
        /// declaration from it. Offline, a shadow root from ModelHelper is tried first. Otherwise a
        /// new part is created, and for the InstDB family an XmlDBPart gets a MemberContextShadow,
        /// so SetRoot keeps that context instead of the shared one.
        /// </summary>
        private IXmlPartRoot SetIDBRoot(ICoreObject masterRoot)
        {
            bool offline = (Declaration.BlockTypeFamily != BlockTypeFamily.InstDB);

            if (masterRoot == null)
            {
                IDeclaration decl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetSourceDeclaration(Declaration);
                masterRoot = decl.RootPart.PartCoreObject;

                if (offline)
                {
                    return SetRoot(masterRoot); // no shadow support for offline IDB
                }
            }

            IXmlPartRoot idbRoot = null;

            if (offline)
            {
                idbRoot = ModelHelper.GetShadowRootPart(masterRoot);
            }

            if (idbRoot == null)
            {
                // This creation passes the extra true argument, unlike the other root creations in
                // this class.
                idbRoot = (XmlPartRoot)XmlPartBase.CreateInstance(this, masterRoot, null, -1, true);

                if (!offline)
                {
                    if (idbRoot is XmlDBPart dbSvr)
                    {
                        // m_Root is assigned before the shadow context is constructed. SetRoot
                        // assigns it again afterwards.
                        m_Root = idbRoot;
                        dbSvr.MemberContext = new MemberContextShadow(dbSvr);
                    }
                }
            }

            return SetRoot(idbRoot);
        }

        /// <summary>
        /// Caches the root and gives it the shared child context only if it has none. A shadow
        /// context assigned earlier is therefore preserved.
        /// </summary>
        public IXmlPartRoot SetRoot(IXmlPartRoot root)
        {
            m_Root = root;
            if (root.MemberContext == null)
            {
                root.MemberContext = GetChildMemberContext();
            }

            return root;
        }

        /// <summary>
        /// Does nothing when no root is cached. It throws while dirty parts are pending, so callers
        /// must flush first. After dropping the root and context, it bumps the structure change
        /// version and resets part managers, including the error store unless told otherwise.
        /// </summary>
        public void ResetRoot(bool resetErrorStore = true)
        {
            if (m_Root == null)
            {
                return;
            }

            if (m_DirtyParts != null)
            {
                throw new BlockInterfaceException(Declaration + ": reset of root part while parts are dirty!! \n" +
                    m_DirtyParts.Join(", "));
            }

            m_Root = null;
            m_Context = null;

            Declaration.UpdateStructureChangeVersion();

            ResetPartManagers(resetErrorStore);
        }

        /// <summary>
        /// Returns null without doing anything when an upload is already running or the scope is
        /// offline. Otherwise it opens the block logic through CanOpen, read-only for a user data
        /// type. It returns the block's root part only when opening did not set m_Root; null tells
        /// GetRoot to fall back to m_Root.
        /// </summary>
        private ICoreObject UploadBlock()
        {
            IDeclaration declaration = Declaration;

            if (m_UploadingBlock || declaration.IsScopeOffline)
            {
                return null;
            }

            m_UploadingBlock = true;
            try
            {
                IIECPLObject blockLogic = declaration.BlockLogicObject;

                if (blockLogic is IBlockInternal)
                {
                    ((IBlockBaseInternal)blockLogic).CanOpen();
                }
                else if (blockLogic is IUserDataType)
                {
                    ((IUserDataType)blockLogic).CanOpen(readOnly: true);
                }
            }
            finally
            {
                // Cleared in finally so that an exception from CanOpen does not leave uploads
                // permanently blocked.
                m_UploadingBlock = false;
            }

            return m_Root == null ? Block.GetRootPart() : null;
        }

        /// <summary>
        /// Both manager properties read through Root, so they depend on the root being resolvable.
        /// </summary>
        public IExternalTypeInstanceManager ExternalTypeInstanceManager
        {
            [DebuggerStepThrough]
            get => Root.ExternalTypeInstanceManager;
        }

        public IExternalTypeReferenceManager ExternalTypeReferenceManager
        {
            [DebuggerStepThrough]
            get => Root.ExternalTypeReferenceManager;
        }

        [DebuggerStepThrough]
        public StorageInOut GetStorageInOut()
        {
            // Created on first use and reused afterwards.
            return m_StorageInOut ??= new StorageInOut(this, VersionElementWorkflowHandler.Instance);
        }

        /// <summary>
        /// Hands every caller the same MemberContext for this declaration until the root is reset
        /// or storage is cleared.
        /// </summary>
        public MemberContext GetChildMemberContext()
        {
            if (m_Context != null)
            {
                return m_Context;
            }

            m_Context = new MemberContext(Declaration);

            return m_Context;
        }

        /// <summary>
        /// With create false, only an existing manager is returned. When creating, there is no
        /// manager without a root. A root lacking extension memory must initialise it successfully,
        /// and then the feature check is skipped. A root that already has extension memory still
        /// requires SupportsExtensionMemory(false). Any failure returns null and leaves the field
        /// unset, so a later call tries again.
        /// </summary>
        public override ExtensionMemoryManager GetExtensionMemoryManager(bool create = true)
        {
            if (m_ExtensionMemoryManager == null)
            {
                if (!create)
                {
                    return null;
                }

                IXmlPartRoot root = Root;
                if (root == null)
                {
                    return null;
                }

                if (root.Data.ExtensionMemory == null)
                {
                    if (!root.InitExtensionMemory(Declaration))
                    {
                        return null;
                    }
                }
                else if (!Declaration.Features.SupportsExtensionMemory(false))
                {
                    return null;
                }

                m_ExtensionMemoryManager = new ExtensionMemoryManager(this);
            }

            return m_ExtensionMemoryManager;
        }

        /// <summary>
        /// With create true, a fresh checker replaces the current one when none exists or none of
        /// its clients is registered; an offline scope gets the offline variant with the
        /// released-version provider. With create false, the existing checker is returned unchanged
        /// and may be null.
        /// </summary>
        public override IConsistencyInfoInternal GetConsistencyChecker(bool create = true)
        {
            if (create)
            {
                if (m_ConsistencyManager == null || !m_ConsistencyManager.IsAnyClientRegistered)
                {
                    m_ConsistencyManager = Declaration.IsScopeOffline
                        ? new OfflineConsistencyInfo(this, ReleasedVersionProviderWrapper.Instance)
                        : new OnlineConsistencyInfo(this);
                }
            }

            return m_ConsistencyManager;
        }

        public void SetupStorage(ICoreObject sourceBlock = null, bool raiseCreatedEvent = true)
        {
            // Cached root and context are dropped first, so the next root access rebuilds them
            // from the newly set-up storage.
            m_Root = null;
            m_Context = null;
            if (sourceBlock == null)
            {
                XmlPartSetupManager.Instance.SetupStorage(this);
            }
            else
            {
                // The IDB setup, extension memory reload and tag attributes run in one required
                // transaction.
                using (BlockInterfaceContext.RequireTransaction())
                {
                    XmlPartSetupManager.Instance.SetupIDB(this, sourceBlock);

                    // Only an already existing extension memory manager is reloaded; none is
                    // created here.
                    var extMemManager = GetExtensionMemoryManager(create: false);
                    extMemManager?.ReloadFromStorage();

                    StructureServiceUtilities.SetBLTagAttributes(Declaration);
                }
            }

            if (raiseCreatedEvent)
            {
                RaiseStructureBlockCreatedEvent();
            }
        }

        /// <summary>
        /// Offsets are reset before the IDB is set up without a source block, and the created event
        /// is always raised afterwards.
        /// </summary>
        public void SetupIDBduringClassicUpload()
        {
            ResetOffsets();
            XmlPartSetupManager.Instance.SetupIDBwithoutSource(this);
            RaiseStructureBlockCreatedEvent();
        }

        /// <summary>
        /// Does nothing during system library creation or project conversion. Otherwise it notifies
        /// the structure notification service only for offline blocks that are DBs, UDTs or
        /// variable tables, outside the one target environment excluded in the condition, and only
        /// when that service is available.
        /// </summary>
        public void RaiseStructureBlockCreatedEvent()
        {
            if (BlockInterfaceContext.IsCreateSysLibActive || BlockInterfaceContext.IsProjectConvertActive)
            {
                return;
            }

            var declaration = Declaration;

            if (declaration.PLC.Environment != TargetEnvironment.TIA12 && declaration.IsScopeOffline &&
                (declaration.IsDB || declaration.BlockTypeFamily == BlockTypeFamily.UDT
                || declaration.BlockType == BlockClass.VariableTable))
            {
                IStructureNotificationProvider structureNotification =
                    WorkingContextExtensionFacade.GetCommonService<IStructureNotificationProvider>(declaration.WorkingContext);
                if (structureNotification != null)
                {
                    structureNotification.RaiseBlockCreatedEvent(declaration.CoreObject);
                }
            }
        }

        /// <summary>
        /// Runs the default SetupStorage first, including its created event, and then sets up the
        /// array DB with the given element type, upper limit and HMI flags.
        /// </summary>
        public void SetupArrayDB(string typeName, int upperLimit, bool thisHmiAccessible = false,
            bool thisHmiVisible = false, bool thisHmiWritable = false)
        {
            SetupStorage();
            XmlPartSetupManager.Instance.SetupArrayDB(this, typeName, upperLimit, thisHmiAccessible, thisHmiVisible,
                thisHmiWritable);
        }

        /// <summary>
        /// Guarded against recursion through m_ValidatingRecursion. A block with an IDB source goes
        /// to ValidateIDB, and an instance DB without a source reports OutOfDate. Otherwise the
        /// library block update check decides how far rebuild stays true before both external type
        /// updaters run.
        /// </summary>
        public ValidationResult ValidateDeclaration(bool rebuild = true, bool rebuildKHPBlock = false)
        {
            IDeclaration decl = Declaration;
            if (m_ValidatingRecursion != ValidationResult.OutOfDate)
            {
                return ValidationResult.RecursionError;
            }

            m_ValidatingRecursion = ValidationResult.OK;
            try
            {
                ICoreObject idbMaster = decl.SourceBlockOfIDB;

                if (idbMaster == null)
                {
                    if (decl.IsInstanceDB)
                    {
                        return ValidationResult.OutOfDate;
                    }

                    // library block 
                    bool complete = decl.CoreObject.CheckLibraryBlockUpdateInterface(out bool updateAvail);
                    // For code blocks (not DB, not UDT) when rebuildKHPBlock is false, rebuild
                    // survives only for a block that is not know-how protected, is complete, has
                    // an update available, and is either made in library mode or not a released
                    // type. For example, rebuild true with complete true but no update available
                    // becomes false. DBs, and calls with rebuildKHPBlock true, keep rebuild
                    // unchanged.
                    if (rebuild && !rebuildKHPBlock && !decl.IsDB && decl.BlockTypeFamily != BlockTypeFamily.UDT)
                    {
                        // KHP blocks are only compiled on request
                        rebuild = !decl.IsKnowHowProtected && complete && updateAvail && (decl.Has(MakeMode.Library) ||
                            !decl.IsReleasedType);
                    }
                    else if (rebuild && decl.BlockTypeFamily == BlockTypeFamily.UDT)
                    {
                        // typeVersion==null on failing LB
                        rebuild = complete && updateAvail;
                    }

                    // resolve DB and TypeRef
                    var result = ExternalTypeInstanceUpdater.Update(Declaration, rebuild)
                                | ExternalTypeReferenceUpdater.Update(Declaration, rebuild, true);

                    return result;
                }

                return ValidateIDB(rebuild, idbMaster);
            }
            finally
            {
                // Restored in finally, so early returns and exceptions also leave the guard idle
                // for the next call.
                m_ValidatingRecursion = ValidationResult.OutOfDate;
            }
        }

        /// <summary>
        /// A TRef master reports OutOfDate at once. A unit access error is stored on the root and
        /// returned. An up-to-date IDB is cleaned of interface errors and refreshed from the
        /// master. A stale IDB without rebuild gets a dependency-out-of-date error; with rebuild it
        /// is updated from the master. Either way, interface state flags are reset at the end.
        /// </summary>
        public ValidationResult ValidateIDB(bool rebuild, ICoreObject masterBlock)
        {
            if (masterBlock.IsTRef)
            {
                return ValidationResult.OutOfDate;
            }

            var decl = Declaration;

            var checker = new UnitAccessChecker(decl);
            CompilerMessage unitAccessErrorMessage = checker.CheckUnitAccess(masterBlock);
            if (unitAccessErrorMessage != null)
            {
                decl.SetError(MemberID.Root, MemberProperty.Interface, unitAccessErrorMessage);
                return ValidationResult.UnitAccessError;
            }

            bool upToDate = ConsistencyInfoHelper.IsIdbUpToDate(this, masterBlock);
            if (upToDate)
            {
                decl.SetError(MemberID.Root, MemberProperty.Interface, null); //remove old unitAccessErrors
                decl.Reset(InterfaceState.MemoryImplChanged | InterfaceState.ChecksumRelevant);
                BlockInterfaceBuilder.FixStructureModifiedAtIDBofType(decl);
                decl.ErrorStore.RemoveAll(MemberID.Empty, MemberProperty.Interface);

                var result = RefreshIDB(masterBlock);

                // Value errors in the source block downgrade a successful refresh to OutOfDate and
                // leave a NotCompiled error on the IDB.
                if (SourceBlockHasValueErrors(decl, masterBlock))
                {
                    result = ValidationResult.OutOfDate;
                }

                return result;
            }

            if (!rebuild)
            {
                var message = CompilerErrorFactory.CreateTypeError(@"MsgTypeDependencyOutOfDate", masterBlock.GetName());
                decl.SetError(MemberID.Root, MemberProperty.Interface, message);
                return ValidationResult.OutOfDate;
            }

            var update = UpdateFromMasterBlock(masterBlock);
            // A failed update adds an offsets-missing error only for non-library blocks that have
            // no interface error yet, naming the master's declaration if it exists. In every other
            // case the source value-error check runs instead.
            if (update != ValidationResult.OK && !decl.IsLibraryBlockOrIDB && decl.GetErrors(MemberProperty.Interface).Count == 0)
            {
                var mDecl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(masterBlock) ?? decl;
                var message = CompilerErrorFactory.CreateOffsetsMissingError(mDecl);
                decl.SetError(MemberID.Root, MemberProperty.Interface, message);
            }
            else
            {
                if (SourceBlockHasValueErrors(decl, masterBlock))
                {
                    update = ValidationResult.OutOfDate;
                }
            }

            // Under parallel make, a master that still has interface errors gives the IDB a
            // NotCompiled error, unless the IDB already carries an interface error.
            if (IsParallelMake(masterBlock) && CheckIfMasterBlockHasAnyTypeError(masterBlock)
                && decl.GetErrors(MemberProperty.Interface).Count == 0)
            {
                IDeclaration mDecl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(masterBlock);
                var message = CompilerErrorFactory.CreateNotCompiledError(mDecl);
                decl.SetError(MemberID.Root, MemberProperty.Interface, message);
            }

            decl.Reset(InterfaceState.MemoryImplChanged | InterfaceState.ChecksumRelevant);
            BlockInterfaceBuilder.FixStructureModifiedAtIDBofType(decl);
            return update;
        }

        /// <summary>
        /// Returns true and records a NotCompiled error on the IDB when the source declaration has
        /// value errors. Otherwise nothing is changed.
        /// </summary>
        private bool SourceBlockHasValueErrors(IDeclaration idbDeclaration, ICoreObject sourceBlock)
        {
            var srcDecl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(sourceBlock);
            bool hasValueError = Siemens.Welrator.Lang.BlockInterface.Utilities.CheckHasValueErrors(srcDecl);
            if (!hasValueError)
            {
                return false;
            }

            var message = CompilerErrorFactory.CreateNotCompiledError(srcDecl);
            idbDeclaration.SetError(MemberID.Root, MemberProperty.Interface, message);
            return true;
        }

        /// <summary>
        /// Library blocks and IDBs only refresh the IDB context and report OK. Otherwise timestamps
        /// need refreshing when the offset-relevant modification time or the offset validity
        /// differs from the master. If the current root is not the master's root, the IDB is
        /// relinked. A changed block number marks it recreated, which returns OutOfDate and takes
        /// precedence. A name-only change on a PlusPLC returns MasterRenamedOnly.
        /// </summary>
        private ValidationResult RefreshIDB(ICoreObject masterBlock)
        {
            var decl = Declaration;

            ICoreObject masterRoot;
            if (decl.IsLibraryBlockOrIDB)
            {
                masterRoot = masterBlock.GetRootPart();
                UpdateIDBContext(masterRoot);
                return ValidationResult.OK;
            }

            var iRefresh = masterBlock.GetAttributeSet<ITimestampData>();
            bool newOffsetsValid = Siemens.Welrator.Lang.BlockInterface.Utilities.OffsetsValid(masterBlock);
            bool refreshTimestamps = (BlockTimestamps.OffsetRelevantModified != iRefresh.OffsetRelevantModified || BlockTimestamps.OffsetsValid != newOffsetsValid);
            //Only refresh the offset valid timestamp if the offsets are invalid,
            //otherwise the other offset relevant timestamps cannot be refreshed
            //anymore.
            if (refreshTimestamps && !newOffsetsValid)
            {
                decl.UpdateInterfaceTimestamps();
            }

            bool updated = false;
            ValidationResult updateResult = ValidationResult.OK;

            masterRoot = masterBlock.GetRootPart();
            if (masterRoot != Root.PartCoreObject)
            {
                // MasterKH or Multi-Inst-DB
                bool renamedOnly = decl.IsPlusPLC
                    && Root.VersionData.BlockName != masterBlock.GetName();

                // Compares the block number held in the current root's RID with the master's
                // current block number.
                bool recreated = new RId2(Root.VersionData.BlockRID).BlockNumber != masterBlock.GetBlockNumber();

                RelinkIDBRootPart(masterRoot);
                if (recreated)
                {
                    BlockTimestamps.Set(Timestamps.ExternalModified, default);
                    updateResult = ValidationResult.OutOfDate;
                }
                else if (renamedOnly)
                {
                    BlockTimestamps.Set(Timestamps.MasterBlockModified, default);
                    updateResult = ValidationResult.MasterRenamedOnly;
                }
                // Type information is synced only after the relink, so it matches the new master.
                InstanceDBUtil.UpdateDatablockTypeInformations((IDataBlock)decl.BlockLogicObject, masterBlock.GetIECPLObject());

                updated = true;
            }

            // Copies the master's offset timestamps after refreshing the offsets flag, and raises
            // the offsets-changed event only when the copy succeeded.
            if (refreshTimestamps)
            {
                decl.RefreshOffsetsFlag();
                if (!BlockTimestamps.Copy(masterBlock.GetIECPLObject(), Timestamps.Interface_OffsetTimeStamps))
                {
                    throw new BlockInterfaceException(Declaration + ": cannot update offset timestamps!!?  Lock active.");
                }
                decl.EventBroker.RaiseOffsetsChangedEvent(EventCause.Structural);
            }

            UpdateIDBContext(masterRoot);

            // The changed event is raised only when a relink happened.
            if (updated)
            {
                var e = new ChangedEventArgsEx(decl, MemberProperty.Interface, false, EventCause.Undo);
                decl.EventBroker.RaiseChangedEvent(e);             //needed for EBstart breakpoints
            }

            // Cleared so that a tracking guid manager built before the refresh is not reused.
            TrackingGuidManager = null;

            return updateResult;
        }

        /// <summary>
        /// Acts only for CBlock make mode on the InstDB family. When copying the master context
        /// into the IDB reports a change, the root is reset so it is rebuilt. That reset throws if
        /// dirty parts are still pending.
        /// </summary>
        private void UpdateIDBContext(ICoreObject masterRoot)
        {
            IDeclaration decl = Declaration;

            if (decl.Has(MakeMode.CBlock) && decl.BlockTypeFamily == BlockTypeFamily.InstDB)
            {
                // Update context of IDB:

                if (StorageUpdater.Instance.CopyContextToIDB(this, masterRoot, RealRootObject, false))
                {
                    ResetRoot(resetErrorStore: true);
                }
            }
        }

        /// <summary>
        /// Locks the master root and puts it into slot 0 of the real root object, getting the old
        /// root back. If the snapshot's providing offsets pointed at the old root, the snapshot
        /// data is moved to the new one. Afterwards the old root's version element is released and
        /// the IDB root is rebuilt from the master. Context is copied again when a compile update
        /// is pending, and the structure change version is bumped.
        /// </summary>
        public void RelinkIDBRootPart(ICoreObject masterRoot)
        {
            VersionElementWorkflowHandler.Instance.LockVersionElement(masterRoot, null);
            ICoreObject oldRoot = ModelHelper.SetPartAt(RealRootObject, 0, masterRoot, true);

            var snapshotElement = Declaration.CoreObject.GetLinkedObject(DataBlockData.SnapshotData);
            var providingOffsets = snapshotElement?.GetLinkedObject(SnapshotData.ProvidingOffsets);
            if (snapshotElement != null && providingOffsets == oldRoot)
            {
                SnapshotDataUpdater.Instance.UpdateSnapshotData(Declaration, Declaration.SourceBlockOfIDB, oldRoot, masterRoot);
            }

            // Root still refers to the old root here, so this releases the old version element. It
            // must stay before SetIDBRoot, which replaces Root.
            VersionElementWorkflowHandler.Instance.ReleaseVersionElement(Root.PartCoreObject);

            SetIDBRoot(masterRoot);

            if (((IDeclarationBuilder)Declaration).Has(InterfaceState.CompileUpdateNeededIDB))
            {
                StorageUpdater.Instance.CopyContextToIDB(this, masterRoot, RealRootObject, false);
            }

            Declaration.UpdateStructureChangeVersion();
        }

        /// <summary>
        /// Brings the IDB in line with its master. Extensions are told before and after the update,
        /// values are saved by name and restored around StorageUpdater.UpdateIDB, and the IDB's
        /// attributes, type information, snapshot provider, alarms and change events follow. When
        /// the master is not a library block and the IDB's compile is not consistent, the master is
        /// validated first, and a recursion result stops the whole update with a type recursion
        /// error.
        /// </summary>
        internal ValidationResult UpdateFromMasterBlock(ICoreObject masterBlock)
        {
            var decl = Declaration;

            decl.ErrorStore.RemoveAll(MemberID.Empty, MemberProperty.SLMember);

            var extMgr = GetExtensionManager();
            var updatingExts = extMgr.ExecuteUpdatingBlockInterface();

            ValidationResult resultFlag = ValidationResult.OK;

            bool recreated = true;
            bool? hasSymbolicAccessChanged = null;

            var masterDecl = Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(masterBlock);
            if (!masterDecl.IsLibraryBlockOrIDB)
            {
                if (!decl.IsConsistentCompile)
                {
                    resultFlag = masterDecl.StorageManager.ValidateDeclaration(rebuild: true);
                    if ((resultFlag & ValidationResult.RecursionError) != 0)
                    {
                        var message = CompilerErrorFactory.CreateTypeError("MsgTypeRecursion", decl.Name);
                        decl.SetError(decl.MemberID, MemberProperty.Interface, message);

                        // Returns before any IDB data or extensions' updated notification is
                        // touched.
                        return resultFlag;
                    }
                }

                if (decl.BlockTypeFamily != BlockTypeFamily.InstDB)
                {
                    // Only non-InstDB families compare symbolic access. The master's new value is
                    // remembered, and switching it off while all lines are retained sets the DB
                    // retain flag.
                    if (decl.SymbolicAccessOnly != masterDecl.SymbolicAccessOnly)   //cache the setting
                    {
                        hasSymbolicAccessChanged = masterDecl.SymbolicAccessOnly;
                        if (!hasSymbolicAccessChanged.Value && Siemens.Welrator.Lang.BlockInterface.Utilities.AllLinesRetained(decl))
                        {
                            //All lines are retained free now, set the db retain flag
                            Siemens.Welrator.Lang.BlockInterface.Utilities.SetDbRetainFlag(decl, true);
                        }
                    }
                }
            }

            // The recreation result decides whether the remapper must preserve values across a
            // recreated IDB.
            recreated = IsMasterRecreated(masterDecl);

            // save value, if IDB gets recreated
            var remapper = RemappingDataHandler.RetrieveDataToRemapByName(this, masterDecl.RootPart, recreated);
            if (recreated)
            {
                // recreation.
                var gbsDataIdb = decl.CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
                // A recreated IDB gets a new creation id taken from the current UTC tick count.
                gbsDataIdb.CreationId = DateTimeExtensions.EnhancedUtcNow.Ticks;
            }

            // We sync the attributes to the synced IDB DB block attribute. These are the attributes that are synchronized for the IDBs.
            var idbBlkLogicObject = (IDataBlock)decl.BlockLogicObject;
            InstanceDBUtil.UpdateAttributesForIdbOfTO(idbBlkLogicObject, masterDecl.BlockLogicObject);

            // We sync the DB Block type information to SwTarget.db
            InstanceDBUtil.UpdateDatablockTypeInformations(idbBlkLogicObject, masterDecl.BlockLogicObject);

            // Only whether symbolic access changed is passed on, not its new value.
            StorageUpdater.Instance.UpdateIDB(this, masterDecl, hasSymbolicAccessChanged.HasValue);

            // CleanUp
            // remap value
            remapper?.RestoreData();

            // Cleared so that a tracking guid manager built before the update is not reused.
            TrackingGuidManager = null;

            // The cast requires the snapshot value provider to be a SnapshotDataProvider; any
            // other type throws InvalidCastException.
            var monitorHandle = (SnapshotDataProvider)GetSnapshotValueProvider();

            // Notify online monitoring that block has run. Materialize idb alarms if the idb is not already.
            monitorHandle.OnStructureChanged();

            GetAlarmSynchronizer().SynchronizeAlarmsOfIDB();

            // Receives the value returned by ExecuteUpdatingBlockInterface, which pairs the before
            // and after notifications.
            extMgr.ExecuteUpdatedBlockInterface(updatingExts);

            var e = new ChangedEventArgsEx(decl, MemberProperty.Interface, recreated, EventCause.Undo);
            decl.EventBroker.RaiseChangedEvent(e);             //needed for EBstart breakpoints
            decl.EventBroker.RaiseOffsetsChangedEvent(EventCause.Structural);

            return resultFlag;
        }

        /// <summary>
        /// The master counts as recreated when its block logic no longer matches the source object
        /// id, structure modification stamp and tracking guid recorded in the current root's
        /// version data.
        /// </summary>
        private bool IsMasterRecreated(IDeclaration masterDecl)
        {
            IInterfaceVersionData version = Root.VersionData;
            return !masterDecl.BlockLogicObject.IsSameBlock(-1, version.SourceObjectID,
                version.StructureModified, version.TrackingGuid);
        }

        /// <summary>
        /// The root defaults to the block's current root. When one exists, its CurrentInterface
        /// link is removed and any interface comments element is deleted. Caches, the extension
        /// memory manager and the error store are always dropped, even when the block has no root.
        /// </summary>
        public void ClearStorage(ICoreObject root = null)
        {
            var block = Block;

            if (root == null)
            {
                root = block.GetRootPart();
            }

            if (root != null)
            {
                block.RemoveLink(BlockInterfaceBaseData.CurrentInterface, root);
                var commentsElement = block.GetLinkedObject(BlockInterfaceBaseData.InterfaceComments);
                if (commentsElement != null)
                {
                    commentsElement.Delete();
                }
            }
            m_Root = null;
            m_Context = null;
            Declaration.RefreshOffsetsFlag();
            m_ExtensionMemoryManager = null;

            ResetPartManagers(resetErrorStore: true);
        }

        /// <summary>
        /// The extension memory data cache is reset before the optional error store unload, and the
        /// base managers are reset last.
        /// </summary>
        private void ResetPartManagers(bool resetErrorStore = true)
        {
            m_ExtensionMemoryManager?.ResetDataCache();

            if (resetErrorStore)
            {
                m_ErrorStore?.UnloadErrorStore();
                m_ErrorStore = null;
            }

            base.ResetPartManagers();
        }

        /// <summary>
        /// Without a loaded root, or with neither a view nor event clients, the root is simply
        /// dropped and an all-changed event announces the undo, so parts reload lazily. Otherwise
        /// the changes are replayed inside a declaration transaction: IDBs use their own path,
        /// library blocks skip part replay, and other blocks replay part by part. Then addressing
        /// attributes, consistency state, snapshot, business logic and symbol cache are refreshed.
        /// </summary>
        public void ExecuteUndo(IBlockUndoChanges changes, IList<ObjectId> deletedParts)
        {
            if (changes == null)
            {
                throw new ArgumentNullException(nameof(changes));
            }

            var decl = Declaration;
            if (m_Root == null || (ViewContext == null && !decl.EventBroker.ClientsRegistered)) 
            {
                ResetRoot(resetErrorStore: true);
                decl.RefreshCachedFlags();
                Declaration.SymbolDataProvider.ResetSymbolCacheForBlockInterface(Declaration);
                var args = new ChangedEventArgsEx(decl, MemberID.Root, MemberProperty.All, EventCause.Undo);
                decl.EventBroker.RaiseChangedEvent(args);
            }
            else
            {
                using (((IDeclarationStorage)decl).Transaction())
                {
                    decl.RefreshCachedFlags();

                    if (decl.IsInstanceDB)
                    {
                        ExecuteUndoForIDB(changes);
                    }
                    else if (!decl.IsLibraryBlockOrIDB)
                    {
                        ExecuteUndo(changes);
                    }

                    // This runs for every non-IDB, and for an IDB only when its family is not DB.
                    if (!decl.IsInstanceDB || decl.BlockTypeFamily != BlockTypeFamily.DB)
                    {
                        if (decl.BlockTypeFamily == BlockTypeFamily.InstDB)
                        {
                            // Refresh SymbolicAccess Flag
                            if (Root.MemberContext is MemberContextShadow shadow)
                            {
                                shadow.RefreshSymbolicAccess(decl);
                            }
                        }

                        SwitchStandardOptimizedHelper.UpdateAttributesRelatedToMemberAddressing(decl);
                    }

                    // consistency
                    if (RefreshConsistencyInfoInUndo)
                    {
                        // Only an existing checker is used. The flag is cleared afterwards, so the
                        // check runs once per non-IDB replay.
                        IConsistencyInfoInternal checker = GetConsistencyChecker(create: false);

                        // State are not undone; may be simple attributes so always run check state
                        checker?.CheckState();
                        checker?.CheckNamedValueTypes();

                        RefreshConsistencyInfoInUndo = false;
                    }

                    if (decl.IsDB)
                    {
                        // notify SnapshotValueProvider about redo/undo operation, to detect ProviderProtection violations
                        var snapshot = (SnapshotDataProvider)decl.StorageManager.GetSnapshotValueProvider();
                        // Undo and redo are reported to the snapshot provider of every DB.
                        snapshot.OnUndoRedo();
                    }

                    // refresh ValueState; do not refresh for IDB; any changed part indicates block changes
                    if (changes.ChangedParts.Count > 0 && !decl.IsInstanceDB)
                    {
                        ICoreObject root = decl.RootPart?.PartCoreObject;
                        if (root != null)
                        {
                            root.ResetBusinessLogic("BlockInterface.Factory");
                        }
                    }

                    // The symbol cache is refreshed when any part or the value part changed, for
                    // IDBs too.
                    if (changes.ChangedParts.Count > 0 || changes.ChangedValuePart != null)
                    {
                        Declaration.SymbolDataProvider.RefreshSymbolCache(decl);
                    }
                }
            }
        }

        /// <summary>
        /// Replays changes in a fixed order: values, UDAs, root, other parts, comments, virtual
        /// extension parts. The root result tells UndoOtherParts which parts to skip, and a changed
        /// XmlBlockPart root reloads its virtual parts afterwards. Offsets, messages and the
        /// consistency refresh flag follow.
        /// </summary>
        private void ExecuteUndo(IBlockUndoChanges changes)
        {
            IDeclaration decl = Declaration;

            // Bumped first, so everything that reloads afterwards sees the new structure version.
            decl.UpdateStructureChangeVersion();

            UndoValuesRealPart(changes);
            UndoUdasRealPart(changes);
            var rootChanged = UndoRootPart(changes);

            UndoOtherParts(changes, rootChanged);
            UndoCommentPart(changes);
            Root.UndoVirtualExtensionParts();

            if (rootChanged)
            {
                if (decl.RootPart is XmlBlockPart blockRoot)
                {
                    blockRoot.LoadVirtualPartsDuringUndo();
                }
            }

            decl.RefreshOffsetsFlag();
            decl.EventBroker.RaiseOffsetsChangedEvent(EventCause.Undo);

            GetStorageInOut().ReadMessages(force: false);

            RefreshConsistencyInfoInUndo = true;
        }

        /// <summary>
        /// The root counts as changed when the block now points at a different root core object, or
        /// when an OB's root appears among the changed parts. A changed root, or any relevant link
        /// change, makes the root reload its subparts. The subpart list is prepared before
        /// ChangedDuringUndo and applied after it, and the method then always reports a changed
        /// root.
        /// </summary>
        private bool UndoRootPart(IBlockUndoChanges changes)
        {
            IXmlPartRoot root = Root;
            ICoreObject rootCoreObject = Block.GetRootPart();
            bool changedRoot = root.PartCoreObject != rootCoreObject || IsObRootChanged(changes, rootCoreObject);
            if (changedRoot)
            {
                root.PartCoreObject = rootCoreObject;
            }

            if (changedRoot || HasLinkChanged(changes.LinkChangedParts))
            {
                // The subpart list is captured before the root reloads, because ChangedDuringUndo
                // discards the current loaded state.
                List<IXmlPartBase> subPartsList = root.PrepareSubPartsInsideUndo(changes.ChangedParts);

                root.ChangedDuringUndo();
                root.UpdateSubPartsInsideUndo(subPartsList);

                TrackingGuidManager = null;

                changedRoot = true; // Sometimes the linkChange handler fails to mark the root as changed and thus doesn't 
                // call LoadTechnologyPartsDuringUndo, so we mark it as changed manually
            }

            return changedRoot;
        }

        /// <summary>
        /// Only organization blocks count their root appearing in ChangedParts as a root change,
        /// even when the root object itself is unchanged.
        /// </summary>
        private bool IsObRootChanged(IBlockUndoChanges changes, ICoreObject rootCoreObject)
        {
            bool changed = false;

            ICoreObject cp = changes.ChangedParts.FirstOrDefault(cpo => cpo == rootCoreObject);
            if (cp != null && Declaration.BlockType == BlockClass.Organization)
            {
                changed = true;
            }

            return changed;
        }

        /// <summary>
        /// When the root was reloaded, changed parts of the root version type are skipped, because
        /// the root reload already covered them. Every other part is resolved in the order
        /// SortChangedParts produces.
        /// </summary>
        private void UndoOtherParts(IBlockUndoChanges changes, bool changedRoot)
        {
            // The structure parts have to be handled in a certain order, because if the parent part reloads it loads all subparts as well
            IEnumerable<ICoreObject> changedPartsList = SortChangedParts(changes.ChangedParts);

            // changedPartsList contains unique elements if ordered output (Distinct retains order)
            foreach (ICoreObject changedPartObj in changedPartsList)
            {
                // If the root was changed it does resetVariableTypes, so we dont need to do this again (Declaration is only set after the root is loaded)
                if (!changedRoot || !changedPartObj.IsExactTypeOf(InterfaceVersionRootData.TypeId))
                {
                    IXmlPartBase resolvedPart = ResolvePartForUndo(changedPartObj);
                    resolvedPart.ChangedDuringUndo();
                }
            }
        }

        /// <summary>
        /// Splits the parts into three groups. Parts of other kinds keep their input order. Loaded
        /// structure parts that have a parent line follow, ordered by parent MemberID. Attribute,
        /// comment and source-comment-successor parts come last. Unloaded or parentless structure
        /// parts are not returned; they only refresh their cached data. For example, [attributes A,
        /// structure S2, plain X, structure S1], where S1's parent id sorts first, gives [X, S1,
        /// S2, A].
        /// </summary>
        private IEnumerable<ICoreObject> SortChangedParts(List<ICoreObject> changedParts)
        {
            int capacity = changedParts.Count;
            List<ICoreObject> resultingChangedPartsList = new List<ICoreObject>(capacity);
            SortedList<MemberID, ICoreObject> sortedStructParts = new SortedList<MemberID, ICoreObject>();

            List<ICoreObject> others = new List<ICoreObject>();
            foreach (ICoreObject changedPartObj in changedParts)
            {
                var partKind = ModelHelper.GetPartKind(changedPartObj);

                switch (partKind)
                {
                    case InterfacePartKind.Structure:
                        var changedPart = ResolvePartForUndo(changedPartObj);
                        if (!(changedPart is XmlStructurePart structPart))
                        {
                            throw new BlockInterfaceException(String.Format("{0}: did not find XmlStructurePart for {1} [{2}]",
                                Declaration, changedPartObj.GetName(), changedPartObj.Id));
                        }

                        if (structPart.ParentLine != null && structPart.IsLoaded)
                        {
                            // delayed remap of addresses of stucture PraeParts
                            sortedStructParts.Add(structPart.ParentId, changedPartObj);
                        }
                        else
                        {
                            // may be not loaded during a complicated undo/redo scenario, but
                            // has to be refreshed anyway.
                            structPart.RefreshCachedData();
                        }

                        break;
                    case InterfacePartKind.Attributes:
                    case InterfacePartKind.Comments:
                    case InterfacePartKind.SourceCommentSuccessors:
                        others.Add(changedPartObj);
                        break;
                    default:
                        resultingChangedPartsList.Add(changedPartObj);
                        break;
                }
            }

            resultingChangedPartsList.AddRange(sortedStructParts.Values); //in sorted order
            resultingChangedPartsList.AddRange(others);

            return resultingChangedPartsList;
        }

        private void UndoCommentPart(IBlockUndoChanges changes)
        {
            // The comment part manager is notified when undo changed the comment part, or when the
            // comment part it holds has become invalid.
            if (changes.ChangedCommentPart != null || IsCommentPartDeleted())
            {
                CommentPartManager.OnCommentPartChangedByUndo();
            }
        }

        /// <summary>
        /// Matches by core object identity against the root and then its non-null subparts. A
        /// changed part outside the loaded tree throws.
        /// </summary>
        private IXmlPartBase ResolvePartForUndo(ICoreObject changedPart)
        {
            var root = Root;
            if (root.PartCoreObject == changedPart)
            {
                return root;
            }

            foreach (var part in root.SubParts)
            {
                if (part != null && (part.PartCoreObject == changedPart))
                {
                    return part;
                }
            }

            throw new BlockInterfaceException(Declaration + ": part not found during undo: " + changedPart);
        }

        /// <summary>
        /// Returns false when no value part changed. Otherwise the changed value part is installed
        /// and notified. An IDB whose root is not loaded then resolves its interface root from the
        /// value part's first UsedParts link, as SetRoot does.
        /// </summary>
        private bool UndoValuesRealPart(IBlockUndoChanges changes)
        {
            if (changes.ChangedValuePart == null)
            {
                return false;
            }

            var handle = ValuePartManager.SetValuesPart(changes.ChangedValuePart);
            handle.ChangedDuringUndo();

            if (m_Root == null && Declaration.IsInstanceDB)
            {
                ICoreObject idbRootCore = handle.PartCoreObject.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts);

                SetIDBRoot(idbRootCore);
            }

            return true;
        }

        private void UndoUdasRealPart(IBlockUndoChanges changes)
        {
            if (changes.ChangedUdaPart != null)
            {
                // The changed UDA part is wrapped in a fresh part instance just to run its undo
                // notification.
                var handle = (UDAsExtensionPart)XmlPartBase.CreateInstance(this, changes.ChangedUdaPart, null, -1);
                handle.ChangedDuringUndo();
            }
        }

        /// <summary>
        /// A link change counts unless the list is empty or holds only a single interface comments
        /// part.
        /// </summary>
        private static bool HasLinkChanged(List<ICoreObject> linkChangedParts)
        {
            if (linkChangedParts.Count == 0)
            {
                return false;
            }

            if (linkChangedParts.Count == 1 && linkChangedParts[0].IsExactTypeOf(InterfaceCommentsPartData.TypeId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deleted means the manager still holds a comment part object that is no longer valid.
        /// </summary>
        private bool IsCommentPartDeleted()
        {
            ICoreObject comments = CommentPartManager.CommentPart;
            return comments != null && !ModelHelper.IsValidObject(comments);
        }

        /// <summary>
        /// A link change means the master changed, so the whole IDB interface is reloaded. Value
        /// part replay rereads messages unless the snapshot is tamed, and UDA and comment parts are
        /// then replayed as for other blocks.
        /// </summary>
        private void ExecuteUndoForIDB(IBlockUndoChanges changes)
        {
            var decl = Declaration;
            if (changes.LinkChangedParts.Count != 0)      //dependend block has changed -> reload
            {
                decl.UpdateStructureChangeVersion();
                UndoUpdateInterfaceOfIDB();
            }

            if (UndoValuesRealPart(changes))
            {
                if (!((IDeclarationBuilder)decl).Has(InterfaceState.SnapshotTamed))
                {
                    GetStorageInOut().ReadMessages(force: false);
                }
            }

            UndoUdasRealPart(changes);

            UndoCommentPart(changes);
        }

        /// <summary>
        /// Drops the root directly rather than through ResetRoot, which skips the dirty-part check
        /// and the part manager reset. Messages are reread, the value part is unloaded and the UDA
        /// part undone. All-changed and offsets-changed events then let dependents rebuild, and an
        /// existing consistency checker is told about the changed dependencies.
        /// </summary>
        private void UndoUpdateInterfaceOfIDB()
        {
            IDeclaration decl = Declaration;
            decl.RefreshCachedFlags();

            m_Root = null;
            GetStorageInOut().ReadMessages(force: false);   // needed by GetMessages
            ValuePartManager.UnloadValuePart();
            UDAPartManager.UndoUDAsPart();

            var e = new ChangedEventArgsEx(decl, MemberID.Root, MemberProperty.All, EventCause.Undo);
            decl.EventBroker.RaiseChangedEvent(e); // needed for staff, which depend on RealRoot 
            decl.EventBroker.RaiseOffsetsChangedEvent(EventCause.Undo);

            GetConsistencyChecker(create: false)?.OnDependenciesChanged();
        }

        #endregion

        /// <summary>
        /// Created on first access. Messages are then read with force true, so the new store starts
        /// filled from storage.
        /// </summary>
        [CanBeNull]
        public virtual IErrorStore ErrorStore
        {
            get
            {
                if (m_ErrorStore == null)
                {
                    m_ErrorStore = new ErrorStore(this);
                    //must not pass MemberProperty.All, because empty collapse is done for Syntax, Semantic or Interface error
                    GetStorageInOut().ReadMessages(force: true);
                }

                return m_ErrorStore;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IFeedbackContext FeedbackContext
        {
            get => m_FeedbackContext;
            // If the declaration has no error store yet, the value is only stored and nothing is
            // created. Setting the same value does nothing. Otherwise the store is fetched (and
            // created if needed) before the new context is assigned. Only a non-null context is
            // then pushed into the store.
            set
            {
                // test hasErrorStore before closing or creating
                bool hasStorage = Declaration.HasErrorStore;
                if (!hasStorage)
                {
                    m_FeedbackContext = value;
                    return;
                }

                if (m_FeedbackContext == value)
                {
                    return;
                }

                var store = ErrorStore; // close feedback context and create
                m_FeedbackContext = value;
                if (value != null)
                {
                    store.UpdateFeedbackContext();
                }
            }
        }


        #region IXmlStorageManager
        /// <summary>
        /// Inside a transaction, every dirty non-root part is flushed in list order and the root is
        /// deferred to the end. The list is then cleared, dirty messages are stored, and a pending
        /// member-deleted counter is incremented. The ushort cast wraps 65535 to 0 in the default
        /// unchecked context. Offsets are marked valid in every case.
        /// </summary>
        public void FlushDirtyXmlParts()
        {
            if (m_DirtyParts != null)
            {
                using (BlockInterfaceContext.RequireTransaction())
                {
                    IXmlPartRoot root = null;
                    // The loop re-reads Count each pass, so parts added while another part flushes
                    // are flushed in the same run.
                    for (int i = 0; i < m_DirtyParts.Count; ++i)
                    {
                        XmlPartBase part = m_DirtyParts[i];
                        if (part == m_Root)
                        {
                            root = m_Root;
                            continue;
                        }

                        part.Flush();
                        // A flush can clear the whole list through a nested flush, and the loop
                        // stops when that happens.
                        if (m_DirtyParts == null)
                        {
                            break;
                        }
                    }

                    // The root is flushed last, even when it was registered several times.
                    root?.Flush();
                }

                m_DirtyParts = null;
            }

            FlushErrorStore();

            if (UpdateDeletedCounter)
            {
                UpdateDeletedCounter = false;
                var data = Root.VersionData;
                data.MemberDeletedChangeCounter = (ushort)(data.MemberDeletedChangeCounter + 1);
            }

            OffsetState = OffsetState.Valid;
        }

        /// <summary>
        /// Messages are stored only when an error store exists and is dirty; no store is created
        /// here.
        /// </summary>
        public void FlushErrorStore()
        {
            if (m_ErrorStore != null && m_ErrorStore.IsDirty)
            {
                GetStorageInOut().StoreMessages();
            }
        }

        /// <summary>
        /// Zero when no part is pending.
        /// </summary>
        public int DirtyPartCount => m_DirtyParts?.Count ?? 0;

        /// <summary>
        /// Returns the live list itself, not a copy, or an empty sequence when nothing is pending.
        /// </summary>
        public IEnumerable<XmlPartBase> GetDirtyParts()
        {
            var dirtyParts = m_DirtyParts;
            return dirtyParts ?? Enumerable.Empty<XmlPartBase>();
        }

        /// <summary>
        /// Null when no part is pending.
        /// </summary>
        public string GetDirtyPartString()
        {
            return m_DirtyParts?.Join(",");
        }

        /// <summary>
        /// There is no duplicate check, so a part added twice is flushed twice.
        /// </summary>
        public virtual void AddDirtyPart(XmlPartBase xmlPart)
        {
            m_DirtyParts ??= new List<XmlPartBase>(capacity: 8);

            m_DirtyParts.Add(xmlPart);
        }

        /// <summary>
        /// Returns an empty array when no root is loaded, without triggering a load. Otherwise it
        /// lists the root and its non-null subparts that are not roots themselves.
        /// </summary>
        public ICollection<IXmlPartBase> AllParts
        {
            get
            {
                if (m_Root == null)
                {
                    return new XmlPartBase[0];
                }

                List<IXmlPartBase> allParts = new List<IXmlPartBase> { m_Root };
                // return only those which are loaded/Evtalinble, to avoid double loads, if we fetch the shared
                // parts of an umaced block.
                allParts.AddRange(m_Root.SubParts.Where(p => p != null && !(p is IXmlPartRoot)));

                return allParts;
            }
        }

        #endregion IXmlStorageManager

        #region IRevalidateTypeStateHandler

        /// <summary>
        /// Notifies only an existing checker; none is created.
        /// </summary>
        public void RefreshConsistencyChecker()
        {
            IConsistencyInfoInternal checker = GetConsistencyChecker(create: false);
            checker?.OnDependenciesChanged();
        }

        #endregion IRevalidateTypeStateHandler

        /// <summary>
        /// Copy elements from referenced user element type block to the main project, but only if they are not existing any more,
        /// and refresh the consistency checker.
        /// </summary>
        /// <param name="rootStorage">storage whose block is used; this storage if null.</param>
        /// <param name="generateErrors">not used.</param>
        public void RevalidateExternalTypeData(IStorageManager rootStorage, bool generateErrors)
        {
            // Returns at once when the root has neither external type instances nor external type
            // references.
            var rootPart = Root;
            if (rootPart.ExternalTypeInstanceManager.ExternalTypeCount == 0
                && rootPart.ExternalTypeReferenceManager.ExternalTypeCount == 0)
            {
                return;
            }

            if (rootStorage == null)
            {
                rootStorage = this;
            }

            // Missing elements are copied for the chosen storage's block, and that storage's dirty
            // parts are flushed. The consistency refresh applies to this storage's checker.
            rootStorage.Block.CopyMissingLibElementsToProject(out _);
            RefreshConsistencyChecker();
            rootStorage.FlushDirtyXmlParts();
        }

        /// <summary>
        /// True when the master's declaration carries any interface error.
        /// </summary>
        private static bool CheckIfMasterBlockHasAnyTypeError(ICoreObject masterBlock)
        {
            return Siemens.Welrator.Lang.BlockInterface.Utilities.GetDeclaration(masterBlock).GetErrors(MemberProperty.Interface).Count > 0;
        }

        /// <summary>
        /// Parallel make applies only when the main feature toggle is on and the master's PLC
        /// supports it.
        /// </summary>
        private static bool IsParallelMake(ICoreObject masterBlock)
        {
            return FeatureBuildParallelCompile.IsMainFeatureEnabled() &&
                MakeUtilities.IsPLCWithPMSupport(masterBlock);
        }
    }
}
