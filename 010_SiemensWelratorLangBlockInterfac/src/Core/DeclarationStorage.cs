/*
 * Keeps the interface state of one block's core object. Facts about the block are worked out
 * lazily and cached in a MiscFlags bit set: its type family, library origin, PLC kind, failsafe
 * state, online scope and offsets. A compile-state word is kept beside them and mirrored into the
 * object's make data. Content is reached through a storage manager that is held by a weak
 * reference, created on demand, pinned while a transaction is open and optionally kept alive by a
 * shared static cache. Edits are wrapped in Transaction(), whose outermost dispose flushes dirty
 * parts, updates timestamps and fires collected events. The IFR methods write the interface as
 * XML, rebuild storage from such XML after an upload, and AdaptFromOnline then completes the
 * rebuilt data.
 */
#nullable disable
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Forms;
using Siemens.Automation.Basics.Memo;
using Siemens.Automation.ContainerFrame;
using Siemens.Automation.ContainerFrame.Events;
using Siemens.Automation.ContainerFrame.Meta;
using Siemens.Automation.Data;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.PlcLanguages.OMSp;
using Siemens.PlcLanguages.OMSp.Compiler;
using Siemens.PlcLanguages.SpiElements;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.EventHandling;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralData;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Undo;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Online;
using static Siemens.Welrator.Lang.BlockInterface.Utilities;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SharedServices.Transactions;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInternal.Debug;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
using Action = System.Action;
using DlcIds = Siemens.Welrator.PlcLanguages.Utilities.DlcIds;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
    /// <summary>
    ///     Class for management of a block interface
    /// </summary>
    internal abstract class DeclarationStorage
            : LineContainer,
                IDeclarationStorage,
                ILineContainer,
                IDeclarationBuilder,
                IBlockInterfaceOnline,
                IWorkingContextProvider
    {
        // Declaration changes from this value on concern single members.
        private const DeclarationChanges FirstMemberChange = DeclarationChanges.Structural;

        private readonly ICoreObject m_CoreObject;
        /// <summary>
        /// Null when the instance was built for a TRef and again after Dispose; IsAlive is defined
        /// as this field being non-null, so both cases report the storage as not alive.
        /// </summary>
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Filled lazily by BlockLogicObject on first access; Dispose clears it so a later access
        /// would query the facade again.
        /// </summary>
        private IIECPLObject m_BlockLogicObject;
        private IEventBroker m_EventBroker;
        /// <summary>
        /// Starts as BlockTypeFamily.NotSet and is filled once by InitFromContext;
        /// RefreshBlockTypeFamily resets it so the next read derives it again.
        /// </summary>
        private BlockTypeFamily m_BlockTypeFamily;
        /// <summary>
        /// Incremented on every structural change and on unload; being a byte it wraps, so after
        /// 255 the next increment yields 0, and readers should only compare it for inequality.
        /// </summary>
        private byte m_StructureChangeVersion;
        /// <summary>
        /// Packed cache of lazily evaluated block facts, see MiscFlags for the two-bit layout; only
        /// SetFlag, InitFromContext and the Refresh/Reset methods change it.
        /// </summary>
        private MiscFlags m_Flags;
        /// <summary>
        /// In-memory copy of the make data's InterfaceState; the CompileState setter writes changes
        /// through, and RefreshCompileState reloads it from the make data.
        /// </summary>
        private InterfaceState m_CompileState;
        /// <summary>
        /// Shared by all instances; when non-null it holds strong references to every storage
        /// manager created, so the weakly held managers are not collected. Null means caching is
        /// off.
        /// </summary>
        private static PEList<IStorageManager> s_StorageCache;

        /// <summary>
        /// Called by RegenerateFromIFR after a successful rebuild, together with
        /// ResetSymbolDeclarationCache, so symbol lookups do not see the state from before the
        /// upload.
        /// </summary>
        protected abstract void ResetSymbolCache();

        protected abstract void ResetSymbolDeclarationCache();

        public IDeclarationServiceProvider ServiceProvider { get; }

        public IVersionElementWorkflowHandler VersionElementWorkflowHandler
        {
            get { return ServiceProvider.VersionElementWorkflowHandler; }
        }

        public IIecplFacade IecplFacade
        {
            get { return ServiceProvider.IecplFacade; }
        }

        /// <summary>
        /// coreObject and serviceProvider are mandatory. With isTRef no working context is fetched,
        /// which leaves the instance not alive from the start. The storage manager reference starts
        /// empty and is filled on first StorageManager access, and the compile state is loaded from
        /// the make data right away.
        /// </summary>
        protected DeclarationStorage(ICoreObject coreObject, IDeclarationServiceProvider serviceProvider, bool isTRef)
        {
            m_CoreObject = coreObject ?? throw new ArgumentNullException("coreObject");
            ServiceProvider = serviceProvider ?? throw new ArgumentNullException("serviceProvider");

            m_WorkingContext = isTRef ? null : ServiceProvider.GetWorkingContext(coreObject);
            m_StorageManagerWRef = new WeakReference<IStorageManager>(null);
            RefreshCompileState();
        }

        #region Manage Content

        #region Dispose

        /// <summary>
        /// UnloadDeclaration asserts IsAlive, so it has to run before m_WorkingContext is cleared.
        /// ResetOffsetState then marks the offset state as evaluated with no offsets, so HasOffsets
        /// and HasOffsetStorage report false afterwards without touching the released storage.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            UnloadDeclaration(resetFeatures: false, resetEventing: true);
            m_BlockLogicObject = null;
            m_WorkingContext = null;

            ResetOffsetState();
        }

        public override bool IsAlive
        {
            [DebuggerStepThrough]
            get { return m_WorkingContext != null; }
        }

        /// <summary>
        /// Dropping the weak target makes the next StorageManager access build a fresh manager.
        /// Releasing the broker makes the next event access create a new one. Bumping
        /// StructureChangeVersion lets holders of the old version number see that the content
        /// changed.
        /// </summary>
        public virtual void UnloadDeclaration(bool resetFeatures = true, bool resetEventing = true)
        {
            System.Diagnostics.Debug.Assert(IsAlive);

            m_StorageManagerWRef.SetTarget(null);

            if (resetEventing)
            {
                ReleaseEventBroker();
            }

            UpdateStructureChangeVersion();
        }

        #endregion

        #region Xml Parts

        #region Root

        public ICoreObject CoreObject
        {
            [DebuggerStepThrough]
            get { return m_CoreObject; }
        }

        /// <summary>
        /// Prefers the PLC info of the block logic object and falls back to the target info looked
        /// up from the core object, for example when no block logic object can be obtained.
        /// </summary>
        public VELVOTROInfo PLC
        {
            [DebuggerStepThrough]
            get
            {
                return BlockLogicObject?.PLC
                    ?? IecplUtilities.GetTargetInfo(CoreObject);
            }
        }

        public ICoreObject Target
        {
            [DebuggerStepThrough]
            get { return PLC?.ControllerTarget; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IWorkingContext WorkingContext
        {
            [DebuggerStepThrough]
            get { CheckDisposed(); return m_WorkingContext; }
        }

        /// <summary>
        /// A new locator is built on every access from the current working context; after Dispose
        /// the WorkingContext getter runs CheckDisposed first.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public DlcLocater DlcLocater
        {
            // WorkingContext can be null in case deserialization, e.g. unit tests for BLL
            get { return new DlcLocater(WorkingContext); }
        }

        /// <summary>
        /// Caches the facade's result on first success; when the facade returns null nothing is
        /// cached, so each later access asks again.
        /// </summary>
        public IIECPLObject BlockLogicObject
        {
            [DebuggerStepThrough]
            get
            {
                return m_BlockLogicObject
                    ?? (m_BlockLogicObject = IecplFacade.GetIECPLObject(CoreObject));
            }
        }

        /// <summary>
        /// True once an interface root part is linked to the core object; the same check backs
        /// IBlockInterfaceOnline.HasRegeneratedInterface.
        /// </summary>
        public bool IsRootPartLinked
        {
            get { return InterfaceModelHelper.GetRootPart(CoreObject) != null; }
        }

        public BlockClass BlockType
        {
            get
            {
                if (BlockLogicObject != null)
                {
                    return BlockLogicObject.Blocktype;
                }
                return BlockClass.None;
            }
        }

        /// <summary>
        /// The cast to IDataBlock is only reached when IsDB holds; otherwise the result is
        /// DatablockType.None.
        /// </summary>
        public DatablockType DatablockType
        {
            get
            {
                return IsDB ? ((IDataBlock)BlockLogicObject).DatablockType.Type : DatablockType.None;
            }
        }

        /// <summary>
        /// Same as BlockTypeFamilyRaw with the Idb bit masked out, so an instance DB of a function
        /// block compares equal to its base family; use IsInstanceDB to test that bit.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public BlockTypeFamily BlockTypeFamily
        {
            [DebuggerStepThrough]
            get { return GetBlockTypeFamily() & ~BlockTypeFamily.Idb; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public BlockTypeFamily BlockTypeFamilyRaw
        {
            [DebuggerStepThrough]
            get { return GetBlockTypeFamily(); }
        }

        /// <summary>
        /// Derives the family on first use from the interface context that the service provider
        /// reports for the declaration. If that context is None, NotSet is returned without
        /// caching, so a later call tries again, for example once a root part exists.
        /// </summary>
        private BlockTypeFamily GetBlockTypeFamily()
        {
            System.Diagnostics.Debug.Assert(m_CoreObject != null);
            if (m_BlockTypeFamily == BlockTypeFamily.NotSet)
            {
                InterfaceContext context = ServiceProvider.GetContext(Declaration, true);
                if (context == InterfaceContext.None)
                {
                    return BlockTypeFamily.NotSet;
                }

                InitFromContext(context);
            }
            return m_BlockTypeFamily;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSharedDB
        {
            get { return BlockTypeFamily == BlockTypeFamily.SharedDb; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsInstanceDB
        {
            // Reads the raw family, because the public BlockTypeFamily property strips the Idb bit
            // this test needs.
            get { var fam = GetBlockTypeFamily(); return (fam & BlockTypeFamily.Idb) != 0; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsDB
        {
            // A family with the Db bit answers at once. While the family cannot be derived yet
            // (NotSet), the core object's type is checked for DataBlockData instead.
            get
            {
                var fam = GetBlockTypeFamily();

                if ((fam & BlockTypeFamily.Db) != 0) // cheap exit
                {
                    return true;
                }

                // HACK for V13 offline archive edit!
                return (fam == BlockTypeFamily.NotSet) && CoreObject.IsTypeOf(DataBlockData.FullName);
            }
        }

        /// <summary>
        /// Result is cached through the two-bit library pair: UserBlock marks the state as known,
        /// and FromLibrary adds the positive bit. A non-empty VersionId in the type-object
        /// attributes, or the DirectFromClass compile state, makes the block count as a library
        /// block.
        /// </summary>
        public bool IsLibraryBlockOrIDB
        {
            get
            {
                if (Has(MiscFlags.UserBlock))
                {
                    return Has(MiscFlags.FromLibrary);
                }

                var mcd = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                bool isFromLibrary = mcd.VersionId != Guid.Empty;
                if (!isFromLibrary)
                {
                    isFromLibrary = Has(InterfaceState.DirectFromClass);
                }
                SetFlag(isFromLibrary ? MiscFlags.FromLibrary : MiscFlags.UserBlock);
                return isFromLibrary;
            }
        }

        /// <summary>
        /// Mirrors IsDB: the ClassBlock family bit decides, and while the family is NotSet the core
        /// object's type is checked for ClassData instead.
        /// </summary>
        public bool IsClassBlock
        {
            get
            {
                var fam = GetBlockTypeFamily();

                if (fam.HasFlag(BlockTypeFamily.ClassBlock))
                {
                    return true;
                }

                // HACK for V13 offline archive edit!
                return (fam == BlockTypeFamily.NotSet) && CoreObject.IsTypeOf(ClassData.FullName);
            }
        }

        public bool HasLibraryElementEnvironment
        {
            get { return CoreObject.Context.EnvironmentType == EnvironmentType.SicLe; }
        }

        /// <summary>
        /// When none of the ContextMask bits are set, no context has been applied yet, so the value
        /// is taken live from the block logic object. Otherwise the cached SymbolicAccessOnly bit
        /// is returned.
        /// </summary>
        public bool SymbolicAccessOnly
        {
            get
            {
                if ((m_Flags & MiscFlags.ContextMask) == 0)
                {
                    return BlockLogicObject.OnlySymbolicAccess;
                }
                return Has(MiscFlags.SymbolicAccessOnly);
            }
        }

        /// <summary>
        /// Replaces only the SymbolicAccessOnly bit with the block logic object's current value
        /// and, unless told not to, pushes it into the root type data; the other flags stay
        /// untouched.
        /// </summary>
        public bool RefreshSymbolicAccessOnly(bool updateTypeData = true)
        {
            bool symbolicAccessOnly = BlockLogicObject.OnlySymbolicAccess;
            m_Flags = (m_Flags & ~MiscFlags.SymbolicAccessOnly) | (symbolicAccessOnly ? MiscFlags.SymbolicAccessOnly : 0);
            if (updateTypeData)
            {
                TypeData.UpdateSymbolicAccessFlag(symbolicAccessOnly);
            }
            return symbolicAccessOnly;
        }

        /// <summary>
        /// Derives the context from the given root and applies it. PLC setup for library elements
        /// happens only when both setupPlcForLibElements and forUpdate are true. The root is
        /// returned unchanged for chaining.
        /// </summary>
        public ICoreObject InitFromRootPart(ICoreObject root, bool setupPlcForLibElements = true, bool forUpdate = true)
        {
            InitFromContext(InterfaceModelHelper.GetRootContext(root), setupPlcForLibElements && forUpdate);
            return root;
        }

        /// <summary>
        /// Applies a context only when the family is still unknown and never sets up the PLC kind
        /// for library elements; a storage whose family is already set is left as is.
        /// </summary>
        public void InitFromShadowContext(InterfaceContext context)
        {
            System.Diagnostics.Debug.Assert(m_BlockTypeFamily == BlockTypeFamily.NotSet || Has(MiscFlags.FromLibrary | MiscFlags.UserBlock));
            if (m_BlockTypeFamily == BlockTypeFamily.NotSet)
            {
                InitFromContext(context, setupPlcForLibElements: false);
                System.Diagnostics.Debug.Assert(m_BlockTypeFamily != BlockTypeFamily.NotSet);
            }
        }

        /// <summary>
        /// The family is derived only when still NotSet. A TypeData context on a DataBlockData
        /// object adds Db and GeneratedIdb, and the data-block contexts on such an object add Idb.
        /// All ContextMask bits are then cleared and re-derived from the context, while failsafe,
        /// online and offset bits are kept.
        /// </summary>
        public void InitFromContext(InterfaceContext context, bool setupPlcForLibElements = true)
        {
            System.Diagnostics.Debug.Assert(m_CoreObject != null);
            if (m_BlockTypeFamily == BlockTypeFamily.NotSet)
            {
                m_BlockTypeFamily = ModelHelper.GetBlockTypeFamily(context);
                switch (InterfaceModelHelper.GetBlockType(context))
                {
                    case InterfaceContext.BlockTypeTypeData:
                        if (CoreObject.IsDataBlockData())
                        {
                            m_BlockTypeFamily |= BlockTypeFamily.Db | BlockTypeFamily.GeneratedIdb;
                        }
                        break;
                    case InterfaceContext.BlockTypeDataBlock:
                    case InterfaceContext.BlockTypeStructuredDataBlock:
                    case InterfaceContext.BlockTypeBrivobexStructuredDataBlock:
                        if (CoreObject.IsDataBlockData())
                        {
                            m_BlockTypeFamily |= BlockTypeFamily.Idb;
                        }
                        break;
                }
            }

            MiscFlags flags = m_Flags & ~MiscFlags.ContextMask;
            if (InterfaceModelHelper.Has(context, InterfaceContext.FromLibrary))
            {
                flags |= MiscFlags.FromLibrary;
            }
            else
            {
                flags |= MiscFlags.UserBlock;
            }

            // InstanceDB's can jump between Plus/Classic automatically...
            if (!Has(InterfaceState.InstanceDb) || IecplUtilities.IsInsideMasterCopies(CoreObject))
            {
                flags |= InterfaceModelHelper.Has(context, InterfaceContext.Classic)
                                ? MiscFlags.ClassicPLC : MiscFlags.PlusPLC;
            }

            // For prepared contexts and library type data the PLC kind from the context is
            // dropped. When requested, IsClassicPLC is consulted; it reads m_Flags, which still
            // holds the flags from before this call, because the new set is stored only at the
            // end.
            if (InterfaceModelHelper.Has(context, InterfaceContext.Prepared)
                || (InterfaceModelHelper.Has(context, InterfaceContext.FromLibrary)
                    && InterfaceModelHelper.IsBlockType(context, InterfaceContext.BlockTypeTypeData)))
            {
                flags &= ~MiscFlags.ClassicPLC;
                if (setupPlcForLibElements)
                {
                    flags |= IsClassicPLC
                                    ? MiscFlags.ClassicPLC
                                    : MiscFlags.PlusPLC;
                }
            }

            if (InterfaceModelHelper.Has(context, InterfaceContext.SymbolicAccessOnly))
            {
                flags |= MiscFlags.SymbolicAccessOnly;
            }

            if (InterfaceModelHelper.Has(context, InterfaceContext.Failsafe))
            {
                flags |= MiscFlags.Failsafe;
            }

            m_Flags = flags;
        }

        /// <summary>
        /// Uses the family for the PLC's scope when version info exists; otherwise the storage
        /// manager derives it from the block's language level.
        /// </summary>
        public PlcFamily PlcFamily
        {
            get
            {
                var plcVersionInfo = BlockLogicObject.PLC?.VersionInfo;
                return plcVersionInfo != null
                    ? MDDCache.GetPlcFamily( plcVersionInfo.PlcScope )
                    : StorageManager.GetPlcFamilyByBlockLanguageLevel();
            }
        }

        /// <summary>
        /// The PlusPLC bit marks the PLC kind as evaluated, and ClassicPLC adds the classic bit.
        /// When not yet evaluated, the PLC version info decides, falling back to PlcFamily ==
        /// Classic, and the answer is cached.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsClassicPLC
        {
            get
            {
                if (Has(MiscFlags.PlusPLC))
                {
                    return Has(MiscFlags.ClassicPLC);
                }

                // target-bound PLC flag will be delivered from BLL...
                var plcVersionInfo = BlockLogicObject.PLC?.VersionInfo;
                bool isClassicPlc = (plcVersionInfo != null)
                        ? plcVersionInfo.IsClassicPLC
                        : (this.PlcFamily == PlcFamily.Classic);

                SetFlag(isClassicPlc ? MiscFlags.ClassicPLC : MiscFlags.PlusPLC);
                return isClassicPlc;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPlusPLC
        {
            get { return !IsClassicPLC; }
        }

        /// <summary>
        /// The Online bit marks the scope as evaluated and Offline adds the offline bit. Without a
        /// PLC the scope counts as online. RefreshOnlineOfflineFlags clears both bits to force a
        /// new evaluation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsScopeOffline
        {
            get
            {
                if (!Has(MiscFlags.Online))
                {
                    var state =  PLC != null && PLC.IsOffline ? MiscFlags.Offline : MiscFlags.Online;
                    SetFlag(state);
                }
                return Has(MiscFlags.Offline);
            }
        }

        internal void RefreshOnlineOfflineFlags()
        {
            m_Flags &= ~MiscFlags.Offline;
        }

        /// <summary>
        /// A missing MDD returns false without caching anything, so the check is repeated on the
        /// next read. A found MDD caches ValidEnvironment, which includes the evaluated bit, so
        /// later reads skip the lookup.
        /// </summary>
        public bool HasValidEnvironment
        {
            get
            {
                if (!IsAlive || CoreObject == null)  // hack for document service exchange test
                {
                    return false;
                }
                if (!Has(MiscFlags.InvalidEnvironment))
                {
                    var mdd = GetMDD();
                    if (mdd == null)
                    {
                        return false;
                    }
                    SetFlag(MiscFlags.ValidEnvironment);
                }
                return Has(MiscFlags.ValidEnvironment);
            }
        }

        /// <summary>
        /// Cached through the NonF/Failsafe pair. In system library creation mode, a data block
        /// that is not failsafe by itself also counts as failsafe when its parent is library type
        /// data whose type string is "F".
        /// </summary>
        public bool IsFailsafe
        {
            get
            {
                if (Has(MiscFlags.NonF))
                {
                    return Has(MiscFlags.Failsafe);
                }
                bool failsafe = InternalUtilities.IsFailsafeObject(CoreObject);
                if (!failsafe && BlockInterfaceContext.IsCreateSysLibActive && BlockType == BlockClass.DataBlock)
                {
                    // HACK for sysLib handling of IUA test failsafe blocks
                    var ucParent = CoreObject.GetParent();  // hopefully safe in sysLib mode...
                    if ((ucParent != null) && ucParent.IsTypeOf(typeof(IECPLLibraryTypeData)))
                    {
                        string type = PLCLibraryUtilities.GetType(ucParent);
                        failsafe |= (type == "F");
                    }
                }
                SetFailsafeBlock(failsafe);
                return failsafe;
            }
        }

        /// <summary>
        /// Sets the evaluated bit and, for failsafe blocks, the value bit as well. Because SetFlag
        /// only ORs, a block once marked failsafe stays failsafe until the flags are rebuilt.
        /// </summary>
        internal void SetFailsafeBlock(bool isFailsafe)
        {
            SetFlag(isFailsafe ? MiscFlags.Failsafe : MiscFlags.NonF);
        }

        /// <summary>
        /// Only adds bits. To turn a cached true into false, the bits must be cleared elsewhere
        /// first, as the Refresh methods do.
        /// </summary>
        private void SetFlag(MiscFlags flags)
        {
            m_Flags |= flags;
        }

        protected MiscFlags GetFlags()
        {
            return m_Flags;
        }

        public override string Name
        {
            get { return CoreObject.GetName(); }
        }

        /// <summary>
        /// Falls back to the shared invalid type when no root part is available instead of
        /// returning null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override ITypeDataPrivate TypeData
        {
            get
            {
                return RootPart?.MemberContext.InsideType
                    ?? TypeDataFactory.Instance.InvalidType;
            }
        }

        public MemberContext GetChildMemberContext()
        {
            return StorageManager.GetChildMemberContext();
        }

        /// <summary>
        /// Writing marks the root part dirty so the change is persisted when dirty parts are
        /// flushed.
        /// </summary>
        public override MemberFlags MemberFlags
        {
            get { return RootPart.Data.MemberFlags; }
            set
            {
                var root = RootPart;
                root.Data.MemberFlags = value;
                root.SetDirty(true);
            }
        }

        /// <summary>
        /// Sets or clears the given bits and reports whether anything changed. For current flags
        /// A|B, SetFlag(B, false) stores A and returns true, while a repeated call returns false
        /// without touching the root part or its dirty state.
        /// </summary>
        public override bool SetFlag(MemberFlags flags, bool value = true)
        {
            MemberFlags newFlags = (MemberFlags & ~flags) | (value ? flags : 0);
            if (MemberFlags == newFlags)
            {
                return false;
            }
            MemberFlags = newFlags;
            return true;
        }

        #region Misc. Flags

        /// <summary>
        /// Each cached fact uses two bits: the value with the trailing comment is the evaluated
        /// marker, and its partner adds one more bit for the positive answer. For example UserBlock
        /// 0x0020 means "library state known" and FromLibrary 0x0030 means known and from a
        /// library. The offsets use a three-bit ladder instead: NoOffsets 0x4, OffsetStorageValid
        /// 0x5, OffsetTimestamps 0x6, OffsetsValid 0x7. The private Has requires all bits, so
        /// Has(OffsetStorageValid) is false for 0x6 but true for 0x7.
        /// </summary>
        [Flags]
        internal enum MiscFlags : ushort
        {
            OffsetsValid                = 0x0007,   // offsets calculated and stored
            ClassicLibBlock             = (ClassicPLC | FromLibrary),
            OffsetStorageValid          = 0x0005,
            OffsetTimestamps            = 0x0006,
            NoOffsets                   = 0x0004,   // offset state evaluated

            SymbolicAccessOnly          = 0x0008,
            FromLibrary                 = 0x0030,
            UserBlock                   = 0x0020,   // library state evaluated
            Failsafe                    = 0x00C0,
            NonF                        = 0x0080,   // failsafe state evaluated
            ClassicPLC                  = 0x0300,
            PlusPLC                     = 0x0200,   // PLC type evaluated
            Offline                     = 0x3000,
            Online                      = 0x2000,   // runtime environment evaluated

            ValidEnvironment            = 0xC000,
            InvalidEnvironment          = 0x8000,   // environment evaluated

            OffsetsStateMask            = 0x0007,
            /// <summary>
            /// Equals 0x0338: the PLC pair, the library pair and SymbolicAccessOnly.
            /// InitFromContext clears exactly these before re-deriving them.
            /// </summary>
            ContextMask                 = ClassicLibBlock | SymbolicAccessOnly,
        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Releases the references, used to release references to stream, memory stream or data
        /// reader This was introduced do to datastream does not support reading after ClearStorage.
        /// </summary>
        public static void ReleaseReferences(Object sender, EventArgs args)
        {
        }

        #endregion

        #region StorageManager

        /// <summary>
        /// Returns the transaction's manager while one is open, even before the disposal check.
        /// Otherwise it reuses the weakly held manager or asks the service provider for a new one.
        /// A new manager is added to the static cache when caching is on. An empty cache in
        /// openness mode switches caching off instead.
        /// </summary>
        public virtual IStorageManager StorageManager
        {
            [DebuggerStepThrough]
            get
            {
                if (m_Transaction != null)
                {
                    return m_Transaction;
                }
                CheckDisposed();

                IStorageManager storageManager;
                if (!m_StorageManagerWRef.TryGetTarget(out storageManager))
                {
                    storageManager = ServiceProvider.CreateStorageManager(Declaration);
                    m_StorageManagerWRef.SetTarget(storageManager);
                    if (s_StorageCache != null)
                    {
                        if (s_StorageCache.Count == 0 && InternalUtilities.IsOpennessModeActive(DlcLocater))
                        {
                            s_StorageCache = null;
                        }
                        s_StorageCache?.Add(storageManager);
                    }
                }
                return storageManager;
            }
        }

        #region Cache handling
        /// <summary>
        /// Setups the cache.
        /// </summary>
        /// <returns></returns>
        public static bool SetupCache(bool refresh = false)
        {
            if (s_StorageCache != null && !refresh)
            {
                return false;
            }

            s_StorageCache = new PEList<IStorageManager>(32);

            return true;
        }

        /// <summary>
        /// Resets the cache.
        /// </summary>
        public static void ResetCache()
        {
            s_StorageCache = null;
        }

        #endregion

        #region Storage Access

        /// <summary>
        /// Tests only whether a manager is still reachable through the weak reference and never
        /// creates one, unlike StorageManager.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsStorageActive
        {
            get
            {
                IStorageManager stManager;
                return m_StorageManagerWRef.TryGetTarget(out stManager);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IValuePartManager ValueAccess
        {
            get { return StorageManager.ValuePartManager; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CommentPartManager CommentManager
        {
            get { return StorageManager.CommentPartManager; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public UDAPartManager UDAManager
        {
            get { return StorageManager.UDAPartManager; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TrackingGuidManager TrackingGuidManager
        {
            get { return StorageManager.TrackingGuidManager; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IIECPLTimeStamps BlockTimestamps
        {
            get { return StorageManager.BlockTimestamps; }
        }

        /// <summary>
        /// For an instance DB whose root part declares a deleted core object, the root part's
        /// business logic is reset and the storage root is reset so it can be rebuilt.
        /// </summary>
        public void VerifyIDBRootPart()
        {
            if (IsInstanceDB)
            {
                var rootpart = RootPart;

                var rootObj = RootPart.Declaration.CoreObject;
                if (rootObj.IsDeleted)
                {
                    rootpart.PartCoreObject.ResetBusinessLogic("BlockInterface.Factory");
                    StorageManager.ResetRoot(true);
                }
            }
        }

        /// <summary>
        /// Weak so an idle manager can be collected; m_Transaction and the static cache hold the
        /// strong references that keep it alive while needed.
        /// </summary>
        readonly WeakReference<IStorageManager> m_StorageManagerWRef;
        /// <summary>
        /// Non-null exactly while an outermost Transaction() is open; BulkModus and StorageManager
        /// both depend on it.
        /// </summary>
        IStorageManager m_Transaction;

        #endregion

        public ushort StructureChangeVersion
        {
            get { return m_StructureChangeVersion; }
        }

        public void UpdateStructureChangeVersion()
        {
            ++m_StructureChangeVersion;
        }

        public bool IsUnlockReadOnly
        {
            get { return StorageManager.UnlockReadOnlyState; }
        }

        #endregion

        #region Offsets Validity

        public bool HasOffsets
        {
            get
            {
                return CheckOffsetsState(MiscFlags.OffsetTimestamps);
            }
        }

        public bool HasOffsetStorage
        {
            get
            {
                return CheckOffsetsState(MiscFlags.OffsetStorageValid);
            }
        }

        /// <summary>
        /// This calculates TimeStamps and set flags
        /// </summary>
        private bool CheckOffsetsState(MiscFlags flags)
        {
            // Evaluation runs once until RefreshOffsetsFlag clears the ladder. A missing root
            // returns false without caching. Otherwise the state becomes NoOffsets,
            // OffsetTimestamps or OffsetsValid.
            if (!Has(MiscFlags.NoOffsets))
            {
                var root = RootPart;
                if (root == null)
                {
                    return false;
                }

                DeclarationStorage.MiscFlags offsetFlags = MiscFlags.NoOffsets;
                // Offsets count as present when the offset timestamps are valid for a consistent
                // block, or for a library block that is not an instance DB, not frozen and not
                // being built into the system library.
                if ((ModelHelper.HasValidOffsetTimestamps(this)
                            && !ModelHelper.IsInconsistentTypeLibraryBlock(this))
                    ||
                    (IsLibraryBlockOrIDB
                        && !BlockInterfaceContext.IsCreateSysLibActive
                        && !IsInstanceDB
                        && !Declaration.IsFreezedInterface))
                {
                    offsetFlags = MiscFlags.OffsetTimestamps;
                    // When timestamps are present but the root type flags disagree or the
                    // OffsetInconsistent state is set, only a project conversion may continue with
                    // the lower OffsetTimestamps state; otherwise an exception is thrown.
                    if (!Has(InterfaceState.OffsetInconsistent) && root.GetOffsetsValidByTypeFlags(IsInstanceDB))
                    {
                        offsetFlags = MiscFlags.OffsetsValid;
                    }
                    else if (!BlockInterfaceContext.IsProjectConvertActive)
                    {
                        throw new BlockInterfaceException(Name + ": OffsetValid != HasOffsetsByTypeFlags!");
                    }
                }

                m_Flags |= offsetFlags;
            }

            return this.Has(flags);
        }

        /// <summary>
        /// Requires every bit of flags to be set, which is what makes the two-bit pairs and the
        /// offset ladder work; the InterfaceState overload of Has tests for any bit instead.
        /// </summary>
        private bool Has(MiscFlags flags)
        {
            return (m_Flags & flags) == flags;
        }

        /// <summary>
        /// Clears the whole offset ladder (0x7), so the next HasOffsets or HasOffsetStorage call
        /// evaluates the state again.
        /// </summary>
        public void RefreshOffsetsFlag()
        {
            m_Flags &= ~MiscFlags.OffsetsStateMask;
        }

        /// <summary>
        /// ORing 0x5 onto an evaluated state of 0x6 yields 0x7, so this also reports full
        /// OffsetsValid when timestamps were already present.
        /// </summary>
        public void SetOffsetStorageValid()
        {
            m_Flags |= MiscFlags.OffsetStorageValid;
        }

        /// <summary>
        /// Set OffsetsValid for the rootPart
        /// only make available for DBE!
        /// </summary>
        public void SetOffsetsValid()
        {
            m_Flags |= MiscFlags.OffsetsValid;
            RootPart.TypeFlags = TypeFlags.OffsetUpdated;
            UpdateTimeStamps(Timestamps.OffsetsUpdated);
        }

        /// <summary>
        /// Leaves the ladder at NoOffsets, which marks it as evaluated without offsets, so later
        /// checks answer false without looking at storage.
        /// </summary>
        public void ResetOffsetState()
        {
            RefreshOffsetsFlag();
            m_Flags |= MiscFlags.NoOffsets;
        }

        /// <summary>
        /// Reloads the compile state from make data, forces a new offset evaluation and re-reads
        /// the symbolic-access setting, also pushing it into the type data.
        /// </summary>
        public void RefreshCachedFlags()
        {
            RefreshCompileState();
            RefreshOffsetsFlag();
            RefreshSymbolicAccessOnly();
        }

        public void RefreshBlockTypeFamily()
        {
            m_BlockTypeFamily = BlockTypeFamily.NotSet;
        }

        #endregion

        #region Children access

        public IXmlPartRoot RootPart
        {
            [DebuggerStepThrough]
            get { return StorageManager.Root; }
        }

        public override IXmlStructuralPartBase ChildrenPart
        {
            get
            {
                return RootPart;
            }
        }

        #endregion

        #region Transactions

        /// <summary>returns true, if a layer transaction containing
        /// dirty or structural changes is active, so we can write to ObjectFrame and so on
        /// <para>
        /// Note: If a (non temporary) ObjectFrame transaction is active we allow
        /// writing to ObjectFrame.
        /// </para>
        /// </summary>
        public bool CanWriteToObjectFrame
        {
            // An active undo forbids writing and outranks every other condition. Otherwise this
            // storage's own transaction, a global block interface transaction or a transient core
            // object each allow it.
            get
            {
                if (BlockInterfaceContext.IsUndoActive)
                {
                    return false;
                }

                if (BulkModus)
                {
                    return true;
                }

                if (BlockInterfaceContext.IsTransactionActive)
                {
                    return true;
                }

                // We don't really restrict any specific block interface changes, but we assume, that once an object ist transient,
                // that it won't get the important changes authored (structure...). This check is to avoid wrong behaviour acting on non-server objects....
                if (CoreObject.IsTransient)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Does nothing when no manager is alive, so a flush never creates a storage manager just
        /// to find nothing dirty.
        /// </summary>
        public void FlushDirtyXmlParts()
        {
            if (IsStorageActive)
            {
                StorageManager.FlushDirtyXmlParts();
            }
        }

        /// <summary>
        /// Running inside the undo scope makes CanWriteToObjectFrame false and makes
        /// OnTransactionDone skip flushing and timestamp updates.
        /// </summary>
        public void ExecuteUndo(IBlockUndoChanges changes, IList<ObjectId> deletedParts)
        {
            using (BlockInterfaceContext.InsideUndo())
            {
                StorageManager.ExecuteUndo(changes, deletedParts);
            }
        }

        #endregion

        #region Interface Regeneration
        /// <summary>
        /// Writes IFR of declaration to stream.
        /// Used for BISDiffTest.
        /// Runs inside ObjectFrame write transaction.
        /// </summary>
        /// <param name="xw"></param>
        public void WriteIFR(XmlWriter xw)
        {
            // Writes a BlockInterface element with version "2.0". For data blocks and FCs an
            // IdentStorage element comes first, empty when no exporter exists. Then comes the
            // value part for an instance DB, or the root part otherwise. RegenerateBlockInterface
            // reads the same layout back, and IdentStorage must come before the part to be picked
            // up.
            if (xw == null)
            {
                throw new ArgumentNullException("xw");
            }

            var root = RootPart;

            xw.WriteStartElement("BlockInterface");
            xw.WriteAttribute("Version", "2.0");

            if (IsDB || BlockTypeFamily == BlockTypeFamily.Fc)
            {
                using (var im = this.RegisterIdentManager())
                {
                    xw.WriteStartElement("IdentStorage");
                    var identExport = im.IdentManager.XmlExportImport;
                    if (identExport != null)
                    {
                        identExport.GetXmlForIdentsOnline(xw);
                    }
                    xw.WriteEndElement();
                }
            }

            // The pooled character buffer is handed to the part writers for offset tracing and is
            // returned when the using block ends.
            using (var traceOffsets = SharedBuffer.UseBuffer<char>())
            {
                IXmlPartBase part;
                part = root;
                if (Declaration.IsInstanceDB)
                {
                    var values = StorageManager.ValuePartManager.GetPart(false);
                    values.WriteIFR(xw, Target, traceOffsets.Buffer);
                }
                else
                {
                    part.WriteIFR(xw, Target, traceOffsets.Buffer);
                }
            }
            xw.WriteEndElement();
        }

        public void WriteCommentsIFR(XmlWriter xw, IEnumerable<CultureInfo> downloadCultures)
        {
            if (xw == null)
            {
                throw new ArgumentNullException("xw");
            }

            CommentsIFR.WriteCommentPartToIFR(StorageManager.CommentPartManager, xw, downloadCultures);
        }

        /// <summary>
        /// Builds the type info binaries for the declaration; the version string produced alongside
        /// is not used here.
        /// </summary>
        List<byte[]> IBlockInterfaceOnline.GetOMSpBinaries()
        {
            string dummyVersion;
            var tis = ConfiguredTypes.BuildTypeInfo(Declaration, out dummyVersion);
            return tis;
        }

        /// <summary>
        /// Besides building the binaries, validates them into a download key and stores it on the
        /// core object as expando data under "OMSpTypeInfoDownloadKeys".
        /// </summary>
        public List<byte[]> GenerateAndValidateOMSpBinaries()
        {
            string omSpVersion;
            var tis = Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.ConfiguredTypes.BuildTypeInfo(this.Declaration, out omSpVersion);

            var downloadkey = OMSpTypeInfoDownloadKeys.ValidateOMSpTypeInfo(this.Declaration, tis);
            CoreObject.SetIECPLExpandoData("OMSpTypeInfoDownloadKeys", downloadkey);

            return tis;
        }

        bool IBlockInterfaceOnline.RegenerateFromIFR(byte[] xmlIFR, string xmlLineComments)
        {
            if (xmlIFR == null)
            {
                throw new ArgumentNullException("xmlIFR");
            }

            // Wraps the byte array in a memory stream and hands it to the stream overload, which
            // does the work.
            return RegenerateFromIFR(new MemoryStream(xmlIFR), xmlLineComments);
        }

        /// <summary>
        /// In CM_BF_CACHE, the cache my dump the declaration before regeneration!
        /// </summary>
        public bool RegenerateFromIFR(Stream declarationXML, string xmlComments)
        {
            if (declarationXML == null)
            {
                throw new ArgumentNullException("declarationXML");
            }
            // The whole rebuild runs in the import-from-PLC operation context and inside a
            // required transaction, so every part written during it is committed together.
            using (GlobalContext.SwitchContext(OperationContext.SplImportFromPlc))
            {
                using (BlockInterfaceContext.RequireTransaction())
                {
                    // An empty stream sets up empty storage and returns false. The caller then
                    // sees that nothing was regenerated, although storage was reset.
                    if (declarationXML.Length == 0)
                    {
                        // Empty Declaration!
                        StorageManager.SetupStorage(null, true);
                        return false;
                    }

                    IStorageManager sm = StorageManager;

                    PrepareRegenerate();

                    XmlReaderSettings settings = SecureXmlExtensions.CreateStandardXmlReaderSettings();
                    XmlReader sourceXml = XmlReader.Create(declarationXML, settings);

                    sourceXml.ReadToDescendant("BlockInterface");
                    // The comments argument is also compared with a fixed marker string. When it
                    // matches, the block is imported as a library element and the version element
                    // is locked, instead of reading line comments.
                    bool importLibElementForMockedTests = xmlComments == "Import lib element for mocked tests!";
                    if (!RegenerateBlockInterface(sourceXml, importLibElementForMockedTests))
                    {
                        return false;
                    }

                    if (importLibElementForMockedTests)
                    {
                        VersionElementWorkflowHandler.LockVersionElement(sm.Root.PartCoreObject, null, false);
                    }
                    else
                    {
                        CommentsIFR.ReadCommentsFromIFR(sm.CommentPartManager, xmlComments);
                    }
                    // Only after the parts exist are the cached block facts rebuilt from the new
                    // root, the symbol caches dropped and the creation event raised.
                    FinalizeRegenerateIFR();

                    ResetSymbolDeclarationCache();
                    ResetSymbolCache();

                    sm.RaiseStructureBlockCreatedEvent();
                }
            }
            return true;
        }
        
        /// <summary>
        /// Clears the cached family and flags so that the stored parts, not stale cache, decide how
        /// the XML is interpreted. In unit-test mode, a block with a VersionId is marked as coming
        /// from a library (FromLibrary includes the UserBlock bit).
        /// </summary>
        private void PrepareRegenerate()
        {
            RefreshBlockTypeFamily();

            RefreshCachedFlags();

            if (BlockInterfaceContext.NUnitTest && this.Declaration.BlockType != BlockClass.Others)
            {
                bool isIdb = IsInstanceDB;
                var mcd = CoreObject.TryGetAttributeSet<ICoreTypeObjectAttributes>();
                if (mcd != null && mcd.VersionId != Guid.Empty)
                {
                    SetFlag(MiscFlags.FromLibrary | MiscFlags.UserBlock);
                }
            }
        }

        /// <summary>
        /// RegenerateFromIFR the Parts according to the given reader information.
        /// </summary>
        /// <param name="reader"></param>
        private bool RegenerateBlockInterface(XmlReader reader, bool importLibElementForMockedTests)
        {
            // Child elements are handled in document order. The first Part element ends the loop
            // with the result of its rebuild, so elements after it are never read. Returns false
            // when no Part is present.
            foreach (var node in reader.EnumerateSubElements())
            {
                switch (node)
                {
                    case "IdentStorage":
                        RegenerateIdentIFR(reader);
                        break;
                    case "Part":
                        // authored root part resets makeLevel & lastMakeDateTime
                        StorageManager.ClearStorage(null);
                        CoreObject.GetAttributeSet<IMakeData>().SeqNo  = (ushort) 0xffff;

                        // The kind of rebuild is chosen from the freshly refreshed flags: instance
                        // DB values, a restored library block unless the marker forced a plain
                        // import, or a normal source part.
                        if (IsInstanceDB)
                        {
                            return RegenerateIDB(reader);
                        }
                        else if (IsLibraryBlockOrIDB && !importLibElementForMockedTests)
                        {
                            return RestoreLibBlock(reader);
                        }
                        else
                        {
                            return RegenerateSourcePart(reader);
                        }

                    default:
                        reader.Skip();
                        break;
                }
            }
            // Only unittest missing root part.
            return false;
        }

        /// <summary>
        /// ReadInnerXml moves the reader past the element even when it is empty. The idents are
        /// imported in upload mode, and the returned operand update list is not used.
        /// </summary>
        private void RegenerateIdentIFR(XmlReader reader)
        {
            var identPart = reader.ReadInnerXml();
            if (identPart.IsNullOrEmpty())
            {
                return;
            }

            using (var im = this.RegisterIdentManager())
            {
                var identExport = im.IdentManager.XmlExportImport;
                if (identExport != null)
                {
                    IList<OperandUpdateInfo> updateInfo;
                    identExport.GetIdentsForXmlOnline(identPart, out updateInfo, ImportExportFlags.Upload);
                }
            }
        }

        /// <summary>
        /// Succeeds when a root part was created from the reader.
        /// </summary>
        private bool RegenerateSourcePart(XmlReader reader)
        {
            var rootPart = XmlPartBase.RegenerateFromIFR(Declaration, reader, true);
            return rootPart != null;
        }

        /// <summary>
        /// The IDB is rebuilt from its source block only when that block has a root part whose name
        /// matches the Part's "Source" attribute. Otherwise the instance DB is treated as
        /// self-contained and rebuilt from its own XML. On the source path only values are read,
        /// and the compile state is taken from that read.
        /// </summary>
        private bool RegenerateIDB(XmlReader reader)
        {
            var sourceBlock = Declaration.SourceBlockOfIDB;
            var rootPart = (sourceBlock != null) ? InterfaceModelHelper.GetRootPart(sourceBlock) : null;
            if ((rootPart == null) || (rootPart.GetName() != reader["Source"]))
            {
                // Authored instance DB? Regenerate own IDB from IFR!
                return RegenerateIDBfromOwnIFR(reader);
            }

            StorageManager.SetupStorage(sourceBlock, false);

            CompileState = XmlPartBase.RegenerateIDBValues2(reader, StorageManager.RealRootObject);
            return true;
        }

        /// <summary>
        /// Builds an IDB root from the XML, then copies type context from its linked used-parts
        /// container. Without such a container it returns false.
        /// </summary>
        private bool RegenerateIDBfromOwnIFR (XmlReader reader)
        {
            var root = XmlPartFactory.Instance.CreateRoot(StorageManager, InterfacePartKind.Idb, true);

            XmlPartBase.RegenerateFromIFR(Declaration, reader, true, root);

            var partContainer = root.GetFirstLinkedObject(
                InterfaceVersionRootData.UsedParts);
            if (partContainer == null)
            {
                return false;
            }

            // copy needed ucTypeObject data from UP container to structure root
            StorageUpdater.Instance.CopyContextToIDB(StorageManager, partContainer, root, false);
            // For a library IDB whose container has no part type id yet, the ids are filled from
            // the block's type attributes. The version is the second '/'-separated segment of the
            // container name, so "Name/V1" gives "V1".
            if (this.Declaration.IsLibraryBlockOrIDB)
            {
                // HACK for IDBs on LIB-blocks which are generated on 3. branch !!!
                var data = partContainer.GetAttributeSet<IInterfaceLibraryData>();
                if (data.PartTypeId == Guid.Empty)
                {
                    var mcd = this.Declaration.CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();

                    data.PartTypeId = mcd.TypeObjectId;
                    data.VersionId = mcd.VersionId;
                    data.Version = partContainer.GetName().Split('/')[1];
                }
            }

            return true;
        }

        /// <summary>
        /// Offsets are marked valid before the flags are refreshed, so the next offset evaluation
        /// sees the uploaded state. The three state bits carried in the root data are then copied
        /// into this declaration's compile state.
        /// </summary>
        private void FinalizeRegenerateIFR()
        {
            // all structure parts should be correct in the moment!!!
            BlockTimestamps.OffsetsValid = true;

            RefreshCachedFlags();
            RefreshBlockTypeFamily();

            var rootPart = InterfaceModelHelper.GetRootPart(CoreObject);
            if (rootPart == null)
            {
                return;
            }
            InitFromRootPart(rootPart);

            var data = InterfaceModelHelper.GetRootData(rootPart);
            Declaration.Set(InterfaceState.EnableUseRetainEntryPointsForOptimized, InterfaceModelHelper.Has(data.State, InterfaceState.EnableUseRetainEntryPointsForOptimized));
            Declaration.Set(InterfaceState.ValueReferenceFound, InterfaceModelHelper.Has(data.State, InterfaceState.ValueReferenceFound));
            Declaration.Set(InterfaceState.HasLibraryElement, InterfaceModelHelper.Has(data.State, InterfaceState.HasLibraryElement));
        }

        /// <summary>
        /// Restore IDL & BIS from own parts => Not mocked!
        /// runs inside Xml writer thread
        /// </summary>
        /// <remarks>
        /// A library block should only be dumped from MDD library.
        /// The "normal" dump checks if the block is in the user project, which is not correct
        /// in the case of a library block, since they are stored in the library.
        /// </remarks>
        private bool RestoreLibBlock (XmlReader reader)
        {
            var root = InterfaceModelHelper.GetLibraryRootPart(CoreObject);
            var decl = Declaration;
            var mcd = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();

            var libBlock = Utilities.LookupLibBlock(decl, mcd);
            if (libBlock == null)
            {
                if (root != null)
                {
                    // Already running on a fresh library block. No restoration possible.
                    return true;
                }

                if (!RegenerateSourcePart(reader))
                {
                    return false;
                }
                root = decl.RootPart.PartCoreObject;

                var libData = root.GetAttributeSet<IInterfaceLibraryData>();
                libData.VersionId = mcd.VersionId;
                libData.PartTypeId = mcd.TypeObjectId;
                libData.PartName = CoreObject.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;

                CoreObject.RemoveLink(BlockInterfaceBaseData.CurrentInterface, root);
                CoreObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, root);

                return true;
            }

            // something was loaded before!
            var libblockContainer = InterfaceModelHelper.GetLibraryRootPart(libBlock.CoreObject);
            // When a library root is already linked under the same name as the library block's
            // container, nothing is copied. A differently named root is unlinked and replaced by a
            // copy of the library block's container.
            if (root != null)
            {
                if (root.GetName() == libblockContainer.GetName())
                {
                    // version module was loaded before!
                    return true;
                }
                CoreObject.RemoveLink(BlockInterfaceBaseData.CurrentLibraryInterface, root);
            }

            var rootPartContainer = InterfaceModelHelper.GetLibraryPartContainer(decl.CoreObject.Context, InterfaceModelHelper.GetRootContext(libblockContainer));
            var libVersion = rootPartContainer.CopyObject(libblockContainer);

            CoreObject.AddLink(BlockInterfaceBaseData.CurrentLibraryInterface, libVersion);

            return true;
        }

        /// <summary>
        /// Runs inside Xml writer thread
        /// </summary>
        bool IBlockInterfaceOnline.RegenerateFromAsSSB(byte[] asssb)
        {
            try
            {
                using (BlockInterfaceContext.RequireTransaction())
                {
                    using (UnlockReadonly())
                    {
                        return BISAsSSB.RegenerateFromAsSSB(this.Declaration, asssb);
                    }
                }
            }
            catch (Exception e)
            {
                // wrap exception in a BIF exception, because exceptions from the "online" interfaces are logged to the job history
                throw new BlockInterfaceException(this.Declaration + ": unhandled exception during RegenerateFromAsSSB", e);
            }
        }

        bool IBlockInterfaceOnline.HasRegeneratedInterface()
        {
            return InterfaceModelHelper.GetRootPart(CoreObject) != null;

        }

        /// <summary>
        /// Only refresh values of the existing CPU DB which has been offline editable without having their source online.
        /// </summary>
        /// <param name="mc7Length"></param>
        /// <returns></returns>
        bool IBlockInterfaceOnline.RegenerateCpuDbFromMc7(uint mc7Length)
        {
            if (mc7Length <= 0)
            {
                return false;
            }
            using (BlockInterfaceContext.RequireTransaction())
            {
                using (this.UnlockReadonly())
                {
                    return (BISAsSSB.RegenerateCpuDbFromMc7(this.Declaration, mc7Length));
                }
            }
        }

        /// <summary>
        /// Runs in two modes. Before idents are updated, it checks that the IFR rebuild produced a
        /// root, relinks external type data and copies state bits from the root, then returns.
        /// Afterwards, it adapts type instances, validates values, fixes sequence and make
        /// information, and for DBs computes the retentive memory length.
        /// </summary>
        void IBlockInterfaceOnline.AdaptFromOnline(bool afterUpdateIdents, bool uploadCompleteSw)
        {
            System.Diagnostics.Debug.Assert(!InterfaceModelHelper.Has(CompileState, InterfaceState.Busy));

            using (BlockInterfaceContext.RequireTransaction())
            {
                var storageManage = StorageManager;

                if (!afterUpdateIdents)
                {
                    VerifyIDBRootPart();

                    // Test that rootPart has been restored by RegenerateIFR
                    // by Factory call!
                    var rootPart = storageManage.GetRoot(false);
                    if (rootPart == null)
                    {
                        throw new BlockInterfaceException(this.Declaration + ": root part is missing. RegenerateFromIFR has failed?");
                    }

                    // regenerate TData structure => relink TypeObjectId
                    // after change from local PLC, user may not have reopen the sw.
                    using (GlobalContext.EnableLibVersionChange())
                    {
                        // Library version changes are enabled only around the revalidation, which
                        // may relink type objects to different versions.
                        rootPart.StorageManager.RevalidateExternalTypeData(storageManage, false);
                    }

                    var makeData = CoreObject.GetAttributeSet<IMakeData>();
                    if (Has(InterfaceState.Structural))
                    {
                        // HACK for #161142: OffsetsValid are not understood as made...
                        makeData.OffsetsValid = false;  // will be reset after MakeCheck
                    }

                    var extMem = rootPart.Data.ExtensionMemory;
                    Set(InterfaceState.EnableUseRetainEntryPointsForOptimized, (extMem != null) && extMem.IsActivated);
                    Set(
                        InterfaceState.HasLibraryElement,
                        rootPart.StructuralConstantManager.HasConstants
                            || (rootPart.NamedValueTypeManager.NamedValueTypeInstances.Count > 0));
                    var rootData = InterfaceModelHelper.GetRootData(storageManage.RealRootObject);
                    Set(InterfaceState.ValueReferenceFound, InterfaceModelHelper.Has(rootData.State, InterfaceState.ValueReferenceFound));
                    return;
                }

                StructureServiceUtilities.SetBLTagAttributes(Declaration);

                // Update the iSTIs in Regenerated SSB using DB model data
                storageManage.ExternalTypeInstanceManager.AdaptFromOnline(Declaration);

                // nur ausführen falls wir einen STRUCT mit Prototype haben (MakeCheck. threats typDT und entferne davon das PrototypeOf)
                if (!IsInstanceDB && Has(InterfaceState.HasLibraryElement))
                {
                    Set(InterfaceState.Structural, true); //alle struct mit prototype sind systemblöcke
                    Utilities.CheckTypes(Declaration, false);
                }

                // #1004120 Downloading a changes PLC type can make default/set values invalid
                if (Has(InterfaceState.FvOrSvFound | InterfaceState.ValueReferenceFound))
                {
                    ValueAccess.ValidateValues();
                }

                bool madeOfRefStructure = false;
                // On classic PLCs only an instance DB whose source block is really available gets
                // sequence IDs copied. On Plus PLCs a non-instance block counts as made of
                // reference structures when it uses external types.
                if (IsClassicPLC && IsInstanceDB)
                {
                    if (IsSourceBlockAvailable())
                    {
                        // all parameters or static variables in IDB should have same modification date as the corresponding ones in the db
                        MakeUtilities.SetSequenceIDForIDB(CoreObject, Declaration.SourceBlockOfIDB);
                    }
                }
                else if (IsPlusPLC && !IsInstanceDB)
                {
                    madeOfRefStructure = storageManage.ExternalTypeInstanceManager.ExternalTypeCount > 0;
                }

                MakeUtilities.UpdateMakeInfoAfterUpload(BlockLogicObject, madeOfRefStructure);

                if (IsDB)
                {
                    using (GlobalContext.SwitchContext(OperationContext.SplImportFromPlc))
                    {
                        BlockLogicObject.GetRetentiveMemoryLength();
                    }
                }

                // After a complete software upload the block is marked as modified and in need of
                // compilation.
                if (uploadCompleteSw)
                {
                    CoreObject.SetMakeLevel(MakeLevel.GeneratableModified|MakeLevel.GeneratableCompile);
                }
            }
        }

        /// <summary>
        /// If no block present on offline offsets are undone... try to open block
        /// on offline project => Runtime exception!
        /// </summary>
        /// <returns>true on evidence that a source block is present in plc</returns>
        private bool IsSourceBlockAvailable()
        {
            bool isSourceBlockAvailable = false;
            var sourceBlock = this.Declaration.SourceBlockOfIDB;
            if (sourceBlock != null)
            {
                var kind = IecplUtilities.GetIECPLObject(sourceBlock).Kind;
                isSourceBlockAvailable = kind != BlockKind.Fcsymbolic
                                            && kind != BlockKind.Fbsymbolic;
            }
            return isSourceBlockAvailable;
        }

        #endregion

        #region External Type Support

        /// <summary>
        /// Returns the extension manager. Is Never-null.
        /// </summary>
        public IExtensionManager GetExtensionManager()
        {
            return StorageManager.GetExtensionManager();
        }

        /// <summary>
        /// Looks the MDD up for the block logic object; HasValidEnvironment treats a null result as
        /// an invalid environment.
        /// </summary>
        public IMDDCache GetMDD()
        {
            return MDDCache.GetMDD( BlockLogicObject );
        }

        #endregion

        #region Transaction

        /// <summary>
        /// Load StorageManager and open a transaction bordering all changes.
        /// Dispose() is the commit function. Transactions can be nested.
        /// </summary>
        public IDisposable Transaction(MemberProperty property, Section section, ILine line = null)
        {
            DeclarationChanges declarationChange;
            switch (property)
            {
                case MemberProperty.Type:
                    declarationChange = DeclarationChanges.Type;
                    break;
                case MemberProperty.Comment:
                    declarationChange = DeclarationChanges.Comment;
                    break;
                case MemberProperty.Name:
                    declarationChange = DeclarationChanges.Name;
                    break;
                case MemberProperty.Structural:
                    declarationChange = DeclarationChanges.Structural;
                    break;
                case MemberProperty.ParameterArea:
                    declarationChange = DeclarationChanges.ParameterArea;
                    break;
                case MemberProperty.Accessibility:
                    declarationChange = DeclarationChanges.Accessibilty;
                    break;
                case MemberProperty.SetPoint:
                    declarationChange = DeclarationChanges.SetPoint;
                    break;
                case MemberProperty.GlobalRemanence:
                case MemberProperty.GlobalFavorite:
                case MemberProperty.Hmi:
                    declarationChange = DeclarationChanges.HmiFlags;
                    break;
                default:
                    throw new NotSupportedException(property.AsString());
            }

            var transaction = this.Transaction();
            UpdateTimeStamps(declarationChange, section, line);
            return transaction;
        }

        /// <summary>
        /// Only the outermost call opens a transaction and commits on dispose; nested calls get a
        /// no-op disposable. Storing the manager pins it and makes StorageManager return it until
        /// commit.
        /// </summary>
        public IDisposable Transaction()
        {
            if (m_Transaction != null)
            {
                return OnDispose.DoNothing();
            }
            m_Transaction = StorageManager;
            m_Transaction.OnStartTransaction();
            return OnDispose.Invoke(OnTransactionDone);
        }

        /// <summary>
        /// This should only be called, by TransactionDisposable (within Dispose).
        /// </summary>
        private void OnTransactionDone()
        {
            // Read before clearing m_Transaction, so it returns the transaction's own manager
            // rather than a possibly new one.
            IStorageManager sm = StorageManager;
            m_Transaction = null;
            try
            {
                if (IsAlive)
                {
                    // Under undo nothing is flushed or restamped, which leaves the undo manager's
                    // restore untouched; events are still fired and the interface update is
                    // triggered.
                    if (!BlockInterfaceContext.IsUndoActive)
                    {
                        // save already converted dirty parts
                        // in case of falling OF transaction...
                        using (OpenSplTransaction())
                        {
                            sm.FlushDirtyXmlParts();

                            sm.UpdateTimeStamps(Timestamps.None);
                            sm.TrackingGuidManager.RefreshTrackingGuid();
                        }
                    }

                    // Only fired (committed) changes in running working context!
                    EventBroker.FireCollectedEvents();

                    sm.TriggerUpdateInterface();
                }
            }
            finally
            {
                // Pending timestamps and the ident manager reference are cleared even when
                // committing fails. The undo manager is loaded only after a commit that did not
                // throw.
                sm.TimestampsToUpdate = Timestamps.None;
                sm.ReleaseIdentManagerReference();
            }

            var decl = this.Declaration;
            decl.LoadUndoManager();
        }

        /// <summary>
        /// Opens a SPL transaction.
        /// </summary>
        protected Siemens.Welrator.Lang.SharedServices.Transactions.ISplTransaction OpenSplTransaction()
        {
            var transaction = WorkingContext.DlcManager.LoadByDlcId<ISplTransactionManager>(DlcIds.Iecpl.SplTransactionManager).OpenTransaction();
            return transaction;
        }

        public bool BulkModus
        {
            get { return m_Transaction != null; }
        }

        /// <summary>
        /// Outside a transaction a standalone wrapper is created; inside one the storage manager's
        /// own ident loading is reused so all edits share it.
        /// </summary>
        public IIdentManagerWrapper RegisterIdentManager()
        {
            return !BulkModus ? new IdentManagerWrapper(this) : StorageManager.LoadIdents();
        }

        /// <summary>
        /// Do not forget to dispose it!
        /// </summary>
        public IDisposable UnlockReadonly()
        {
            if (IsUnlockReadOnly)
            {
                return OnDispose.DoNothing();
            }
            IStorageManager sm = StorageManager;
            sm.UnlockReadOnlyState = true;
            return OnDispose.Invoke(() => sm.UnlockReadOnlyState = false);
        }

        public void UpdateTimeStamps(DeclarationChanges change, Section section = Section.None, ILine line = null, bool checkDirtyParts = true, bool includeMakeLevel = true)
        {
            Timestamps timestampsToUpdate;
            // The attribute section only touches comments and header, clears the make-body state
            // when requested, and may skip a new root version.
            if (section == Section.Attributes)
            {
                // Expensive TD update impossible, because section is not fully available!
                timestampsToUpdate = Timestamps.Comments | Timestamps.Header;
                if (includeMakeLevel)
                    BlockLogicObject.BuildInfo.SetMakeBody(false);
                StorageManager.MaySkipNewRootVersion();
            }
            else if (change >= FirstMemberChange)
            {
                timestampsToUpdate = Timestamps.BodyStructure;
                if (change != DeclarationChanges.Name && change != DeclarationChanges.ExternalTypeName)    // cheap hack to strengthen SIM#707 protection in minor...
                {
                    timestampsToUpdate |= Timestamps.Usage;
                }

                if (section == Section.Lang)
                {
                    timestampsToUpdate |= Timestamps.GlReSVTables;
                    if (BlockTimestamps.OffsetRelevantModified != DateTimeExtensions.Empty)
                    {
                        // reset check, because it wins over updates in a referencing block like "isUsed"
                        timestampsToUpdate &= ~Timestamps.Usage;
                    }

                    if (line != null)
                    {
                        // Undo transactions outside network editor has wrong structural flag set =)
                        if (change == DeclarationChanges.Structural)
                        {
                            if (!line.IsFirstLevelMember || line.TypeData.IsPlainStruct())
                            {
                                timestampsToUpdate |= Timestamps.Body;
                            }
                        }
                        else if ((change == DeclarationChanges.Type || change == DeclarationChanges.Name) 
                            && !line.IsFirstLevelMember)
                        {
                            timestampsToUpdate |= Timestamps.Body;
                        }
                    }
                    StorageManager.MaySkipNewRootVersion();
                }
                else
                {
                    // Outside Lang a named section adds Declaration, and Values is added unless
                    // the block is an instance DB of another kind. For example, renaming a static
                    // of an FB without a separate static section gives BodyStructure | Declaration
                    // | Values | Output.
                    var d = BlockTypeFamily;
                    // The local named idb is true for SharedDb and ClassData families and marks
                    // blocks whose values are always stamped.
                    bool idb = (d == BlockTypeFamily.SharedDb || d == BlockTypeFamily.ClassData);
                    if (section != Section.None)
                    {
                        timestampsToUpdate |= Timestamps.Declaration;
                    }
                    if (idb || !IsInstanceDB)
                    {
                        timestampsToUpdate |= Timestamps.Values;
                    }

                    if (section != Section.Static)
                    {
                        timestampsToUpdate |= Timestamps.Output;
                    }
                    else if ((d == BlockTypeFamily.Fb && !Declaration.Features.SeparateStaticSection))
                    {
                        // Hack to have libversion normally made, since IFR writer decides to write
                        // source parts or library parts...
                        timestampsToUpdate |= Timestamps.Output;
                    }
                    else if (idb || d == BlockTypeFamily.Fc)
                    {
                        // Static variables may appear in OPCUA
                        timestampsToUpdate |= Timestamps.Output;
                    }
                }
            }
            else
            {
                // Declaration-level changes start from Comments | Header | BodyStructure, and each
                // case adds or removes bits. For example, a Value change on an FB outside Lang
                // drops BodyStructure and adds Values, giving Comments | Header | Values. Unknown
                // changes throw ArgumentException.
                timestampsToUpdate = Timestamps.Comments | Timestamps.Header | Timestamps.BodyStructure;
                switch (change)
                {
                    case DeclarationChanges.GlobalRemanence:
                        break;
                    case DeclarationChanges.InterfaceModified:
                        timestampsToUpdate |= Timestamps.Usage | Timestamps.Declaration | Timestamps.Values;
                        break;
                    case DeclarationChanges.GlobalRemanenceIdbOfType:
                        // NON-REM mark IDB blocks as modified to include them when downloading changes incl. offsets
                        timestampsToUpdate |= Timestamps.Declaration | Timestamps.Values;
                        break;
                    case DeclarationChanges.Value:
                        var d = BlockTypeFamily;
                        bool idb = (d == BlockTypeFamily.SharedDb || d == BlockTypeFamily.ClassData);
                        if (idb)
                        {
                            // global/local values as idb
                            break;
                        }

                        timestampsToUpdate &= ~Timestamps.BodyStructure;
                        if (IsDB)
                        {
                            // global/local data block only
                            break;
                        }
                        timestampsToUpdate |= section == Section.Lang ? Timestamps.BodyStructure : Timestamps.Values;
                        break;

                    case DeclarationChanges.UpdateExternalType:
                        if (section != Section.Lang && !Has(InterfaceState.DirectFromClass))
                        {
                            timestampsToUpdate |= Timestamps.Values;
                        }

                        timestampsToUpdate &= ~Timestamps.BodyStructure;
                        if (includeMakeLevel && (BlockTypeFamily == BlockTypeFamily.Fb
                        || BlockTypeFamily == BlockTypeFamily.SemCategories))
                        {
                            // Restarting an upload
#pragma warning disable 612, 618
                            Declaration.BlockLogicObject.BuildInfo.SetMakeBody(false);
#pragma warning restore 612, 618
                        }
                        break;
                    case DeclarationChanges.UpdateExternalTypeOffsets:
                        timestampsToUpdate |= Timestamps.Usage | Timestamps.Values;
                        break;
                    case DeclarationChanges.Comment:
                        // A comment change replaces the starting set entirely; only Plus PLC
                        // blocks also stamp the header.
                        timestampsToUpdate = Timestamps.Comments;
                        if (Declaration.IsPlusPLC)
                        {
                            timestampsToUpdate |= Timestamps.Header;
                        }
                        break;
                    case DeclarationChanges.UpdateExtensionMemory:
                        timestampsToUpdate &= ~Timestamps.BodyStructure;
                        if (IsDB)
                        {
                            break;
                        }

                        timestampsToUpdate |= Timestamps.Values;
                        break;
                    case DeclarationChanges.HmiFlags:
                        // HMI flags and set points replace the starting set and clear the
                        // make-interface state when requested. Data blocks stop there, while other
                        // blocks also stamp their values.
                        timestampsToUpdate = Timestamps.Comments | Timestamps.Header | Timestamps.Body;
                        if (includeMakeLevel)
                            this.Declaration.BlockLogicObject.BuildInfo.SetMakeInterface(false);
                        if (IsDB)
                        {
                            break;
                        }
                        timestampsToUpdate |= Timestamps.Values;
                        break;
                    case DeclarationChanges.SetPoint:
                        timestampsToUpdate = Timestamps.Comments | Timestamps.Header;

                        if (includeMakeLevel)
                            this.Declaration.BlockLogicObject.BuildInfo.SetMakeInterface(false);
                        if (IsDB)
                        {
                            break;
                        }
                        timestampsToUpdate |= Timestamps.Values;
                        break;
                    default:
                        throw new ArgumentException(
                            "Required change is not supported: " + change,
                            "change");
                }
            }

            var sm = StorageManager;
            sm.UpdateTimeStamps(timestampsToUpdate);

            // A structural change also bumps StructureChangeVersion, and a rename asks the manager
            // to recompute the block comment fingerprint.
            if (change == DeclarationChanges.Structural)
            {
                UpdateStructureChangeVersion();
            }

            if (change == DeclarationChanges.Name)
            {
                // Must be done explicitly now, because time stamps are not updated to composed value...
                sm.ComputeFingerprintForBlockComments = true;
            }

            // Outside bulk mode, stamping while parts are dirty throws, unless checkDirtyParts is
            // false; Transaction(property, …) avoids this by opening the transaction first.
            if (checkDirtyParts && !BulkModus && sm.DirtyPartCount!=0)
            {
                throw new BlockInterfaceException(this + ": updating timestamps with active dirty parts without transaction!");
            }
        }

        /// <summary>
        /// Passes the given timestamps straight to the storage manager without the change mapping
        /// above.
        /// </summary>
        public virtual void UpdateTimeStamps(Timestamps timestampsToUpdate)
        {
            var storageManager = StorageManager;
            System.Diagnostics.Debug.Assert(storageManager != null);
            storageManager.UpdateTimeStamps(timestampsToUpdate);
        }

        #endregion

        #region Compile State

        public InterfaceState CompileState
        {
            get
            {
                return m_CompileState;
            }
            // Writes through to the make data only when the value actually changes, so repeated
            // sets of the same state cause no write.
            set
            {
                if (m_CompileState == value)
                {
                    return;
                }

                m_CompileState = value;
                CoreObject.GetAttributeSet<IMakeData>().InterfaceState = value;
            }
        }

        /// <summary>
        /// True when any of the given bits is set, unlike the private MiscFlags overload, which
        /// requires all of them.
        /// </summary>
        public bool Has(InterfaceState flags)
        {
            return ((CompileState & flags) != 0);
        }

        public void Set(InterfaceState flags, bool set = true)
        {
            if (set)
            {
                CompileState |= flags;
                // Setting exactly OffsetInconsistent also clears the cached offset ladder. The
                // next offset check then re-evaluates and, outside project conversion, throws when
                // timestamps claim offsets.
                if (flags == InterfaceState.OffsetInconsistent)
                {
                    RefreshOffsetsFlag();
                }
            }
            else
            {
                CompileState &= ~flags;
            }
        }

        public void Reset(InterfaceState flags)
        {
            CompileState &= ~flags;
        }

        /// <summary>
        /// TRef objects are skipped, so their compile state stays at whatever it already held.
        /// </summary>
        internal void RefreshCompileState()
        {
            if (CoreObject.IsTRef)
            {
                return;
            }
            var makeData = CoreObject.GetAttributeSet<IMakeData>();
            m_CompileState = makeData.InterfaceState;
        }

        /// <summary>
        /// Invalidates the offsets forcing this declaration to be full downloaded and cancels undo and redo stacks.
        /// </summary>
        public void InvalidateOffsets(bool resetCompileState = true, bool sendEvents = true)
        {
            // Library blocks and their IDBs may only be invalidated while building the system
            // library or with read-only unlocked; otherwise an exception is thrown.
            if (IsLibraryBlockOrIDB && !BlockInterfaceContext.IsCreateSysLibActive && !IsUnlockReadOnly)
            {
                throw new BlockInterfaceException(this.Declaration + ": must no invalidate offsets of a lib block or IDB thereof.");
            }
            var storageManager = StorageManager;
            storageManager.OffsetState = OffsetState.Invalid;
            storageManager.BlockTimestamps.OffsetsValid = false;
            // Must follow the storage updates, because the next offset evaluation reads the new
            // timestamps and offset state.
            this.RefreshOffsetsFlag(); //depends on storagemanager
            if (sendEvents)
            {
                EventBroker.RaiseOffsetsChangedEvent(EventCause.OffsetsInvalidated);
            }

            if (resetCompileState && !(BlockInterfaceContext.IsCreateSysLibActive))
            {
                // Invalidation of the transferred projects offsets can take place during the Initialize.
                BlockLogicObject.CurrentChangeState = ChangeState.MakeNecessary;
            }
        }

        #endregion

        #region ErrorStore

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IErrorStore ErrorStore
        {
            get { return StorageManager.ErrorStore; }
        }

        /// <summary>
        /// Return true if errorstore is available.
        /// </summary>
        public bool HasErrorStore
        {
            // Online and OfflineLib has no error store and none of state flags.
            get { return IsScopeOffline && (!IsLibraryBlockOrIDB || IsInstanceDB); }
        }

        /// <summary>
        /// This sets part error, if declaration contains local part.
        /// This method is called from outside to set errors only; to clear errors use
        /// the method "ClearDecl/OneError".
        /// </summary>
        public void SetError(MemberID memberID, MemberProperty propertyName, ICompileMessage error)
        {
            // A null error clears state; if none of the related state bits (plus MemberErrors1 for
            // values) are set, there is nothing to clear and the store is left alone. A new error
            // sets the state bits only when writing is allowed, but is stored either way.
            var stateFlags = this.ErrorStore.GetCompileState(propertyName, true);
            if (error == null)
            {
                if (propertyName == MemberProperty.Value)
                {
                    stateFlags |= InterfaceState.MemberErrors1;
                }

                if (!Has(stateFlags))
                {
                    return;
                }
            }
            else if (CanWriteToObjectFrame)
            {
                Set(stateFlags);
            }

            // If error set, it is necassary to initialize the version if not done yet.
            // Otherwise the error getting does not find the errors, because only erors of the last version
            // are analysed.
            if (error != null)
            {
                var namedPath = ServiceProvider.CreateMemberDataView(Declaration, ViewElements.DependingMember|ViewElements.All)
                                    .Find(memberID);
                if (namedPath != null
                    && !namedPath.Section.SectionRequiresNewVersionElement())
                {
                    StorageManager.MaySkipNewRootVersion();
                }
            }
            this.ErrorStore.Set(memberID, propertyName, error, true);
        }

        /// <summary>
        /// This returns the errors, which are in a different part.
        /// The part containing the errors is the first one, which contains errors of the way.
        /// There it is tried to find the errors for the local declaration.
        /// </summary>
        public ICompileMessageCollection GetErrors(MemberProperty properties)
        {
            // Without an error store an empty collection is returned rather than null; GetError
            // returns null in the same case.
            if (!HasErrorStore)
            {
                return new ErrorCollection();
            }
            var messages = this.ErrorStore.GetErrors(properties);
            return messages;
        }

        /// <summary>
        /// This returns the errors, which are in a different part.
        /// The part containing the errors is the first one, which contains errors of the way.
        /// There it is tried to find the errors for the local declaration.
        /// </summary>
        public ICompileMessage GetError(MemberID memberID, MemberProperty property)
        {
            if (!HasErrorStore)
            {
                return null;
            }
            var message = this.ErrorStore.GetError(memberID, property);
            return message;
        }

        /// <summary>
        /// This method must be called at the beginning of a checker setting new errors.
        /// If a real tranation is opened and the error store is available a second transaction is opened and error checking is done with this transaction.
        /// If resetErrors is true, the error store is reseted so that the error store isn't asked automatically if a error exists.
        /// Otherwise the old error messages are present for a checker, if none is added in the transaction of the checker.
        /// </summary>
        public IDisposable PrepareRefreshErrors(MemberProperty toCheck, bool resetErrors = true, bool withTransaction = true)
        {
            // Without an error store a no-op disposable is returned. Otherwise the error store's
            // preparation is chained with a new transaction committed on dispose, or with a flush
            // of dirty parts when no transaction is wanted.
            if (!HasErrorStore)
            {
                return OnDispose.DoNothing();
            }

            var result = this.ErrorStore.PrepareRefreshErrors(toCheck, resetErrors);
            result = withTransaction
                        ? result.AndThenDispose(Transaction())
                        : result.AndThenInvoke(new Action(this.FlushDirtyXmlParts));
            return result;
        }

        #endregion

        #region Events

        /// <summary>
        /// Created lazily; ReleaseEventBroker clears it, so the next access creates a new broker
        /// whose kind reflects the state at that time.
        /// </summary>
        private IEventBroker EventBrokerPrivate
        {
            get
            {
                return m_EventBroker ?? InitEventBroker(BlockInterfaceContext.IsCreateSysLibActive);
            }
        }

        public IEventBrokerClient EventBrokerClient
        {
            get { return EventBrokerPrivate; }
        }

        public IEventProducer EventBroker
        {
            get { return EventBrokerPrivate; }
        }

        /// <summary>
        /// During system library import or once not alive, a DefaultEventBroker is used; otherwise
        /// a regular EventBroker for the declaration.
        /// </summary>
        protected IEventBroker InitEventBroker(bool importActive)
        {
            if (importActive || !IsAlive)
            {
                m_EventBroker = new DefaultEventBroker(Declaration);
            }
            else
            {
                m_EventBroker = new EventBroker(Declaration);
            }
            return m_EventBroker;
        }

        public void ReleaseEventBroker()
        {
            m_EventBroker = null;
        }
        #endregion
    }
}
