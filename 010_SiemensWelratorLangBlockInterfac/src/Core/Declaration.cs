/*
 * Holds the block-interface object of one program block and serves it through many interfaces:
 * lookups, cross-reference queries, import and export, online binary handling, compile steps and
 * feature queries, most of them passed on to the storage manager, the root part or helper classes.
 * Compiling follows one path: the caller sets MakeMode (directly or through PrepareCompile), then
 * CompileInterface, PrepareCompile or Compile adapts the PLC context through
 * AdaptPlcFamilyAfterCopy, updates external types and offsets, and sets the required language
 * level. The make mode is cleared again when compiling ends. Feature bits in m_Features are filled
 * lazily on the first read of Features and cleared by UnloadDeclaration. Display-string providers,
 * symbol providers and the load-memory flag are cached in fields and reused by later calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.BlockInterface.Core.Util;
using Siemens.Welrator.Lang.BlockInterface.DOL.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Services;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.ExportImport;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Infrastructure.Services.DLC;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.SymbolService.DOLExternal.Generated;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.Tia.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FwData;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Block = Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using ApplicationContext = Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using BuildLevel = Siemens.Welrator.PlcLanguages.BlockLogic.NextBuildLevel;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
    /// <summary>
    /// Implementation of the IBlockInterface internal interface
    /// </summary>
    [DebuggerTypeProxy(typeof(DeclarationDebugView))]
    internal class Declaration : DeclarationStorage, IDeclaration, IDeclarationStorage, ILineContainer, IDeclarationBuilder,
        IServiceProvider, INamespaceInfo, IBLBlockInterfaceInternal, IBLBlockInterface, IBlockInterfaceOnline,
        IBlockInterfaceCompile, IBlockInterfaceOnlineBinary, IBusinessLogicObject, IBusinessLogicNotification,
        IBlockInterfaceXRefSupport, IBlockInterfaceParallelCompileSupport, IBlockInterfaceFeatures
    {
        /// <summary>
        /// The remaining attributes that trigger AttributeChanged events which are handled by ObjectChanged.
        /// </summary>
        private static readonly string[] s_RelevantObjectChangedAttributes =
        {
            "Name",
            "BelongsToUnit",
            "Access",
        };

        /// <summary>
        /// Identifier handed to the DLC manager by SymbolDeclarationProvider the first time that
        /// property is read.
        /// </summary>
        private const string s_DataProviderDlcId = "BlockInterface.DeclarationDataProviderForBlockInterface";

        /// <summary>
        /// Backing store for ExternalTypeDisplayStringProviderCache; stays null until the first
        /// display-string request, then holds one wrapped provider per strategy for the lifetime of
        /// this declaration.
        /// </summary>
        private IDictionary<DisplayStringStrategies, Common.ExternalTypeDisplayStringProvider>
            m_ExternalTypeDisplayStringProviderCache;

        /// <summary>
        /// Lazily loaded by SymbolDataProvider; because the load uses an "as" cast, it stays null
        /// if the loaded object lacks ISymbolDataProviderPrivate, and the next read tries the load
        /// again.
        /// </summary>
        private ISymbolDataProviderPrivate m_SymbolProvider;
        /// <summary>
        /// Lazily loaded by SymbolDeclarationProvider from s_DataProviderDlcId; like
        /// m_SymbolProvider, a failed "as" cast leaves it null, so the load is repeated on the next
        /// read.
        /// </summary>
        private IDeclarationDataProviderEventBroadcast m_SymbolDeclarationProvider;

        /// <summary>
        /// Null means "not cached"; only CacheOnlyStoreInLoadMemoryState fills it, and the
        /// disposable it returns sets it back to null, so OnlyStoreInLoadMemory reads the block
        /// attribute again afterwards.
        /// </summary>
        private bool? m_OnlyStoreInLoadMemory;

        /// <summary>
        /// Current make flags for the compile in progress; the compile paths set it at their start
        /// and clear it to None at their end, some through the MakeMode setter and some by writing
        /// the field directly to skip the setter's side effect.
        /// </summary>
        private MakeMode m_MakeMode = MakeMode.None;

        private const bool ForcePlc1200OffsetsCompatibleV11 = true;

        /// <summary>
        /// Gives the provider cache, creating the dictionary on first use so that declarations
        /// which never ask for display strings don't allocate it.
        /// </summary>
        private IDictionary<DisplayStringStrategies, Common.ExternalTypeDisplayStringProvider>
            ExternalTypeDisplayStringProviderCache
        {
            get
            {
                // The null-coalescing assignment creates and stores the dictionary in one
                // expression; later reads return the same instance.
                return m_ExternalTypeDisplayStringProviderCache
                    ?? (m_ExternalTypeDisplayStringProviderCache =
                        new Dictionary<DisplayStringStrategies, Common.ExternalTypeDisplayStringProvider>());
            }
        }

        #region internal Features

        /// <summary>
        /// Manage DLL to Toolbox truth tables.
        /// </summary>
        [Flags]
        internal enum Feature : uint
        {
            /// <see cref="IBlockInterfaceFeatures.SupportsByteBool"/>
            SupportsByteBool = 1U << 1,

            /// <see cref="IBlockInterfaceFeatures.SeparateStaticSection"/>
            SeparateStaticSection = 1U << 2,

            /// <see cref="IBlockInterfaceFeatures.SimplifiedArrayRIdAllocation"/>
            SimplifiedArrayRIdAllocation = 1U << 3,

            /// <see cref="IBlockInterfaceFeatures.SupportsDIntArrayIndices"/>
            SupportsDIntArrayIndices = 1U << 4,

            /// <see cref="IBlockInterfaceFeatures.SupportsExtensionMemory"/>
            /// Do not use this anywhere except in <see cref="IBlockInterfaceFeatures.SupportsExtensionMemory"/>,
            /// because it ignores the disable-flag.
            SupportsExtensionMemory = 1U << 5,

            /// <see cref="IBlockInterfaceFeatures.CheckSystemOperandTypes"/>
            CheckSystemOperandTypes = 1U << 6,

            /// <see cref="IBlockInterfaceFeatures.CheckSystemOperandTypes"/>
            CheckSystemOperandTypesChecked = 1U << 7,

            /// <see cref="IBlockInterfaceFeatures.ArchiveOffsetsForSnapshot"/>
            ArchiveOffsetsForSnapshot = 1U << 8,

            /// <see cref="IBlockInterfaceFeatures.SupportsArrayOfMultiInstance"/>
            SupportsArrayOfMultiInstance = 1U << 10,

            /// <see cref="IBlockInterfaceFeatures.SupportsDynamicArrayDimensions"/>
            SupportsDynamicArrayDimensions = 1U << 11,

            /// <see cref="IBlockInterfaceFeatures.SupportsExtendedHmiAttributes"/>
            SupportsExtendedHmiAttributes = 1U << 12,

            /// <see cref="IBlockInterfaceFeatures.SupportsNonPersistentReferenceTypes"/>
            SupportsNonPersistentReferenceTypes = 1U << 13,

            /// <see cref="IBlockInterfaceFeatures.SupportsPersistentReferenceTypes"/>
            SupportsPersistentReferenceTypes = 1U << 14,
            /// <summary>
            /// Marks that the Features getter has already evaluated the feature bits; while this
            /// bit is clear, the next read of Features rebuilds m_Features from scratch.
            /// </summary>
            Initialized = 1U << 15,

            /// <see cref="IBlockInterfaceFeatures.SupportsNonPersistentFbtReference"/>
            SupportsNonPersistentFbtReference = 1U << 16,
        }


        /// <summary>
        /// The initialized features
        /// </summary>
        private Feature m_Features;

        /// <summary>
        /// Sets the specified feature on and off, there are default behaviors that might override setting these flags off.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <param name="state">if it should be set on or off</param>
        internal void Set(Feature feature, bool state)
        {
            // Several bits may be passed at once, because both branches work bitwise on the whole
            // mask.
            if (state)
            {
                // Example: with m_Features = SupportsByteBool (2), setting SeparateStaticSection
                // (4) gives 2 | 4 = 6.
                m_Features |= feature;
            }
            else
            {
                // Example: with m_Features = 6, clearing SupportsByteBool gives 6 & ~2 = 4, and
                // the other bits stay unchanged.
                m_Features &= ~feature;
            }
        }

        /// <summary>
        /// Returns true when any bit of the given mask is set, not only when all are set; pass
        /// single flags when all of them must be checked.
        /// </summary>
        private bool Has(Feature feature)
        {
            return (m_Features & feature) != 0;
        }

        #endregion
        //---------------------------------------------------------------------
        public Declaration(ICoreObject coreObject, IDeclarationServiceProvider serviceProvider, bool isTRef = false)
            : base(coreObject, serviceProvider, isTRef)
        {
        }

        /// <summary>
        /// Unloads the storage and, unless told otherwise, drops all cached feature bits including
        /// Initialized, so the next read of Features evaluates the target again.
        /// </summary>
        public override void UnloadDeclaration(bool resetFeatures = true, bool resetEventing = true)
        {
            // Clearing to 0 also removes Initialized, which forces the lazy path in the Features
            // getter.
            if (resetFeatures)
            {
                m_Features = 0;
            }
            // The base call always gets false as its first argument, whatever resetFeatures was;
            // only resetEventing is passed through.
            base.UnloadDeclaration(false, resetEventing);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Returns whether the block is known howed.
        /// <para/>
        /// Changing the knowhow protection state can justify an interface state adaption.
        /// </summary>
        /// <value><c>true</c> if is know how protected; otherwise, <c>false</c>.</value>
        public bool IsKnowHowProtected
        {
            // Library blocks and IDBs never report protection here, even when the block logic
            // object has it active.
            get
            {
                // Short-circuit order matters: for library blocks or IDBs the block logic object
                // is not asked at all.
                return !IsLibraryBlockOrIDB
                    && BlockLogicObject.IsKnowHowProtectionActive(false);
            }
        }

        //---------------------------------------------------------------------
        public bool IsReleasedType
        {
            // True as soon as a released copy version element can be found for the core object;
            // the element itself is not checked further.
            get { return InterfaceModelHelper.GetReleasedCopyVersionElement(CoreObject) != null; }
        }

        //---------------------------------------------------------------------
        public Endian Endian
        {
            // Takes the byte order from the MDD cache of this declaration.
            get { return GetMDD().Endian; }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Supports that DBs are allocated conditionally with a global-retain flag.
        /// </summary>
        /// <value><c>true</c> if this instance has global remanence; otherwise, <c>false</c>.</value>
        public bool HasGlobalRemanence
        {
            // The global-retain flag is decided in three steps; only a symbolic-only block that is
            // neither a function nor an instance DB gets false.
            get
            {
                // Every block without symbolic-only access reports global remanence, whatever its
                // family.
                if (!SymbolicAccessOnly)
                {
                    return true;
                    //info: StorageHandlerTest_Bin and BlockMetaDataTest require GR for non-symbolic DBs
                    // In case that HmiAccessibility is set without symbolic access, do not set the GR-flag.
                }
                // Example: a symbolic-only function returns true here; a symbolic-only global DB
                // falls through to the check below and returns false.
                if (BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Function)
                {
                    return true;
                }
                // For symbolic-only blocks that are not functions, only instance DBs keep global
                // remanence.
                return IsInstanceDB;
            }
        }

        //---------------------------------------------------------------------
        public bool IsReadOnly
        {
            // The checks run in priority order: system-library creation makes the interface
            // writable first, then an unlocked frozen interface, and only then the block and
            // library state.
            get
            {
                //in sysLib mode the interface sources are always writable
                if (BlockInterfaceContext.IsCreateSysLibActive)
                    return false;
                // A modified block can only be unlocked if the inteface is still freezed.
                if (IsUnlockReadOnly && IsFreezedInterface)
                {
                    // Unlocking takes effect only while the interface is still frozen; an unlocked
                    // but unfrozen interface falls through to the normal rule.
                    return false;
                }
                // Example: a library instance DB is read-only only when its block logic object is,
                // while a library block that is no IDB is always read-only at this point.
                return BlockLogicObject.IsReadOnly || (IsLibraryBlockOrIDB && !IsInstanceDB);
            }
        }

        //---------------------------------------------------------------------
        public bool IsFreezedInterface
        {
            // Reads the frozen state from the interface state flags kept by the base storage.
            get { return Has(InterfaceState.InterfaceFreezed); }
        }

        public bool IsFixedMemoryLayout
        {
            // Uses a mask, so by the rule of Has any single bit of FixedMemoryLayoutMask makes the
            // layout count as fixed.
            get { return Has(InterfaceState.FixedMemoryLayoutMask); }
        }

        #region IBlockInterface Members


        /// <summary>
        /// Gives a cached display-string provider per strategy; on a miss it loads two factories
        /// from the DLC manager, builds a restricted-symbols provider, creates the bare
        /// display-string provider with it, wraps that in an ExternalTypeDisplayStringProvider and
        /// stores the wrapper.
        /// </summary>
        public Common.IExternalTypeDisplayStringProvider GetExternalTypeDisplayStringProvider(
            DisplayStringStrategies displayStringStrategy)
        {
            // A hit returns the same wrapper instance that the first call for this strategy
            // created.
            if (ExternalTypeDisplayStringProviderCache.TryGetValue(displayStringStrategy,
                out Common.ExternalTypeDisplayStringProvider result))
            {
                return result;
            }
            // Both factories are looked up by name through the working context's DLC manager on
            // every cache miss.
            IDlcManager dlcManager = WorkingContext.DlcManager;
            IRestrictedSymbolsProviderFactory factory =
                (IRestrictedSymbolsProviderFactory)
                dlcManager.Load("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
            IRestrictedSymbolsProvider symbolProvider = factory.CreateInstance();
            IDisplayStringProviderFactory displayStringProviderFactory =
                (IDisplayStringProviderFactory)
                dlcManager.Load("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");

            IDisplayStringProvider bareProvider =
                displayStringProviderFactory.CreateDisplayStringProvider(displayStringStrategy, symbolProvider);

            // The bare provider is wrapped so that callers get the external-type behaviour on top
            // of the plain display strings.
            Common.ExternalTypeDisplayStringProvider externalTypeDisplayStringProvider =
                new Common.ExternalTypeDisplayStringProvider(bareProvider);
            // Stored under the strategy key, so each strategy is built at most once per
            // declaration.
            ExternalTypeDisplayStringProviderCache.Add(displayStringStrategy, externalTypeDisplayStringProvider);
            return externalTypeDisplayStringProvider;
        }

        /// <summary>
        /// Reuses the cached external-type provider for the strategy but creates a new constant
        /// wrapper around it on every call.
        /// </summary>
        public Common.IConstantDisplayStringProvider GetConstantDisplayStringProvider(
            DisplayStringStrategies displayStringStrategies)
        {
            Common.IExternalTypeDisplayStringProvider externalTypeDisplayStringProvider =
                GetExternalTypeDisplayStringProvider(displayStringStrategies);
            return new Common.ConstantDisplayStringProvider(externalTypeDisplayStringProvider);
        }

        /// <summary>
        /// Builds the same bare provider as GetExternalTypeDisplayStringProvider, but without
        /// caching and without the external-type wrapper, so each call loads the factories and
        /// returns a new object.
        /// </summary>
        public IDisplayStringProvider GetDisplayStringProvider(
            DisplayStringStrategies displayStringStrategy)
        {
            IDlcManager dlcManager = WorkingContext.DlcManager;
            IRestrictedSymbolsProviderFactory factory =
                (IRestrictedSymbolsProviderFactory)
                dlcManager.Load("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory");
            IRestrictedSymbolsProvider symbolProvider = factory.CreateInstance();

            IDisplayStringProviderFactory displayStringProviderFactory =
                (IDisplayStringProviderFactory)
                dlcManager.Load("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory");

            // The restricted-symbols provider is created fresh for this call and belongs only to
            // the returned provider.
            IDisplayStringProvider stringProvider = displayStringProviderFactory.CreateDisplayStringProvider(
                displayStringStrategy, symbolProvider);

            return stringProvider;
        }

        /// <summary>
        /// Lazily loads the symbol data provider from the DLC manager on first read and reuses it
        /// afterwards; ResetSymbolCache relies on it.
        /// </summary>
        public ISymbolDataProviderPrivate SymbolDataProvider
        {
            get
            {
                if (m_SymbolProvider == null)
                {
                    m_SymbolProvider =
                        WorkingContext.DlcManager.Load("BlockInterface.SymbolDataProvider") as
                            ISymbolDataProviderPrivate;
                }
                return m_SymbolProvider;
            }
        }

        /// <summary>
        /// Lazily loads the declaration data provider used by ResetSymbolDeclarationCache; a failed
        /// cast leaves the field null and the next read loads again.
        /// </summary>
        public IDeclarationDataProviderEventBroadcast SymbolDeclarationProvider
        {
            get
            {
                if (m_SymbolDeclarationProvider == null)
                {
                    m_SymbolDeclarationProvider =
                        WorkingContext.DlcManager.Load(s_DataProviderDlcId) as IDeclarationDataProviderEventBroadcast;
                }
                return m_SymbolDeclarationProvider;
            }
        }


        /// <summary>
        /// Asks the core object for the source block of this IDB on every read; nothing is cached
        /// here.
        /// </summary>
        public ICoreObject SourceBlockOfIDB
        {
            get { return CoreObject.GetSourceBlockOfIDB(true); }
        }

        #endregion IBlockInterface Members
        //---------------------------------------------------------------------

        /// <summary>
        /// If this is a DataBlock, returns whether this block is AlwaysInLocalMemory.
        /// Otherwise returns always false.
        /// <para/>
        /// This function caches its value and speeds up processing block interface methods
        /// during CreateSubObjects.
        /// </summary>
        /// <returns></returns>
        public bool OnlyStoreInLoadMemory()
        {
            // Inside a caching scope opened by CacheOnlyStoreInLoadMemoryState the stored value is
            // returned without touching the block attributes.
            if (m_OnlyStoreInLoadMemory.HasValue)
            {
                return m_OnlyStoreInLoadMemory.Value;
            }

            // OnlyStoreInLoadMemory was not yet initialized or not in a CreateSubObjects context.
            return IsDB && ((IBlock)BlockLogicObject).GetBlockAttribute(BlockAttribute.OnlyStoreInLoadMemory);
        }

        /// <summary>
        /// Opens a scope in which OnlyStoreInLoadMemory returns a stored value; the returned
        /// disposable ends the scope. Nested calls are harmless, because only the outermost call
        /// stores and later clears the value.
        /// </summary>
        public IDisposable CacheOnlyStoreInLoadMemoryState()
        {
            // Following performance tuning is limited to parallel compile.
            if (!FeatureBuildParallelCompile.IsMainFeatureEnabled())
            {
                // Without the parallel-compile feature no caching happens, and the caller still
                // gets a disposable so its using block needs no special case.
                return OnDispose.DoNothing();
            }

            // An inner scope inside an already cached one does nothing, so disposing it doesn't
            // clear the value the outer scope still relies on.
            if (m_OnlyStoreInLoadMemory.HasValue)
            {
                return OnDispose.DoNothing();
            }

            // The field is still null at this point, so OnlyStoreInLoadMemory reads the real
            // attribute value before it is stored.
            m_OnlyStoreInLoadMemory = OnlyStoreInLoadMemory();
            // Disposing resets the cache to null, which sends the following calls back to the
            // attribute lookup.
            return OnDispose.Invoke(() =>
            {
                m_OnlyStoreInLoadMemory = null;
            });
        }

        /// <summary>
        /// Hands out the next identifier by raising the highest-used counter kept in the interface
        /// version data of the real root object.
        /// </summary>
        public int AcquireNextFreeUid()
        {
            IInterfaceVersionData rootData = InterfaceModelHelper.GetRootData(StorageManager.RealRootObject);
            // Example: with HighestIdentUId = 41 the method stores 42 and returns 42, so the next
            // call returns 43.
            int uid = rootData.HighestIdentUId + 1;
            rootData.HighestIdentUId = uid;
            return uid;
        }

        //---------------------------------------------------------------------
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ISyntaxCheck SyntaxCheck
        {
            // The service is fetched again on every read, and the ident manager is assigned each
            // time, so the checker always works with this declaration's current ident manager.
            get
            {
                ISyntaxCheck result = (ISyntaxCheck)GetService(typeof(ISyntaxCheck));
                // Without this assignment the syntax check service would not know which ident
                // manager to use for this declaration.
                result.IdentManager = StorageManager.GetIdentManager();
                return result;
            }
        }

        /// <summary>
        /// Enables the xml undo operations for object undo/redo.
        /// </summary>
        public void LoadUndoManager()
        {
            // Registers this declaration with the project undo dispatcher so that xml-based undo
            // and redo operations reach it.
            Storage.Undo.ProjectUndoDispatcher.Load(this);
        }

        //---------------------------------------------------------------------
        // Queries whether there currently is a classic regenerate operation.
        public bool IsClassicRegenerate()
        {
            // Both conditions must hold: the block targets a classic PLC and the global operation
            // context is library regeneration.
            return IsClassicPLC && GlobalContext.CurrentContext == OperationContext.LibraryRegeneration;
        }

        //---------------------------------------------------------------------
        public IMemberStructuralView CreateStructuralView(ViewElements elements = ViewElements.All)
        {
            // Each call returns a new view over this declaration; the explicit IBLBlockInterface
            // version additionally sets DisableVersioningChecks to false.
            return new MemberStructuralView(this, elements);
        }

        //---------------------------------------------------------------------
        public object GetService(Type serviceType)
        {
            // Resolves three service types locally and leaves all others to the standard service
            // container; IServiceProvider.GetService below uses this method as its last fallback.
            CheckDisposed();

            // Asks the storage manager for the consistency checker, passing true as its argument.
            if (serviceType == typeof(IConsistencyInfo))
            {
                return StorageManager.GetConsistencyChecker(true);
            }
            if (serviceType == typeof(IAlarmAccess) || serviceType == typeof(IAlarmSynchronizer))
            {
                return StorageManager.GetAlarmSynchronizer();
            }
            if (serviceType == typeof(ICoreObject))
            {
                return CoreObject;
            }

            // Any type not handled above is resolved by the standard service container for the
            // working context.
            return ServiceContainer.GetStandardService(WorkingContext, serviceType);
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// tracing helper
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Builds a one-line trace text; deleted blocks and blocks without a block logic object
            // return early, before the opening bracket is written.
            ICoreObject coreObject = CoreObject;
            if (coreObject == null)
            {
                return "<deleted & disposed>";  // object no longer exists
            }

            // Example of the full form: "Decl:<name> [<block type><number>-<DB type>]
            // Target:<family>|online", where the DB part appears only for non-optimized data
            // blocks and "|online" only for transient objects.
            StringBuilder message = new StringBuilder();
            message.Append("Decl:");
            message.Append(coreObject.GetName());

            if (coreObject.IsDeleted)
            {
                message.Append(": deleted");
                return message.ToString();
            }

            IIECPLObject blpObj = BlockLogicObject;
            if (blpObj == null)
            {
                message.Append(": <TREF>");
                return message.ToString();
            }

            // From here on, the bracket opened here is closed inside whichever target branch below
            // runs.
            message.Append(" [");
            BlockClass bt = blpObj.Blocktype;
            message.Append(bt);
            message.Append(blpObj.Number);
            IDataBlock dataBlock = blpObj as IDataBlock;
            // Optimized blocks and non-data blocks omit the DB type suffix.
            if (dataBlock != null && bt != BlockClass.Optimized)
            {
                message.Append("-");
                message.Append(dataBlock.DatablockType.Type);
            }

            // The literal "Unspecific" selects the fallback branch, which shows the language level
            // or the target context instead of the family.
            string targetFamily = blpObj.ControllerTargetFamily;
            if (targetFamily != "Unspecific")
            {
                message.Append("]  Target:");
                message.Append(targetFamily);
                if (blpObj.CoreObject.IsTransient)
                {
                    message.Append("|online");
                }
            }
            else
            {
                // Fallback order: a valid language level wins, then the target context of an
                // IBlock, and "Target:unknown" otherwise.
                IBlock block = blpObj as IBlock;
                PlcLanguageLevel blockLev = blpObj.GetBlockLanguageLevel();
                if (blockLev != PlcLanguageLevel.INVALID)
                {
                    message.Append("]  BlockLangLevel:");
                    message.Append((int)blockLev);
                }
                else if (block != null)
                {
                    message.Append("]  TargetContext:");
                    message.Append(block.TargetContext);
                }
                else
                {
                    message.Append("]  Target:unknown");
                }
            }

            return message.ToString();
        }

        /// <summary>
        /// Resolves a MemberID by walking its id path from this declaration down through the
        /// children of each level; returns null when any step fails.
        /// </summary>
        public ILine LookupPath(MemberID memberID)
        {
            ILineContainer lineContainer = this;

            // Example: IdPath [3, 7] finds member 3 among the root children, then member 7 among
            // the children of member 3.
            foreach (uint id in memberID.IdPath)
            {
                lineContainer = lineContainer.ChildrenPart?.FindMemberById(id);
                if (lineContainer == null)
                {
                    return null;
                }
            }
            // An empty id path leaves lineContainer equal to this, which gives null; a final
            // container that is no ILine also gives null through the "as" cast.
            return (lineContainer == this) ? null : lineContainer as ILine;
        }

        /// <summary>
        /// Uses the namespace entity service when the block logic object offers one; otherwise the
        /// plain block Name stands for the fully qualified name.
        /// </summary>
        string INamespaceInfo.FullyQualifiedName
        {
            get
            {
                INamespaceEntity namespaceEntityFromCoreObject = BlockLogicObject.GetService<INamespaceEntity>();
                return namespaceEntityFromCoreObject != null ? namespaceEntityFromCoreObject.FullyQualifiedName : Name;
            }
        }

        string INamespaceInfo.EntityName
        {
            get
            {
                INamespaceEntity namespaceEntityFromCoreObject = BlockLogicObject.GetService<INamespaceEntity>();
                return namespaceEntityFromCoreObject != null ? namespaceEntityFromCoreObject.EntityName : Name;
            }
        }

        bool INamespaceInfo.HasNamespace
        {
            get
            {
                INamespaceEntity namespaceEntityFromCoreObject = BlockLogicObject.GetService<INamespaceEntity>();
                // False both when there is no namespace service and when the namespace string is
                // null or empty.
                return namespaceEntityFromCoreObject != null && !string.IsNullOrEmpty(namespaceEntityFromCoreObject.Namespace);
            }
        }

        /// <summary>
        /// Resets the symbol cache.
        /// Attach the symbol provider listener and ensure that the connection is established for local
        /// acknowledgement events (the block may not be loaded to the CoreObject).
        /// </summary>
        protected override void ResetSymbolCache()
        {
            // Passes this declaration to the symbol data provider, which resets its symbol cache
            // for this block interface.
            SymbolDataProvider.ResetSymbolCacheForBlockInterface(this);
        }

        protected override void ResetSymbolDeclarationCache()
        {
            // Resets the data provider's cache for this block's block logic object, not for the
            // declaration itself.
            SymbolDeclarationProvider.ResetCacheForBlock(BlockLogicObject);
        }

        #region Interface IBusinessLogicObject

        /// <summary>
        /// Gets the core object.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ICoreObject IBusinessLogicObject.CoreObject
        {
            get { return CoreObject; }
            // The core object is fixed for the lifetime of the declaration; assigning through this
            // interface always throws.
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Interface IPublicBlockInterface

        /// <summary>
        /// The interface counts as initialized as soon as the root part is linked.
        /// </summary>
        bool IBLBlockInterface.IsInitialized => IsRootPartLinked;

        /// <summary>
        /// Unlike the public CreateStructuralView, views handed out through this interface have
        /// versioning checks enabled.
        /// </summary>
        IMemberStructuralView IBLBlockInterface.CreateStructuralView(ViewElements elements)
        {
            IMemberStructuralView result = CreateStructuralView(elements);
            result.DisableVersioningChecks = false;
            return result;
        }

        /// <summary>
        /// Versioning checks are turned on here as well, so data views given to public callers
        /// behave like the structural ones.
        /// </summary>
        IMemberDataView IBLBlockInterface.CreateDataView(ViewElements elements)
        {
            MemberDataView result = Utilities.CreateDataView(this, elements);
            result.DisableVersioningChecks = false;
            return result;
        }

        /// <summary>
        /// Each read creates a new memory layout through the factory; callers that read it often
        /// should keep the result.
        /// </summary>
        public IBlockMemoryLayout BlockMemoryLayout => Offsets.MemoryLayout.MemoryLayoutFactory.Instance.Create(this, null);

        /// <summary>
        /// Sets up storage from an optional source block; for a DB with a source block it also
        /// synchronizes the alarms of the IDB.
        /// </summary>
        public void Initialize(ICoreObject sourceBlock, ICoreObject substituteAlarmContainer = null)
        {
            // An online instance DB without a source block is left untouched, because it has
            // nothing to set up from.
            if (sourceBlock == null && !IsScopeOffline && IsInstanceDB)
                return;

            IStorageManager storageManager = StorageManager;
            // SetupStorage gets the source block and true; with a null source block it builds the
            // storage without one.
            storageManager.SetupStorage(sourceBlock, true);

            // Alarm synchronization needs a source block; substituteAlarmContainer is passed
            // through unchanged and may be null.
            if (sourceBlock != null && IsDB)
            {
                storageManager.GetAlarmSynchronizer().SynchronizeAlarmsOfIDB(substituteAlarmContainer);
            }
        }

        public void InitializeIDBWithoutValidSource()
        {
            Storage.XmlPartSetupManager.Instance.SetupIDBwithoutSource(StorageManager);
        }

        void IBLBlockInterfaceInternal.InitializeArrayDB(string typeName, int upperLimit,
            bool thisHmiAccessible, bool thisHmiVisible, bool thisHmiWritable)
        {
            StorageManager.SetupArrayDB(typeName, upperLimit, thisHmiAccessible, thisHmiVisible, thisHmiWritable);
        }

        void IBLBlockInterfaceInternal.UnloadStorage()
        {
            UnloadDeclaration();
        }

        /// <summary>
        /// Imports the interface from XML with the event broker active; a root part is created
        /// first if none exists, and all failures leave as ExportImportException.
        /// </summary>
        bool IBLBlockInterfaceInternal.InitializeFromImport(XmlImportInfo info)
        {
            // Checked before the try block, so this ArgumentNullException reaches the caller
            // unwrapped.
            if (info == null)
                throw new ArgumentNullException("info");

            try
            {
                // The broker set up here is released in the finally block below, whether the
                // import succeeds or fails.
                InitEventBroker(true);

                IStorageManager storageManager = StorageManager;
                // With no root part yet, the interface is first frozen and an empty storage is set
                // up, so the import has a root to write into.
                if (storageManager.GetRoot(false) == null)
                {
                    Utilities.TrySetInterfaceFreezed(storageManager.Declaration);
                    Initialize(null);
                }

                // PatchLibObject runs only after a successful import, so the patch table receives
                // the imported state.
                XmlExportImport.Import(this, info);
                PatchLibObject();
                // Keeps the storage manager reachable until the import and patching have finished.
                GC.KeepAlive(storageManager);
                return true;
            }
            catch (Exception ex)
            {
                // Import errors already of the expected type are rethrown as they are, keeping
                // their own message and stack.
                if (ex is ExportImportException)
                {
                    throw;
                }
                // Any other exception is wrapped, and the message names this declaration and the
                // import mode taken from info.Mode.
                string importType = info.Mode.ToString();
                throw new ExportImportException(Declaration + ": exception during " + importType + " import", ex);
            }
            finally
            {
                // Always releases the event broker taken at the start of the try block.
                ReleaseEventBroker();
            }
        }

        /// <summary>
        /// Marks the interface as failsafe in two steps: first the root part's version-data
        /// context, then the overload with true.
        /// </summary>
        public void SetFailsafeBlock()
        {
            // The bitwise OR keeps all other context flags of the root part.
            RootPart.VersionData.Context |= InterfaceContext.FailSafe;
            SetFailsafeBlock(true);
        }

        [ExcludeFromCodeCoverage]
        private void PatchLibObject()
        {
            // Does nothing unless the application context has provided a patch table for library
            // generation.
            var patchTable = ApplicationContext.PlcLibraryGeneration.PatchLibObject;
            if (patchTable == null)
                return;

            // The builder starts with room for 2048 characters and grows as the export needs.
            var sb = new StringBuilder(2048);
            var settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (var xw = XmlWriter.Create(sb, settings))
            {
                IXmlExportImport xml = new XmlExportImport(this);
                // Exports in compiler mode, passing true for both flags of XmlExportInfo; the XML
                // declaration is left out by the writer settings.
                xml.Export(new XmlExportInfo(xw, XmlExportImportMode.Compiler, true, true));
            }

            // Stores the exported XML under the block Name.
            patchTable.Add(Name, sb.ToString());
        }

        bool IBLBlockInterfaceInternal.Export(XmlExportInfo info)
        {
            IXmlExportImport exporter = new XmlExportImport(this);
            return exporter.Export(info);
        }

        void IBLBlockInterfaceInternal.WriteSyntacticalText(StringBuilder stringBuilder)
        {
            TextProvider.GenerateText(Declaration, stringBuilder);
        }

        /// <summary>
        /// Rebuilds an empty storage for a block that may lose its members; IDBs, library blocks
        /// and array DBs are refused, and a block that is already empty is left unchanged, so its
        /// timestamps stay as they are.
        /// </summary>
        void IBLBlockInterfaceInternal.RemoveAllMember()
        {
            // Instance DB members come from their source block, so they can't be removed here.
            if (IsInstanceDB)
            {
                throw new BlockInterfaceException(this + ": cannot removed the members of an IDB!");
            }
            if (IsLibraryBlockOrIDB)
            {
                throw new BlockInterfaceException(this + ": cannot removed the members of a lib block!");
            }
            var storageManager = StorageManager;
            // Each family decides differently whether there is anything to remove; the early
            // returns skip the rebuild and the timestamp update.
            switch (BlockTypeFamily)
            {
                case DOLInternal.Block.BlockTypeFamily.Global:
                case DOLInternal.Block.BlockTypeFamily.UserTypeDefinition:
                    // Global DBs and user types count as empty when the root holds no members at
                    // all.
                    if (storageManager.Root.TotalMemberCount == 0)
                        return;
                    break;
                case DOLInternal.Block.BlockTypeFamily.ArraySpecificInstance:
                    // Array DBs are rejected with NotSupportedException before anything is
                    // changed.
                    throw new NotSupportedException("Removing all members of an ArrayDB is not supported: " + this);

                default:
                    {
                        // For code blocks, parameter lines whose type is an invalid block
                        // dependency don't count as content.
                        IEnumerable<ILine> parameterLines = Utilities.EnumerateParamSectionLines(this, true);
                        IEnumerable<ILine> paramtersWithType =
                            parameterLines.Where(line => !line.TypeData.IsType(TypeClass.InvalidBlockDependency));
                        // FirstOrDefault stops at the first line with a real type, so the lines
                        // are not all checked when one is found.
                        if (paramtersWithType.FirstOrDefault() == null)
                        {
                            // Without typed parameters, the block still counts as non-empty if the
                            // section fetched here (TempVariables, in the variable named
                            // staticSection) has members.
                            var staticSection = Utilities.GetSection(this, Section.TempVariables);
                            if (staticSection.ChildrenPart.TotalMemberCount == 0)
                                return;
                        }

                        break;
                    }
            }

            // Setting up the storage with no source block replaces the interface with an empty
            // one.
            storageManager.SetupStorage(null, true);
            const Timestamps timestamps = Timestamps.InterfaceModified
                | Timestamps.AnyValueModified
                | Timestamps.StructModified
                | Timestamps.OffsetsModified;

            // All four timestamps are updated together, so dependents see an interface, value,
            // structure and offset change.
            storageManager.UpdateTimeStamps(timestamps);
        }


        /// <summary>
        /// For array DBs the type RId is taken from the THIS member; for every other block, or when
        /// THIS is missing, it is derived from the block itself.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint IBLBlockInterface.TypeRId
        {
            get
            {
                // Only array DBs look for the THIS member; every other family goes straight to the
                // block-derived RId.
                if (BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.ArraySpecificInstance)
                {
                    IXmlPartLine thisMember = Declaration.RootPart?.FindMemberByName("THIS");
                    if (thisMember != null)
                    {
                        return (uint)thisMember.TypeData.GetCurrentRId();
                    }
                }
                // Fallback for all other cases, built from the block logic object.
                return (uint)RIdCreationHelper.CreateRidFromBlock(BlockLogicObject);
            }
        }

        void IBLBlockInterfaceInternal.CleanupLibBlocksAfterPlcMigration(IList<LibBlockRef> multiFBTypes)
        {
            RootPart.ExternalTypeInstanceManager.CleanupLibBlocksAfterPlcMigration(multiFBTypes);
        }

        #region interface IBLBlockInterfaceInternal

        Guid IBLBlockInterfaceInternal.InterfaceGuid { get { return RootPart.Data.InterfaceGuid; } }

        /// <summary>
        /// The CRC is computed only while system-library creation is active; in every other mode
        /// the value is 0.
        /// </summary>
        uint IBLBlockInterfaceInternal.LibraryBlockCRC
        {
            get
            {
                if (!BlockInterfaceContext.IsCreateSysLibActive)
                    return 0;
                return ExportImport.LibraryCrcCalculator.GetInterfaceCRC(this);
            }
        }

        IDictionary<string, CoreTextAttribute> IBLBlockInterfaceInternal.GetComments()
        {
            return CommentManager.GetComments();
        }
        #endregion interface IBLBlockInterfaceInternal

        /// <summary>
        /// Lazily yields library block references, first those of external type instances and then
        /// those of external type references.
        /// </summary>
        IEnumerable<LibBlockRef> IBLBlockInterfaceInternal.GetExternalLibBlockRefs()
        {
            bool isInstanceDb = IsInstanceDB;
            // IsInstanceDB is read once, when enumeration starts, and the same value is used for
            // both managers.
            foreach (LibBlockRef libRef in StorageManager.ExternalTypeInstanceManager.GetExternalLibBlockRefs(isInstanceDb))
            {
                yield return libRef;
            }
            foreach (LibBlockRef libRef in StorageManager.ExternalTypeReferenceManager.GetExternalLibBlockRefs(isInstanceDb))
            {
                yield return libRef;
            }
        }

        ILocationNavigator IBLBlockInterfaceInternal.GetLocationNavigatorForBlockInterface()
        {
            // Points at the block as a whole (empty MemberID) with the TypeUpToDate property.
            return CreateLocationNavigator.ToMember(CoreObject, MemberID.Empty, MemberProperty.TypeUpToDate);
        }

        void IBLBlockInterfaceInternal.InstanciateTypeLibraryElement(IVersionObject versionObject,
            string copyVersionObjectName)
        {
            ModelHelper.InstantiateTypeLibraryElement(this, versionObject);
        }

        // Release the project exclusive copy of this interface as a new type library element.
        void IBLBlockInterfaceInternal.ReleaseTypeLibraryElement()
        {
            ModelHelper.CreateTypeLibElement(this);
        }

        // Create a copy of the original block's interface data
        // and make the copy available for modification. This method MUST NOT be invoked for a released type.
        public void EditTypeLibraryElement()
        {
            ModelHelper.EditTypeLibElement(this);
        }

        void IBLBlockInterfaceInternal.DisconnectTypeLibraryElement()
        {
            ModelHelper.DisconnectTypeLibraryElement(this);
        }

        bool IBLBlockInterfaceInternal.IsPlcLibraryElement()
        {
            return BlockLogicObject.Kind == BlockKind.PlcLib;
        }

        /// <summary>
        /// Updates the cross-reference of the external type at the given position and then
        /// refreshes the consistency checker so it sees the new library element.
        /// </summary>
        void IBLBlockInterfaceInternal.RelinkedTypeLibSubElement(int pos, ICoreObject oldDepLibElement,
            ICoreObject newDepLibElement, bool isReference)
        {
            // isReference picks the manager: the reference manager when true, the instance manager
            // when false.
            RootPart.GetExternalTypeManager(isReference).RefreshXRef(pos, oldDepLibElement, newDepLibElement);
            // Refreshed after the cross-reference change so later consistency checks see the new
            // element.
            StorageManager.RefreshConsistencyChecker();
        }

        public void TryUpdateUserBlockToNewLibElement(ICoreObject currentlyLinked, ICoreObject newLibElement)
        {
            ModelHelper.TryUpdateUserBlockToNewLibElement(this, currentlyLinked, newLibElement);
        }

        /// <summary>
        /// Both overloads update only when storage is active; otherwise the call does nothing.
        /// </summary>
        void IBLBlockInterfaceInternal.RefreshCachedSubParts(ICoreObject newRoot)
        {
            if (IsStorageActive)
            {
                ModelHelper.UpdateOwnSubPartWrapper(this, newRoot);
            }
        }

        void IBLBlockInterfaceInternal.RefreshCachedSubPart(int pos, ICoreObject newSubPart)
        {
            if (IsStorageActive)
            {
                ModelHelper.UpdateOwnSubPartWrapper(this, pos, newSubPart);
            }
        }

        IDictionary<string, KeyValuePair<string, string>> IBLBlockInterfaceInternal.DetermineChangedStructuralConstants(
            ICoreObject otherRoot)
        {
            return ModelHelper.DetermineChangedStructuralConstants(this, otherRoot);
        }

        void IBLBlockInterfaceInternal.UpdateStructureChangeVersion()
        {
            UpdateStructureChangeVersion();
        }

        IEnumerable<TypeLibElementDependency>
            IBLBlockInterfaceInternal.EnumerateReferencedBlocksInTypeLibrary()
        {
            return StorageManager.ExternalTypeReferenceManager.EnumerateReferencedBlocksInTypeLibrary();
        }

        /// <summary>
        /// True when a multi-FB external type used in the static section has a sub-part root with
        /// the given id.
        /// </summary>
        bool IBLBlockInterfaceInternal.ContainsMultiFbCall(ObjectId childRootId)
        {
            var mgr = StorageManager.ExternalTypeInstanceManager;

            foreach (IExternalType et in mgr.ExternalTypes)
            {
                // The cheap flag check comes first; IsUsedInStaticSection then stops at the first
                // static-section usage.
                if (et.IsMultiFB && IsUsedInStaticSection(et))
                {
                    ICoreObject root = et.SubPart.PartCoreObject;
                    if (root.Id == childRootId)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compares the sub-part root id of every external type that has a usage outside the
        /// Constant and TempVariables sections.
        /// </summary>
        bool IBLBlockInterfaceInternal.UsesExternalTypeInAnySectionExceptTempConstant(ObjectId externalRootId)
        {
            var mgr = StorageManager.ExternalTypeInstanceManager;

            foreach (IExternalType et in mgr.ExternalTypes)
            {
                if (IsUsedInSectionOtherThanConstantTemp(et))
                {
                    ICoreObject root = et.SubPart.PartCoreObject;
                    if (root.Id == externalRootId)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Variant that matches by linked block instead of by root id; the null check throws before
        /// any lookup.
        /// </summary>
        bool IBLBlockInterfaceInternal.UsesExternalTypeInAnySectionExceptTempConstant(ICoreObject externalTypeCoreObject)
        {
            if (externalTypeCoreObject == null)
                throw new ArgumentNullException("externalTypeCoreObject");

            // A type from another environment (master copies or type library) never matches, so
            // the search is skipped there.
            if (externalTypeCoreObject.IsInsideMasterCopies() != CoreObject.IsInsideMasterCopies()
                || externalTypeCoreObject.IsInsideTypeLibrary() != CoreObject.IsInsideTypeLibrary())
            {
                return false;
            }
            var mgr = StorageManager.ExternalTypeInstanceManager;

            foreach (IExternalType et in mgr.ExternalTypes)
            {
                if (IsUsedInSectionOtherThanConstantTemp(et))
                {
                    ICoreObject root = et.SubPart.PartCoreObject;
                    // Each linked block of the sub-part root is compared by reference with the
                    // given core object.
                    IEnumerable<ICoreObject> linkedBlocks = ModelHelper.GetLinkedBlocks(root);
                    foreach (ICoreObject block in linkedBlocks)
                    {
                        if (block == externalTypeCoreObject)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Casts to the concrete Member type, so other IMember implementations raise
        /// InvalidCastException.
        /// </summary>
        PEDictionary<string, string> IBLBlockInterfaceInternal.GetUDAValues(IMember member)
        {
            var mem = (MemberAccess.Member)member;
            // The values come from the UDA manager of the member's own declaration, which is not
            // necessarily this one.
            return mem.Declaration.UDAManager.GetAttributeValues(mem.MemberID);
        }

        string IBLBlockInterfaceInternal.GetInstructionName(ITypeData typeData)
        {
            return ((ITypeDataPrivate)typeData).ElementName;
        }

        /// <summary>
        /// Returns true at the first usage outside Constant and TempVariables; an external type
        /// without usages gives false.
        /// </summary>
        private static bool IsUsedInSectionOtherThanConstantTemp(IExternalType externalType)
        {
            bool result = false;
            var usages = externalType.Usages;
            foreach (Usage usage in usages)
            {
                // Example: usages in TempVariables and Input give true through the Input usage;
                // usages only in Constant and TempVariables give false.
                if (usage.Section != Section.Constant
                    && usage.Section != Section.TempVariables)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// True at the first usage in the static section; no usages gives false.
        /// </summary>
        private static bool IsUsedInStaticSection(IExternalType externalType)
        {
            bool result = false;
            var usages = externalType.Usages;
            foreach (Usage usage in usages)
            {
                if (usage.Section == Section.StaticSection)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Gives Guid.Empty when this declaration has no tracking guid manager; checkOnly is passed
        /// on unchanged.
        /// </summary>
        Guid IBLBlockInterfaceInternal.GetAndUpdateCurrentTrackingGuid(bool checkOnly)
        {
            var trackingGuidManager = TrackingGuidManager;
            // A missing manager is treated as "no tracking", not as an error.
            if (trackingGuidManager == null)
            {
                return Guid.Empty;
            }
            return trackingGuidManager.GetCurrentTrackingGuid(checkOnly);
        }

        bool IBLBlockInterfaceInternal.ContainsTrackingGuid(Guid trackingGuid)
        {
            var trackingGuidManager = TrackingGuidManager;
            return trackingGuidManager != null && trackingGuidManager.ContainsTrackingGuid(trackingGuid);
        }

        /// <summary>
        /// Library blocks and IDBs compare against the VersionId core attribute; all others ask the
        /// tracking guid manager.
        /// </summary>
        bool IBLBlockInterfaceInternal.IsCurrentTrackingGuid(Guid trackingGuid)
        {
            // For library elements the version id stands in place of a tracking guid manager.
            if (IsLibraryBlockOrIDB)
            {
                ICoreTypeObjectAttributes coreAttr = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
                return coreAttr.VersionId == trackingGuid;
            }

            var trackingGuidManager = TrackingGuidManager;
            return trackingGuidManager != null && trackingGuidManager.IsCurrentTrackingGuid(trackingGuid);
        }

        /// <summary>
        /// The kind of root decides which manager is searched: interface version roots go to the
        /// external instance path, any other object is treated as a referenced block.
        /// </summary>
        IEnumerable<InterfaceModelHelper.XRefUsage> IBLBlockInterfaceInternal.GetXRefUsageOf(
            ICoreObject externalRoot)
        {
            if (externalRoot == null)
            {
                throw new ArgumentNullException("externalRoot");
            }
            // Exact type match only; a derived root type goes to the reference path.
            if (externalRoot.IsExactTypeOf(InterfaceVersionRootData.TypeId))
            {
                return GetExternalXRefUsageOfInterfaceRoot(externalRoot);
            }

            return GetReferenceXRefUsageOf(externalRoot);
        }

        /// <summary>
        /// Iterator method: the null check and the search run only when the caller starts
        /// enumerating, so the ArgumentNullException appears then, not at the call.
        /// </summary>
        IEnumerable<MemberID> IBlockInterfaceXRefSupport.GetUsagesOfExternalType(IIECPLObject block,
            bool enumerateArrayElements)
        {
            // Reached on the first MoveNext, because this method body is deferred.
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            foreach (
                InterfaceModelHelper.XRefUsage xrefUsage in
                    GetExternalXRefUsageOfIecplObject(block.CoreObject, enumerateArrayElements))
            {
                yield return xrefUsage.MemberID;
            }
        }

        private IEnumerable<InterfaceModelHelper.XRefUsage> GetExternalXRefUsageOfIecplObject(ICoreObject iecplObject,
            bool enumerateArrayElements)
        {
            var mgr = RootPart.ExternalTypeInstanceManager;

            IExternalType src = mgr.GetExternalTypeRef(iecplObject);
            return GetExternalXRefUsageOfExternalType(src, enumerateArrayElements);
        }

        /// <summary>
        /// Finds the external type by the position of externalRoot in the root part's parts
        /// collection, then reuses the common usage enumeration.
        /// </summary>
        private IEnumerable<InterfaceModelHelper.XRefUsage> GetExternalXRefUsageOfInterfaceRoot(
            ICoreObject externalRoot)
        {
            var mgr = RootPart.ExternalTypeInstanceManager;
            using (ICoreObjectCollection parts = InterfaceModelHelper.GetParts(RootPart.PartCoreObject))
            {
                // The position is resolved while the parts collection is open; the collection is
                // disposed before the returned sequence is enumerated, but the external type has
                // already been found.
                int pos = parts.IndexOf(externalRoot);
                IExternalType et = mgr.GetExternalTypeRef(pos);
                return GetExternalXRefUsageOfExternalType(et, false);
            }
        }

        /// <summary>
        /// Returns usages sorted by name plus path, ignoring case; with enumerateArrayElements each
        /// array usage is expanded into one entry per element.
        /// </summary>
        private IEnumerable<InterfaceModelHelper.XRefUsage> GetExternalXRefUsageOfExternalType(
            IExternalType et, bool enumerateArrayElements)
        {
            if (et == null)
                yield break;

            // The capacity is only a starting size; expansion of array elements may add more
            // entries than there are usages.
            SortedList<string, Tuple<string, MemberID, CrossRefAccessKind>> sortedReferences =
                new SortedList
                    <string, Tuple<string, MemberID, CrossRefAccessKind>>(et.Usages.Count, StringComparer.OrdinalIgnoreCase);

            foreach (Usage usage in et.Usages)
            {
                CrossRefAccessKind refKind = usage.GetXRefAccessKind();
                // Array expansion replaces the usage's own entry: continue below skips the plain
                // entry for that usage.
                if (enumerateArrayElements)
                {
                    var arrayEnumerator = new BlockInterface.Common.ArrayElementEnumeratorID(this, usage.MemberID.IdPathArray);
                    foreach (MemberID arrayElementPath in arrayEnumerator.AllMemberIDs())
                    {
                        string name = usage.Name;
                        if (arrayElementPath.IsArrayElement)
                        {
                            // Example: usage "Motor" with last index {2, 3} gets the display name
                            // "Motor[2, 3]".
                            name += "[" + string.Join(", ", arrayElementPath.LastIndex) + "]";
                        }
                        // The key joins the usage name and the element path; SortedList.Add throws
                        // ArgumentException when two entries produce the same key ignoring case.
                        sortedReferences.Add(usage.Name + arrayElementPath,
                            Tuple.Create(name, arrayElementPath, refKind));
                    }
                    continue;
                }
                // Without expansion the key is the usage name plus its path, and the display name
                // stays unsuffixed.
                sortedReferences.Add(usage.Name + usage.Path, Tuple.Create(usage.Name, usage.MemberID, refKind));
            }
            // Yielding in SortedList order gives callers a stable alphabetical sequence,
            // regardless of the order of the usages.
            foreach (KeyValuePair<string, Tuple<string, MemberID, CrossRefAccessKind>> pair in sortedReferences)
            {
                Tuple<string, MemberID, CrossRefAccessKind> currentRef = pair.Value;
                yield return new InterfaceModelHelper.XRefUsage(CoreObject, currentRef.Item1, currentRef.Item2,
                    currentRef.Item3);
            }
        }

        /// <summary>
        /// Same sorted enumeration as for instances, but over the reference manager and never
        /// expanded into array elements.
        /// </summary>
        private IEnumerable<InterfaceModelHelper.XRefUsage> GetReferenceXRefUsageOf(
            ICoreObject referencedBlock)
        {
            var mgr = StorageManager.ExternalTypeReferenceManager;

            IExternalType et = mgr.GetExternalTypeRef(referencedBlock);
            if (et == null)
                yield break;

            SortedList<string, Tuple<string, MemberID, CrossRefAccessKind>> sortedReferences =
                new SortedList
                    <string, Tuple<string, MemberID, CrossRefAccessKind>>(et.Usages.Count, StringComparer.OrdinalIgnoreCase);

            foreach (Usage usage in et.Usages)
            {
                CrossRefAccessKind refKind = usage.GetXRefAccessKind();
                sortedReferences.Add(usage.Name + usage.Path, Tuple.Create(usage.Name, usage.MemberID, refKind));
            }
            foreach (KeyValuePair<string, Tuple<string, MemberID, CrossRefAccessKind>> pair in sortedReferences)
            {
                Tuple<string, MemberID, CrossRefAccessKind> currentRef = pair.Value;
                yield return new InterfaceModelHelper.XRefUsage(CoreObject, currentRef.Item1, currentRef.Item2,
                    currentRef.Item3);
            }
        }

        /// <summary>
        /// Yields every cross-reference usage, instance types first and reference types second,
        /// without sorting.
        /// </summary>
        IEnumerable<InterfaceModelHelper.XRefUsage> IBLBlockInterfaceInternal.EnumerateXRefUsages()
        {
            if (RootPart == null)
                yield break;

            // A missing or deleted block is recovered from the type data of the first usage and
            // written back into the external type during enumeration.
            foreach (IExternalType et in RootPart.ExternalTypeInstanceManager.ExternalTypes)
            {
                ICoreObject external = et.Block;
                // If the recovery finds nothing, the external type is skipped and its usages are
                // not reported.
                if (external == null || external.IsDeleted)
                {
                    // Restore missing reference for incomplete project files (for example, from an ECA).
                    external = et.Block = LookupPath(et.Usages[0].MemberID)?.TypeData.GetExternalType();
                    if (external == null)
                        continue;
                }
                foreach (Usage usage in et.Usages)
                {
                    // Temp-section usages of library blocks or IDBs are reported without a name.
                    string name = (usage.Section == Section.TempVariables) && IsLibraryBlockOrIDB
                        ? null
                        : usage.Name;
                    CrossRefAccessKind refKind = usage.GetXRefAccessKind();
                    yield return new InterfaceModelHelper.XRefUsage(external, name, usage.MemberID, refKind);
                }
            }
            // Reference types use the same recovery, and their usages always keep their names.
            foreach (IExternalType et in RootPart.ExternalTypeReferenceManager.ExternalTypes)
            {
                ICoreObject external = et.Block;
                if (external == null || external.IsDeleted)
                {
                    // Restore missing reference.
                    external = et.Block = LookupPath(et.Usages[0].MemberID)?.TypeData.GetExternalType();
                    if (external == null)
                        continue;
                }
                foreach (Usage usage in et.Usages)
                {
                    CrossRefAccessKind refKind = usage.GetXRefAccessKind();
                    yield return new InterfaceModelHelper.XRefUsage(external, usage.Name, usage.MemberID, refKind);
                }
            }
        }

        IEnumerable<IIECPLObject> IBlockInterfaceXRefSupport.EnumerateBlocksWhereInterfaceIsUsedInProject()
        {
            return InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsedInProject(this);
        }

        /// <summary>
        /// Looks up with no owner part, so the lookup starts at this declaration.
        /// </summary>
        IAccessLookupResult IBLBlockInterface.Lookup(AccessPath accessPath)
        {
            IXmlPartRoot owner = null;
            return Lookup.LookupAccess(this, accessPath, owner);
        }

        AccessResult IBLBlockInterfaceInternal.PerformAbsoluteLookup(
            AbsoluteAccess aai)
        {
            // The IDB root part is checked before the absolute lookup, so the lookup runs on the
            // current root.
            VerifyIDBRootPart();
            return Lookup.PerformAbsoluteLookup(this, aai);
        }

        void IBLBlockInterfaceInternal.OnCopyObFromLib()
        {
            SwitchStandardOptimizedHelper.OnCopyOB(this);
        }

        #endregion

        //---------------------------------------------------------------------

        #region internal member access

        // Entries for Target==null
        public MakeMode MakeMode
        {
            // Reads the stored flags without side effects.
            get => m_MakeMode;
            // Every assignment, including one that keeps the same value, may reset the extension
            // memory when it is active and flagged for recalculation.
            set
            {
                m_MakeMode = value;

                // The reset comes early so that members such as retain can override the extension
                // memory sizes during the compile.
                if (IsExtensionMemoryActive && Has(InterfaceState.RecalculateExtensionMemory))
                {
                    // Reset values of extension memory size early to allow size overrides in members (like retain).
                    ResetExtensionMemory();
                }
            }
        }

        //---------------------------------------------------------------------
        public bool Has(MakeMode flags)
        {
            // Tests the given flags against the current make mode through the MakeMode extension
            // Has.
            return m_MakeMode.Has(flags);
        }

        //---------------------------------------------------------------------
        public bool IsConsistentCompile
        {
            // Follows only the InterfaceOnly flag; CompileInternal uses it to decide whether
            // dependent blocks are marked for make.
            get
            {
                return Has(MakeMode.InterfaceOnly);
            }
        }

        bool IBlockInterfaceCompile.IsLibraryBlock
        {
            get
            {
                return IsLibraryBlockOrIDB && !IsInstanceDB;
            }
        }

        /// <summary>
        /// Offsets are recalculated only when the interface has no TypeUpToDate errors; otherwise
        /// the call does nothing.
        /// </summary>
        void IBlockInterfaceCompile.ReCalculateOffsets()
        {
            // Example: a member with an unresolved type leaves a TypeUpToDate error, and the old
            // offsets are kept.
            if (!GetErrors(MemberProperty.TypeUpToDate).HasErrors)
            {
                var offsetCalculator = ServiceProvider.OffsetCalculator;
                offsetCalculator.CalculateOffsets(this, null);
            }
        }

        /// <summary>
        /// Compiles, then lets the ident manager adapt identifiers found faulty, and compiles a
        /// second time if key 0 has updates; the last compile result is returned.
        /// </summary>
        CompileResult IBLBlockInterfaceInternal.AdaptAndCompile(bool updateDependencies)
        {
            // Saved first because CompileInternal always clears the make mode, and the second
            // compile must run in the same mode.
            var mode = MakeMode;
            var storageManager = StorageManager;
            // The first compile may update dependencies; the second one below passes false.
            var result = Compile(updateDependencies);
            var identManager = (IIdentManager)storageManager.GetIdentManager();
            // The false argument goes to CheckIdentsForMake unchanged; an empty result leaves the
            // first compile result as the answer.
            var checkResults = identManager.CheckIdentsForMake(false);

            if (checkResults.Count > 0)
            {
                var operandUpdateInfos = identManager.AdaptIdents(checkResults);
                // Only the updates stored under key 0 are applied to this declaration; updates
                // under other keys are left untouched.
                if (operandUpdateInfos.TryGetValue(0, out var updateInfos))
                {
                    AdaptIdents(updateInfos);

                    // Restored through the setter, so its extension memory side effect runs again
                    // before the second compile.
                    MakeMode = mode;
                    result = Compile(false);
                    GC.KeepAlive(storageManager);
                }
            }
            return result;
        }

        // Does the core operations of the Build method:
        // - adapt to plc family compatible xml structure
        // - optionally building offsets for interface memory
        // - building and adapting external references
        bool IBlockInterfaceCompile.CompileInterface(MakeMode mode, bool verifyOffsets)
        {
            // Set through the setter so the extension memory reset can happen before any offsets
            // are built.
            MakeMode = mode;

            using (BlockInterfaceContext.RequireTransaction())
            {
                // With a pending language-level validation the PLC context is adapted first;
                // otherwise the root is initialized from the current root part.
                ICoreObject root = Has(InterfaceState.LanguageLevelValidation)
                    ? AdaptPlcFamilyAfterCopy().PartCoreObject
                    : InitFromRootPart(InterfaceModelHelper.GetRootPart(CoreObject), true);
                // Three exclusive branches follow: fixed memory layout, instance DB, and every
                // other block.
                if (IsFixedMemoryLayout) // No offsets, no extension memory
                {
                    CompileWithFixedMemoryLayout(compilingInterfaceOnly: true);
                }
                else if (IsInstanceDB)
                {
                    // An IDB without a source block skips validation altogether.
                    ICoreObject sourceBlockOfIDB = CoreObject.GetSourceBlockOfIDB(true);
                    if (sourceBlockOfIDB != null)
                    {
                        // In consistency mode the library source is checked and may be replaced by
                        // the matching library element.
                        bool checkPlcLib = mode.Has(MakeMode.Consistency);
                        if (checkPlcLib)
                        {
                            sourceBlockOfIDB = ValidateLibrarySourceBlockOfIDB(sourceBlockOfIDB);
                        }

                        // A unit access error suppresses the body make, while the interface
                        // compile itself continues.
                        if (StorageManager.ValidateIDB(checkPlcLib, sourceBlockOfIDB) == Storage.ValidationResult.UnitAccessError)
                        {
                            BlockLogicObject.BuildInfo.SetMakeBody(false);
                        }

                        // Flush dirty XML part to not leave stale content after in-place compile (C2019).
                        FlushDirtyXmlParts(Declaration);
                    }
                }
                else
                {
                    // When recalculating extension memory, the manager is reset before the
                    // external types change and recompiled with true at the end of this branch.
                    ExtensionMemoryManager extMemMgr = mode.Has(MakeMode.RecalculateExtensionMemory)
                        ? ExtensionMemoryReset()
                        : null;

                    // The single | makes both updaters always run; a short-circuit operator would
                    // skip the reference update.
                    var validationResult =
                        ExternalTypeInstanceUpdater.Update(this, true, root)
                        | ExternalTypeReferenceUpdater.Update(this, true, true, root);
                    // Only a fully successful update builds offsets; any other result suppresses
                    // the body make below.
                    if (validationResult == Storage.ValidationResult.OK)
                    {
                        // With context validation disabled, unsupported extension memory is
                        // dropped before the size is computed.
                        if (GlobalContext.DisableBlockInterfaceContextValidation)
                        {
                            BlockInterfaceBuilder.DropExtensionMemoryIfNotSupported(this); // avoid size increase
                        }
                        // RebuildAll makes the offset update a bulk update and also sets names.
                        bool bulkMode = mode.Has(MakeMode.RebuildAll);
                        // Missing offsets or stored errors need a full offset-storage update;
                        // otherwise offsets are only recalculated when one of the triggers in the
                        // next condition fires.
                        if (!HasOffsets || HasErrorStore && ErrorStore.Count != 0)
                        {
                            BlockInterfaceBuilder.ValidatePaddedSizeOfSharedDB(this, root, bulkMode);
                            // Example: in bulk mode whatToSet is OffsetStorage | Name; otherwise
                            // it is OffsetStorage alone.
                            MemberProperty constMode = bulkMode ? MemberProperty.Name : MemberProperty.None;
                            MemberProperty whatToSet =
                                MemberProperty.OffsetStorage | constMode;

                            // The builder writes the error store during this update, so it need
                            // not be handled here.
                            GetBuilder().Update(whatToSet, bulkMode, true);

                            // the error-store has been set during update()
                        }
                        else if (mode.Has(MakeMode.RecalculateOffsets) || verifyOffsets
                            || RecalculateOffsetsForBlocksFromMasterCopy(root)
                            || BlockInterfaceBuilder.ValidatePaddedSizeOfSharedDB(this, root, bulkMode))
                        {
                            // The triggers are tried left to right and stop at the first true; the
                            // padded-size check of shared DBs therefore runs only when the earlier
                            // triggers are all false.
                            OffsetCalculatorFactory.Instance.CalculateOffsets(this, null);
                        }
                    }
                    else
                    {
                        BlockLogicObject.BuildInfo.SetMakeBody(false);
                    }
                    // Pairs with the Recompile(false) in ExtensionMemoryReset; null when no reset
                    // was requested.
                    extMemMgr?.Recompile(true);
                }
                // Code blocks validate their values here; DBs are left out of this step.
                if (!IsDB)
                {
                    ValueAccess.ValidateValues(null, false, true);
                }
            }

            // The make mode is cleared after the transaction scope has closed.
            MakeMode = MakeMode.None;
            return HasOffsets;
        }

        /// <summary>
        /// Flush dirty XML part content to ensure we do not leave stale content to accumulate.
        /// Otherwise this leaves stale content after locations in the DB where errors have been reported.
        /// This does not happen for MDB (C2019).
        /// </summary>
        /// <param name="declaration">The declaration.</param>
        private void FlushDirtyXmlParts(IDeclaration declaration)
        {
            // Only declarations that may write to the object frame flush their dirty xml parts.
            if (declaration.CanWriteToObjectFrame)
            {
                declaration.StorageManager.FlushDirtyXmlParts();
            }
        }

        /// <summary>
        /// Determines whether the offsets of user-defined IDB should be recalculated so that the version
        /// element of the IDB root part gets updated.
        /// </summary>
        private bool RecalculateOffsetsForBlocksFromMasterCopy(ICoreObject root)
        {
            // Asks for an offset recalculation of an IDB created from a master copy; this happens
            // only in RebuildAll and only when the root's offset CRC equals uint.MaxValue.
            if (!MakeMode.Has(MakeMode.RebuildAll))
            {
                return false;
            }

            // In case of compile Inplace:
            //   Update OffsetTimestamps of IDB in case the master copy's interface has changed since last compile.
            //   Note that OffsetsCalculator has to be called for all communication DBs
            //   that are referenced by the HMI S7 connections via the referenced VersionId
            //   meta data of the IDB version. (Symptom: DB download fails due to consistency error)
            if (root.GetAttributeSet<IInterfacePartData>().OffsetInfo.OffsetCRC == uint.MaxValue)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the source block to compile against; for library elements the matching library
        /// element is copied into the PLC, the IDB's link to its source is redirected, and the make
        /// state is updated.
        /// </summary>
        private ICoreObject ValidateLibrarySourceBlockOfIDB(ICoreObject sourceBlock)
        {
            // Blocks outside the library never get a reference, so they keep their source
            // unchanged.
            var libRef = IsLibraryBlockOrIDB ? LibBlockRef.Retrieve(sourceBlock) : null;
            // Classic unlinked instances also keep their current source.
            if (libRef == null || (IsClassicPLC && sourceBlock.GetBlockType() == BlockClass.UnlinkedInstance))
            {
                return sourceBlock;
            }

            // at compile time the interface in the project might have been modified and needs to be reloaded from the library
            // update the source object regardless what happens to the interface (new block version, LVB, ...)
            // so that the compiled block always references the interface that has been used for compile.
            VelvoTroLibElement matchingLibElement = PLC.PlcLibrary.CopyToPlc(libRef, LookupContext.VersionGuid);
            // The copied element's core object is taken through its concrete part; null at any
            // step leaves the source as it was.
            var matchingLibCoreObject = (matchingLibElement?.ConcretePart as IBusinessLogicObject)?.CoreObject;
            // The relink happens only when the library gives a different, existing core object.
            if (sourceBlock != matchingLibCoreObject && matchingLibCoreObject != null)
            {
                // Code-block data uses the IsGeneratedFrom link; any other source uses
                // GeneratedFromMaster.
                var relationToSource = sourceBlock.IsCodeBlockData()
                    ? DataBlockData.IsGeneratedFrom
                    : DataBlockData.GeneratedFromMaster;

                // Old links of that kind are removed first, so the IDB keeps exactly one link to
                // the new source.
                CoreObject.RemoveLinks(relationToSource);
                CoreObject.AddLink(relationToSource, matchingLibCoreObject);
                sourceBlock = matchingLibCoreObject;

                // A valid library element suppresses the body make; any other result marks the
                // block as compiled but still out of date.
                var result = PLC.PlcLibrary.IsValid(libRef.VersionGuid, libRef.PartName);
                if (result == PlcLibrary.DOLExternal.ValidationResult.OK)
                {
                    BlockLogicObject.BuildInfo.SetMakeBody(false);
                }
                else
                {
                    BlockLogicObject.BuildInfo.CompileState = CompileArtefacts.CompiledStillOutOfDate;
                }
            }

            return sourceBlock;
        }

        /// <summary>
        /// Returns the extension memory manager after Recompile(false), so the caller can finish
        /// with Recompile(true) once offsets are built; null when there is no manager.
        /// </summary>
        private ExtensionMemoryManager ExtensionMemoryReset()
        {
            // Requested with true, so a manager may be created here.
            var extMemMgr = StorageManager.GetExtensionMemoryManager(true);
            extMemMgr?.Recompile(false);
            return extMemMgr;
        }

        /// <summary>
        /// Updates external type references inside a transaction and reports true when the
        /// interface-modified timestamp did not change, that is, when the update left the interface
        /// unmodified.
        /// </summary>
        bool IBlockInterfaceCompile.PatchReferences()
        {
            using (BlockInterfaceContext.RequireTransaction())
            {
                // This interface is compiled together with the block object
                // to prevent determinations of DBTimestamps.InterfaceModified.
                var storageManager = StorageManager;
                // The root part's core object is the starting point the reference updater works
                // on.
                var xmlPart = storageManager.Root;
                // The timestamp is captured before the update so the comparison below can detect a
                // change.
                var oldInterfaceModifiedTimestamp = storageManager.BlockTimestamps.InterfaceModified;
                // Uses the same reference update as CompileInterface, with both flags true.
                ExternalTypeReferenceUpdater.Update(this, true, true, xmlPart.PartCoreObject);
                // Compare on DBTimestamps object cache because it overcomes the gap
                // until committing the shared-object-factory.
                return storageManager.BlockTimestamps.InterfaceModified == oldInterfaceModifiedTimestamp;
            }
        }

        /// <summary>
        /// Tries to resolve invalid types in consistency mode and reports true when the number of
        /// external type instances changed.
        /// </summary>
        bool IBlockInterfaceCompile.TryResolveInvalidTypes()
        {
            DisallowBuildDuringInit();
            using (BlockInterfaceContext.RequireTransaction())
            {
                // Set through the setter, so the extension memory side effect may run here too.
                MakeMode = MakeMode.Consistency;

                var storageManager = StorageManager;
                var externalTypeInstanceManager = storageManager.ExternalTypeInstanceManager;
                // Only the count is compared later; replacing one external type by another keeps
                // the count and gives false.
                int oldExternalTypeCount = externalTypeInstanceManager.ExternalTypeCount;

                // The PLC context is adapted before the types are checked, so the checks work
                // against the current context.
                AdaptPlcFamilyAfterCopy();

                Utilities.CheckTypes(this, true, true);

                // Only shared DBs and global blocks try the ident repair for missing dimension
                // constants.
                if (IsSharedDB || BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Global)
                {
                    ICompileMessageCollection errors = GetErrors(MemberProperty.TypeUpToDate);
                    // The repair is tried only when the error with id
                    // "MsgTypeDimensionConstNotFound" is among the TypeUpToDate errors.
                    ICompileMessage constNotFound = Utilities.FindMsgId(errors, "MsgTypeDimensionConstNotFound");
                    if (constNotFound != null)
                    {
                        // The registered ident manager is released when this using block ends.
                        using (IIdentManagerWrapper registerIdentManager = RegisterIdentManager())
                        {
                            var identManager = (IIdentManager)registerIdentManager.IdentManager;
                            var checkResults = identManager.CheckIdentsForMake(false);

                            if (checkResults.Count > 0)
                            {
                                var operandUpdateInfos = identManager.AdaptIdents(checkResults);
                                if (operandUpdateInfos.TryGetValue(0, out var updateInfos))
                                {
                                    AdaptIdents(updateInfos);
                                }
                            }
                        }
                    }
                }
                MakeMode = MakeMode.None;
                // Example: three instances before and four after returns true.
                return oldExternalTypeCount != externalTypeInstanceManager.ExternalTypeCount;
            }
        }

        /// <summary>
        /// Compiles with the builder that GetBuilder picks for the current context.
        /// </summary>
        public CompileResult Compile(bool updateDependencies)
        {
            return CompileInternal(GetBuilder(), updateDependencies);
        }

        /// <summary>
        /// Runs one compile with the given builder inside a transaction, with the retained cache on
        /// for its duration; the make mode is cleared in the finally block however the compile
        /// ends.
        /// </summary>
        private CompileResult CompileInternal(BlockInterfaceBuilder blockBuilder, bool updateDependencies)
        {
            // Fixed memory layouts go the separate path and skip the bulk-mode check and the
            // transaction below.
            if (Declaration.IsFixedMemoryLayout)
            {
                return CompileWithFixedMemoryLayout();
            }
            var storageManager = StorageManager;
            // Throws via Utilities.CheckBulkMode when a build isn't allowed during initialization.
            DisallowBuildDuringInit();

            // Asking for dependency updates with no mode set turns on consistency mode, so the
            // builder compiles in consistency mode.
            if (updateDependencies)
            {
                if (MakeMode == MakeMode.None)
                {
                    MakeMode = MakeMode.Consistency;
                }
            }

            using (BlockInterfaceContext.RequireTransaction())
            {
                try
                {
                    // Turned off again in the finally block, even when the compile throws.
                    storageManager.SetDbRetainedCache(true);
                    // The timestamp taken before the compile decides later whether dependents have
                    // to be marked for make.
                    DateTime oldInterfaceModified = BlockTimestamps.InterfaceModified;
                    VerifyIDBRootPart();

                    // The context adaptation must come before the builder runs, because the
                    // builder uses the adapted context.
                    AdaptPlcFamilyAfterCopy();

                    ExtensionMemoryManager extMemMgr = storageManager.GetExtensionMemoryManager(true);
                    // The extension memory manager is fetched before the compile and recompiled
                    // with true after it.
                    CompileResult compileResult = blockBuilder.Compile(Has(MakeMode.Consistency));
                    extMemMgr?.Recompile(true);
                    // The required level is set after the compile, because it depends on the new
                    // offsets and members.
                    SetRequiredLanguageLevel();
                    // Both flags have been handled by this compile, so they are cleared.
                    Reset(
                        InterfaceState.LanguageLevelValidation
                        | InterfaceState.RecalculateOffsets);
                    // Dependents are marked only for full compiles that changed the interface
                    // timestamp; UnitOrg blocks are excluded.
                    if (!IsConsistentCompile
                        && oldInterfaceModified != BlockTimestamps.InterfaceModified
                        && BlockType != BlockClass.UnitOrg) // transient UnitOrg009_DB_Unit()
                    {
                        var make = PLC.Services.Get<IMakeInternal>();
                        make.MarkDependentBlocksForMake(Declaration.CoreObject);
                    }
                    // Attaches the storage manager to the result so the result can keep it alive.
                    compileResult.StorageLocker = storageManager;
                    return compileResult;
                }
                finally
                {
                    // Written to the field directly, bypassing the setter and its extension memory
                    // side effect.
                    m_MakeMode = MakeMode.None;
                    storageManager.SetDbRetainedCache(false);
                }
            }
        }

        /// <summary>
        /// Compiles a fixed-layout interface without computing offsets: it checks whether the
        /// external types can adapt, collects their messages, and unless compilingInterfaceOnly
        /// builds the runtime type info as well.
        /// </summary>
        private CompileResult CompileWithFixedMemoryLayout(bool compilingInterfaceOnly = false)
        {
            var result = new CompileResult(new ErrorCollection());
            var decl = (IBLBlockInterfaceInternal)Declaration;
            // The callback only collects each message and returns null as the message cell.
            var adaptionCache = decl.CanAdaptToEnvironment(true, (locNav, messageId, msgParams) =>
            {
                result.Messages.Add(new CompilerMessage(locNav, messageId, msgParams));
                return null;
            });
            // A null result means some external type can't adapt, and the body make is suppressed
            // instead.
            if (adaptionCache != null)
            {
                decl.AdaptToEnvironment();
            }
            else
            {
                BlockLogicObject.BuildInfo.SetMakeBody(false);
            }

            // Interface-only compiles stop here, before the language level and runtime data are
            // set.
            if (compilingInterfaceOnly)
            {
                return result;
            }

            // Uses the same level rules as the normal compile path.
            SetRequiredLanguageLevel();

            if (IsClassicPLC)
            {
                // Classic PLCs get a new 10-byte array as AsSSB.
                result.AsSSB = new byte[10];
            }
            else
            {
                // For other PLCs the type info is built, and download keys are computed only when
                // type info came back; the optimization ids are not used.
                result.OMSp = BlockInterface.Compile.OMSp.ConfiguredTypes.BuildTypeInfo(Declaration, out string optimizationIds);
                if (result.OMSp != null)
                    result.OMSpTypeInfoDownloadKeys = OMSpTypeInfoDownloadKeys.ValidateOMSpTypeInfo(Declaration, result.OMSp);
            }

            return result;
        }

        //---------------------------------------------------------------------
        private void SetRequiredLanguageLevel()
        {
            // Writes the level only when the rules give one; INVALID leaves the stored language
            // level as it is.
            PlcLanguageLevel requiredLanguageLevel = GetRequiredLanguageLevel();
            if (requiredLanguageLevel != PlcLanguageLevel.INVALID)
            {
                BlockLogicObject.SetBlockLanguageLevel(requiredLanguageLevel);
            }
        }

        /// <summary>
        /// Computes the level with context validation turned off for the duration of the call.
        /// </summary>
        PlcLanguageLevel IBLBlockInterfaceInternal.GetRequiredLanguageLevel()
        {
            try
            {
                // With this flag set, SupportsExtensionMemory returns false during the
                // computation.
                GlobalContext.DisableBlockInterfaceContextValidation = true;
                return GetRequiredLanguageLevel();
            }
            finally
            {
                // Set back to false in the finally block, even when the computation throws.
                GlobalContext.DisableBlockInterfaceContextValidation = false;
            }
        }

        /// <summary>
        /// Picks the lowest language level the interface needs, trying the conditions from highest
        /// to lowest level.
        /// </summary>
        private PlcLanguageLevel GetRequiredLanguageLevel()
        {
            // Classic PLCs and interfaces without offset storage have no required level.
            if (IsClassicPLC
                || !HasOffsetStorage)  // formal parameterized Type has no required language level.
            {
                return PlcLanguageLevel.INVALID;
            }
            // References or struct and dynamic arrays among the parameters require V6, whatever
            // follows.
            if (UsesLevel6SpecificTypes())
            {
                return PlcLanguageLevel.V6;
            }
            // User-defined type flags in the offset storage together with simplified array RId
            // allocation require V4E1.
            if (RootPart.OffsetStorage.Has(TypeFlags.UserDefinedTypeFlags)
            && Features.SimplifiedArrayRIdAllocation)  // the var_outs don't follow the V4 conventions
            {
                return PlcLanguageLevel.V4E1;
            }

            // Global blocks, user types and array DBs skip the section check and end at V1.
            if (!BlockTypeFamily.Has(DOLInternal.Block.BlockTypeFamily.Global)
                && BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.UserTypeDefinition
                && BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.ArraySpecificInstance)
            {
                // Example: an FB whose parameters hold only elementary types but have one member
                // in any section returns V4; an FB with all sections empty returns V1.
                if (Lines.Any(section => section.ChildrenPart != null &&
                                         section.ChildrenPart.AtMemberCount != 0))
                {
                    return PlcLanguageLevel.V4; // V4/V1.2: non-empty in/out/temp sections
                }
            }
            // The lowest level, used when none of the conditions above applies.
            return PlcLanguageLevel.V1;
        }

        /// <summary>
        /// Only functions and function blocks can use V6-specific types; any other family returns
        /// false at once.
        /// </summary>
        private bool UsesLevel6SpecificTypes()
        {
            // Family checked first so other blocks don't build a view.
            if (BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.FunctionBlock
                && BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.Function)
            {
                return false;
            }
            // Only the members this parameter view enumerates are checked; static and temp members
            // are not part of ViewElements.Parameters.
            IMemberStructuralView allMembers = CreateStructuralView(ViewElements.Parameters);
            foreach (var member in allMembers)
            {
                ITypeData typeData = member.TypeData;
                // Any reference type is enough and returns true at once.
                if (typeData.IsReference)
                {
                    return true;
                }
                if (typeData.IsArray)
                {
                    // Among arrays only struct arrays and arrays with dynamic dimensions count;
                    // arrays of elementary types with fixed bounds don't.
                    if (typeData.Kind == TypeDataKind.StructArray || typeData.ContainsDynamicDimensions())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Both updaters add their adaptation entries to one list; null means at least one of them
        /// can't adapt.
        /// </summary>
        IEnumerable<Tuple<ICoreObject, int>> IBLBlockInterfaceInternal.CanAdaptToEnvironment(bool isSupportedKhpVersion,
            Func<ILocationNavigator, string, object[], IMessageCell> logMessage)
        {
            var result = new List<Tuple<ICoreObject, int>>();
            // Both checks run before the result is judged, so the messages of both are logged.
            bool instancesAdaptable = ExternalTypeInstanceUpdater.CanAdaptToEnvironment(this, result, isSupportedKhpVersion, logMessage);
            bool referencesAdaptable = ExternalTypeReferenceUpdater.CanAdaptToEnvironment(this, result, isSupportedKhpVersion, logMessage);
            // The non-short-circuit & combines results already computed, so no check is skipped.
            if (!(instancesAdaptable & referencesAdaptable))
                return null;
            return result;
        }

        /// <summary>
        /// Validates the declaration in consistency mode inside a transaction and throws if the
        /// validation succeeds but leaves the interface without offsets.
        /// </summary>
        bool IBLBlockInterfaceInternal.AdaptToEnvironment()
        {
            DisallowBuildDuringInit();
            using (BlockInterfaceContext.RequireTransaction())
            {
                // Field set directly, so the setter's extension memory side effect doesn't run.
                m_MakeMode = MakeMode.Consistency;
                // Both true arguments go to ValidateDeclaration; only the OK result counts as
                // success.
                bool result = StorageManager.ValidateDeclaration(true, true) == Storage.ValidationResult.OK;
                m_MakeMode = MakeMode.None;
                // Treats success without offsets as a broken state and throws instead of returning
                // true.
                if (result && !HasOffsets)
                {
                    throw new BlockInterfaceException(this + ": offsets get lost during AdoptToEnvironment!  Must not happen.");
                }
                return result;
            }
        }

        /// <summary>
        /// Resolves a cross-reference uid first as a structural constant and then as a value-access
        /// path; null when neither knows it.
        /// </summary>
        ILocationNavigator IBLBlockInterfaceInternal.CreateLocationNavigator(int uid)
        {
            MemberProperty memberProps = MemberProperty.TypeUpToDate;
            // Structural constants keep the TypeUpToDate property for the navigator.
            string path = StorageManager.StructuralConstantManager.GetPathFromXRefUId(uid);
            if (path == null)
            {
                // The uid is cast to uint for the value-access lookup.
                path = ValueAccess.GetNavigationPathFromXRefUId((uint)uid);
                if (path == null)
                {
                    return null;
                }
                // Value-access paths navigate with the AddressAccess property instead.
                memberProps = MemberProperty.AddressAccess;
            }
            return CreateLocationNavigator.ToMember(CoreObject, new MemberID(path), memberProps);
        }

        /// <summary>
        /// Resets extension memory sizes with Recompile(false) for every block except instance DBs.
        /// </summary>
        public void ResetExtensionMemory()
        {
            // Instance DBs never reset their extension memory here.
            if (!IsInstanceDB)
            {
                StorageManager.GetExtensionMemoryManager(true)?.Recompile(false);
            }
        }

        /// <summary>
        /// The "is var" pattern always matches and only captures the manager, so the null check
        /// after it does the real test; any non-zero volatile or retain size counts as used.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IBLBlockInterfaceInternal.IsExtensionMemoryUsed => IsExtensionMemoryActive &&
                                                                RootPart?.Data.ExtensionMemory is var extMemMgr &&
                                                                extMemMgr != null &&
                                                                extMemMgr.IsActivated &&
                                                                (extMemMgr.UsedVolatileSize != 0 ||
                                                                 extMemMgr.UsedRetainSize != 0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsExtensionMemoryActive => Has(InterfaceState.ExtensionMemoryManager);

        /// <summary>
        /// Forwards to the shared NeedCompile check with the given flags.
        /// </summary>
        bool IBLBlockInterfaceInternal.NeedCompile(bool checkOnly, bool checkLibIDBSource)
        {
            return ModelHelper.NeedCompile(StorageManager, checkOnly, checkLibIDBSource);
        }

        bool IBLBlockInterfaceInternal.RestoreReferencedLibBlocks()
        {
            return StorageManager.ExternalTypeReferenceManager.CopyMissingLibElementsToProject();
        }

        /// <summary>
        /// Checks whether the IDB may access its source block; a found gap is reported to the data
        /// block's feedback context and stored as a TypeUpToDate error on the whole interface.
        /// </summary>
        bool IBlockInterfaceCompile.CanSourceOfIDBAccessed()
        {
            var checker = new UnitAccessChecker(BlockLogicObject);
            // Checked for the ConstantTemp section of the source block.
            var gap = checker.CheckUnitAccess(SourceBlockOfIDB, Section.ConstantTemp);
            if (gap != null)
            {
                // The cast assumes this is a data block; any other block logic object throws here.
                gap.AddTo(((IDataBlock)BlockLogicObject).FeedbackContext);

                // The error is written in its own transaction, separate from the feedback.
                using (Transaction())
                {
                    // The error is stored under this declaration's own MemberID, so it applies to
                    // the whole interface.
                    SetError(MemberID, MemberProperty.TypeUpToDate, gap);
                }
            }
            return gap == null;
        }

        /// <summary>
        /// Checks, and unless only checking, brings up to date the pending compile, comment and
        /// start-value work; false means the interface still needs a compile or validation failed,
        /// otherwise the result is HasOffsets.
        /// </summary>
        bool IBLBlockInterfaceInternal.VerifyInterface(
            bool checkOnly,
            bool checkOnlyDependentObjects,
            bool skipValueCheck)
        {
            // The blob generation caused a false NeedCheck of the interface.
            if (IsLibraryBlockOrIDB)
            {
                // Compile errors are already validated and value access values are already validated and checked.
                return true;
            }

            // The three pending-work flags are read once here and used in every check below.
            bool mayCompileInterface = Has(InterfaceState.CompileDirty);
            bool mayUpdateValues = Has(InterfaceState.NeedCommentCheck);
            // A pending offset rebuild of start values hides the start-value check, since the
            // rebuild handles the values.
            bool mayVerifyValues = Has(InterfaceState.NeedStartValueCheck)
               && !Has(InterfaceState.StartValuesOffsetRebuild);

            // In check-only mode any pending compile or comment work gives false, and so do
            // pending value checks unless skipValueCheck is set.
            if (checkOnly)
            {
                if (mayCompileInterface || mayUpdateValues)
                {
                    return false;
                }
                if (!skipValueCheck && mayVerifyValues)
                {
                    return false;
                }
            }

            // For up-to-date, know-how protected blocks checked only as dependents, pending flags
            // are cleared instead of acted upon, because their interface isn't recompiled here.
            if (checkOnlyDependentObjects
                && (mayCompileInterface || mayUpdateValues || mayVerifyValues)
                && IsKnowHowProtected
                && BlockLogicObject.BuildInfo.IsUpToDate)
            {
                // The comment check is always cleared; the other two only when their error lists
                // are empty.
                InterfaceState dependentState = InterfaceState.NeedCommentCheck;
                // The start-value check is cleared only when there are no AddressAccess errors.
                if (mayVerifyValues && GetErrors(MemberProperty.AddressAccess).Count == 0)
                {
                    dependentState |= InterfaceState.NeedStartValueCheck;
                }
                // The compile flag is cleared only when there are no TypeUpToDate errors.
                if (mayCompileInterface && GetErrors(MemberProperty.TypeUpToDate).Count == 0)
                {
                    dependentState |= InterfaceState.CompileDirty;
                }
                // The in-memory state and the root part's version data are both cleared, so they
                // stay in step.
                Set(dependentState, false);
                RootPart.VersionData.State &= ~dependentState;
            }

            // A block that still needs a compile always gives false, before any update is tried.
            if (ModelHelper.NeedCompile(StorageManager, checkOnly, false))
            {
                return false;
            }

            // Nothing more is done for check-only calls, dependent-only calls, or when nothing is
            // pending.
            if (checkOnly || checkOnlyDependentObjects || !(mayCompileInterface || mayUpdateValues || mayVerifyValues))
            {
                return HasOffsets;
            }

            // Two nested scopes: the declaration transaction and the block-interface transaction
            // both stay open for the updates below.
            using (Transaction())
            using (BlockInterfaceContext.RequireTransaction())
            {
                // Offset recalculation or a cross-unit rebuild is handled through the error store
                // instead of a direct compile.
                if (Has(InterfaceState.RecalculateOffsets)
                  || NeedsRebuildAll(BlockLogicObject.PLC))
                {
                    // Errors found here give false; the compile itself is left to
                    // BlockInterfaceBuilder.Update.
                    if (UpdateErrorStore())
                    {
                        return false; // no compile yet, will be done in BlockInterfaceBuilder.Update.
                    }
                    return HasOffsets;
                }

                // Any bit of the combined mask triggers the declaration validation.
                if (Has(InterfaceState.CompileDirty | InterfaceState.NeedCommentCheck))
                {
                    var p = new CompileResult(new ErrorCollection());
                    // A fresh result collects the messages; any message at all, not only errors,
                    // gives false.
                    GetBuilder().ValidateDeclaration(false, p, true);
                    if (p.Messages.Count != 0)
                    {
                        return false;
                    }
                    // Both flags are cleared only after a validation without messages.
                    Reset(InterfaceState.CompileDirty | InterfaceState.NeedCommentCheck);
                }
                if (Has(InterfaceState.NeedStartValueCheck))
                {
                    // Value validation may leave the flag set when it is cancelled.
                    ValueAccess.ValidateValues(null, false, false);
                    // A flag still set without a pending offset rebuild means the validation was
                    // cancelled, which gives false.
                    if (Has(InterfaceState.NeedStartValueCheck) && !Has(InterfaceState.StartValuesOffsetRebuild))
                    {
                        // Validation of values has been cancelled esp. in case of a InterfaceFreezed StandardDataBlock.
                        // For example: LIBSYM545167.
                        return false;
                    }
                }
                // After all updates, success depends only on whether offsets exist.
                return HasOffsets;
            }
        }

        /// <summary>
        /// True when the PLC's next build level is CrossUnit or higher.
        /// </summary>
        private static bool NeedsRebuildAll(VELVOTROInfo plcInfo)
        {
            return ProgramInformation.GetNextBuildLevel(plcInfo) >= BuildLevel.CrossUnit;
        }

        /// <summary>
        /// Sets the make mode through the setter after the bulk-mode check, and optionally resets
        /// extension memory.
        /// </summary>
        void IBLBlockInterfaceInternal.PrepareCompile(MakeMode makeMode,
            bool resetExtensionMemory)
        {
            DisallowBuildDuringInit();
            MakeMode = makeMode;
            if (resetExtensionMemory)
            {
                ResetExtensionMemory();
            }
        }

        /// <summary>
        /// Revalidates external types of an offline interface and reports whether the interface was
        /// modified; this covers snapshots, runtime ids, library elements, consistency and
        /// error-store updates.
        /// </summary>
        bool IBLBlockInterface.RevalidateExternalTypes()
        {
            // Online declarations always return false before any check runs.
            if (!IsScopeOffline)
                return false; // editor errors are not valid for instanceDB (e.g. online block compiled to project "C2016")

            DisallowBuildDuringInit();
            using (BlockInterfaceContext.RequireTransaction())
            {
                var storageManager = StorageManager;
                // Computed before the master-copy repair, which may cancel it.
                bool needsRelinking = Has(InterfaceState.RecalculateOffsets)
                  || NeedsRebuildAll(BlockLogicObject.PLC);
                VerifyIDBRootPart();

                // A repair already changed the model, so no relinking is done afterwards.
                if (RepairInstanceOfMasterCopy())
                {
                    // do not set interface dirty in case of repair.
                    needsRelinking = false;
                }

                bool interfaceModified;
                // Removing an inconsistent snapshot counts as modifying the interface and is
                // reported with a feedback message naming the block.
                bool interfaceDirty = storageManager
                    .GetSnapshotValueProvider()
                    .TryRemoveInconsistentSnapshot();
                if (interfaceDirty)
                {
                    var feedback = new BlockInterfaceFeedback(WorkingContext);
                    feedback.LogMessage(Definitions.Feedback.MsgSnapshotDeleted, new[] { Name }, null);
                }
                // The single | makes CheckRuntimeIdChanges run even when a snapshot was already
                // removed.
                interfaceModified =  interfaceDirty |
                                    CheckRuntimeIdChanges();

                // Library IDBs, except technological DBs, only refresh their source data and
                // consistency checker.
                if (IsInstanceDB  && IsLibraryBlockOrIDB && !CoreObject.IsTypeOf(TechnologicalDataBlockData.FullName))
                {
                    // refresh cached source data (needed in slave mode).
                    BlockInterfaceBuilder.ValidateSourceBlockOfIDB(this, null);
                    storageManager.RefreshConsistencyChecker();
                }
                else
                {
                    // An IDB without a source block is left for a later step and skips the library
                    // copy and the consistency update.
                    bool externalTypesAreMissing = IsInstanceDB
                        && SourceBlockOfIDB == null;

                    // Missing external types will be recognized and possibly repaired in PocketPLC.
                    // Do not try it here since it is way too early and something might be wrong
                    // (external types missing, plc-block uncompiled, interface unresolved, ...)
                    if (!externalTypesAreMissing)
                    {
                        // Set by CopyMissingLibElementsToProject and added to interfaceModified
                        // below.
                        bool typelibDirty;
                        // even libs might need this update, but the easiest check is to see, if it
                        // is an interface of a type object at this point (compile can add types instances only)
                        using (OpenSplTransaction())
                        {
                            // Missing library elements are copied into the project inside their
                            // own transaction.
                            InterfaceModelHelper.CopyMissingLibElementsToProject(
                                storageManager.Block, out typelibDirty, false);
                        }

                        using (Declaration.Transaction())
                        {
                            // The checker is fetched with true; when it exists, dependencies are
                            // refreshed first and named value types checked second.
                            IConsistencyInfoInternal consistCheck = (IConsistencyInfoInternal) storageManager
                                .GetConsistencyChecker(true);
                            if (consistCheck != null)
                            {
                                consistCheck.OnDependenciesChanged(false);
                            }
                            if (consistCheck != null)
                            {
                                consistCheck.CheckNamedValueTypes();
                            }
                            // A dirty root part or typelib both count as interface modifications.
                            interfaceModified |= RootPart.IsDirty | typelibDirty;
                        }
                    }
                }

                // Library blocks and IDBs stop here, before the protection and error-store
                // handling.
                if (IsLibraryBlockOrIDB)
                {
                    return interfaceModified;
                }

                // Know-how protected blocks skip external checks and error-store updates.
                if (IsKnowHowProtected)
                {
                    // An unchanged protected block clears a pending offset recalculation, which
                    // this block can't carry out.
                    if (Has(InterfaceState.RecalculateOffsets)
                        && BlockLogicObject.CurrentChangeState == ChangeState.NotChanged)
                        Reset(InterfaceState.RecalculateOffsets); // reset just set flag (LIBSYM255779)
                }
                else
                {
                    // Initial external checks run only with a view context and never for instance
                    // DBs.
                    if(storageManager.ViewContext != null && !IsInstanceDB)
                        interfaceModified |= storageManager.ExternalTypeInstanceManager.InitialExternalChecks(false);
                    // "needsRelinking": avoid duplicated error messages and additional crosslinker-makes.
                    if (needsRelinking)
                    {
                        // Relinking updates the error store, which may add to the modification
                        // result.
                        interfaceModified |= UpdateErrorStore();
                    }
                }
                GC.KeepAlive(storageManager);
                return interfaceModified;
            }
        }

        /// <summary>
        /// Runs precompile and postcompile checks (except for IDBs), clears the handled state
        /// flags, validates values, and returns true when errors remain, after stamping
        /// InterfaceModified.
        /// </summary>
        public bool UpdateErrorStore(bool updateExternals = false)
        {
            using (Transaction())
            {
                // Default mask of flags to clear; it is kept for instance DBs and replaced for all
                // others.
                var stateToReset = InterfaceState.RecalculateExtensionMemory
                    | InterfaceState.RecalculateOffsets
                    | InterfaceState.NeedCommentCheck
                    | InterfaceState.CompileDirty;
                // Only non-IDB blocks run the compile checks themselves.
                if (!IsInstanceDB)
                {
                    var validationResult = new CompileResult(new ErrorCollection());
                    var builder = GetBuilder();
                    // updateExternals is passed on, so external types are updated during the
                    // checks only when asked.
                    builder.PreCompileChecks(true, validationResult, updateExternals);
                    builder.PostCompileChecks(validationResult);
                    // FB-Changed does not cause a structural change. Thus the LanguageLevel stays. This can cause a bad
                    // false-positive validation (e.g. PartSpecificSize of FB is incorrectly validated to 0).
                    // See: C621781 (also see: C1239899)
                    stateToReset = InterfaceState.RecalculateOffsets;
                }
                else if (HasOffsets && ConsistencyInfoHelper.HasSameInterfaceModified(StorageManager, SourceBlockOfIDB))
                {
                    // An IDB with offsets whose interface-modified time matches its source also
                    // clears LanguageLevelValidation.
                    stateToReset |= InterfaceState.LanguageLevelValidation;
                }

                // Example: for a non-IDB only RecalculateOffsets is cleared; for a matching IDB
                // all four default flags plus LanguageLevelValidation are cleared.
                Reset(stateToReset);
                // Values are validated after the flags are cleared, so the validation sees the
                // updated state.
                ValueAccess.ValidateValues(null, false, false);
                // A missing error store, or an empty one, counts as no errors.
                if (HasErrorStore && ErrorStore.Count != 0)
                {
                    // Stamping InterfaceModified tells dependents that the interface state
                    // changed.
                    UpdateTimeStamps(Timestamps.InterfaceModified);

                    return true;
                }
            }
            return false;
        }

        // This partly repairs 'instanceDb.MasterCopy' timestamp error.
        internal bool RepairInstanceOfMasterCopy()
        {
            // Repairs only non-IDB interfaces with a pending language-level validation; everything
            // else returns false without changes.
            if (IsInstanceDB || !Has(InterfaceState.LanguageLevelValidation))
            {
                return false;
            }
            // No need to update ObjectState: "block does not need compile" is displayed anyway.
            return StorageManager.ExternalTypeInstanceManager.RemoveUsagesAndReferencesToMissingExternalParts();
        }


        /// <summary>
        /// Adapts various internal states if this object comes from a copy operation and was freezed before.<para/>
        /// Recalculates the offsets if the offset state is flagged to be dirty.<para/>
        /// Updates external type instances if the unit access validation has been dropped.
        /// </summary>
        /// <returns>The representing partXmlRoot.</returns>
        public IXmlPartRoot AdaptPlcFamilyAfterCopy()
        {
            // Brings the interface context in line with the current PLC settings after a copy;
            // library elements only clear flags, and other blocks update their context only when
            // it actually differs.
            IXmlPartRoot root = RootPart;
            // Library blocks and IDBs clear all four flags and keep their context unchanged.
            if (IsLibraryBlockOrIDB)
            {
                // Library blocks are short living. IDB interface is valid after the file was moved to the project.
                Reset(InterfaceState.LanguageLevelValidation
                      | InterfaceState.RecalculateExtensionMemory
                      | InterfaceState.NeedCommentCheck
                      | InterfaceState.CompileDirty);
                return root;
            }
            // Source of IDB is checked later in PocketPLC.
            // See: BlockInterfaceBuilder.ValidateBlockType

            bool invalidOffsets1200V3 = false;
            // Without a pending validation, only a function block (not an IDB) whose offset style
            // disagrees with the target still needs work.
            if (!Has(InterfaceState.LanguageLevelValidation))
            {
                // Reading Features here may trigger the lazy evaluation of the feature bits.
                invalidOffsets1200V3 = (BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.FunctionBlock)
                    && !IsInstanceDB
                    && !(root.Has(InterfaceContext.PlcLanguage4)
                         == Features.GenerateOffsets1200V3);
                // Reset the flag not before the above check.
                if (!invalidOffsets1200V3)
                {
                    // Nothing to adapt when the offset style already matches.
                    return root;
                }
                // Not query instance and MasterCopy info here -- The block is possibly unacknowledged.
                // For example see DB8 in: "ValueAccessNoSymbolAccessTest.CRR186897".
            }

            // Runs before the flags are cleared, because the repair depends on
            // LanguageLevelValidation being set.
            RepairInstanceOfMasterCopy();
            // Instance DBs clear four flags; every other block clears LanguageLevelValidation
            // alone.
            var removeState = IsInstanceDB
                ? InterfaceState.LanguageLevelValidation
                  | InterfaceState.RecalculateExtensionMemory
                  | InterfaceState.NeedCommentCheck
                  | InterfaceState.CompileDirty
                : InterfaceState.LanguageLevelValidation;
            // Cleared before the context comparison, so an early return below leaves the flags
            // cleared.
            Reset(removeState);

            // The new context comes from the service provider's current settings.
            InterfaceContext context = ServiceProvider.GetContext(this);
            InterfaceContext oldContext = root.VersionData.Context;
            // Three flags of the old context are carried over whether the new settings contain
            // them or not; example: an old FailSafe flag stays set in the new context.
            context |= oldContext
                & (InterfaceContext.OneUnitMemberAccessError    // Compile interdependencies: LIBSYM163312
                   | InterfaceContext.FailSafe
                   | InterfaceContext.InvalidSourceBlock);
            // When the merged context equals the old one, nothing else changes.
            if (oldContext == context)
            {
                return root; // Nothing to do, the context is actual
            }

            // An IDB with a changed context resets its offsets and sets the flag again, so the
            // builder finishes the work later.
            if (IsInstanceDB)
            {
                // MDB recompiled into PRJ: These interface states will be set anyway in BlockInterfaceBuilder.Update()
                StorageManager.ResetOffsets();
                Set(InterfaceState.LanguageLevelValidation, true);
                return root;
            }

            // Protected blocks also defer the work by setting the flag again instead of updating
            // the context.
            if (IsKnowHowProtected)
            {
                // Adjust ExtensionMemoryManager in BlockInterfaceBuilder.Update()
                Set(InterfaceState.LanguageLevelValidation, true);
                return root;
            }

            // Only unprotected, non-IDB blocks with a changed context reach the full update.
            UpdateContext(root, context, oldContext, invalidOffsets1200V3);
            return root;
        }

        /// <summary>
        /// base context determination on compiler settings and make dependent flags
        /// </summary>
        private void UpdateContext(IXmlPartRoot root, InterfaceContext context,
            InterfaceContext prevContext, bool invalidOffsets1200V3)
        {
            // The new context is applied to the declaration first, then stored in the root part.
            InitFromContext(context, true);
            // Fetches a free version element before the root part's context is changed.
            VersionElementWorkflowHandler.GetFreeVersionElement(StorageManager, null, false);

            // The root part gets the merged context, and its member context follows the
            // PlcLanguage3 flag.
            root.VersionData.Context = context;
            // Example: a context with PlcLanguage3 sets the member context to classic; one without
            // it clears that.
            root.MemberContext.SetClassicPLC(context.Has(InterfaceContext.PlcLanguage3));
            root.MemberContext.UpdateFixedRemanence();
            // XOR leaves only the flags that changed; example: previous PlcLanguage3 and new
            // PlcLanguage2 gives PlcLanguage3 | PlcLanguage2.
            InterfaceContext changedContextFlags = prevContext ^ context;
            // A change in PlcLanguage4 or PlcLanguage5 invalidates the extension memory and the
            // offsets.
            if (changedContextFlags.HasAny(InterfaceContext.PlcLanguage4 | InterfaceContext.PlcLanguage5))
            {
                // Compile flag is needed to keep changes after consecutive upgrade() calls; set for better debugging.
                CompileState |= InterfaceState.RecalculateExtensionMemory;
                root.VersionData.State |= InterfaceState.RecalculateExtensionMemory;
                BlockTimestamps.OffsetsValid = false;
                RefreshOffsetsFlag();
            }
            // A change in the PlcLanguage3 flag forces a runtime-id check even without a pending
            // validation.
            if (changedContextFlags.Has(InterfaceContext.PlcLanguage3))
            {
                CheckRuntimeIdChanges(forceCheck: true);
            }
            // Targets without extension memory support lose the ExtensionMemoryManager state.
            if (!Features.SupportsExtensionMemory(false))
            {
                Set(InterfaceState.ExtensionMemoryManager, false);
            }
            // Invalid offsets of the older offset style, or a switch from PlcLanguage3 to
            // PlcLanguage2, stamp the runtime-id, structure, offset and compatibility timestamps.
            if (invalidOffsets1200V3
            || ((prevContext.Has(InterfaceContext.PlcLanguage3) && context.Has(InterfaceContext.PlcLanguage2))))
            {
                UpdateTimeStamps(Timestamps.RuntimeIdModified
                    | Timestamps.StructModified
                    | Timestamps.OffsetsModified
                    | Timestamps.ClassicPlcCompatible);
            }
        }

        /// <summary>
        /// Creates or drops the struct RId slots of the root part when they don't fit the PLC kind,
        /// and updates the affected members; returns true only when the slots were changed.
        /// </summary>
        internal bool CheckRuntimeIdChanges(bool forceCheck = false)
        {
            // IDBs, library blocks and protected blocks never change RIds here, and neither do
            // blocks without a pending validation unless the check is forced.
            if (IsInstanceDB
                || IsLibraryBlockOrIDB
                || (!Has(InterfaceState.LanguageLevelValidation)
                    && !forceCheck)
                || IsKnowHowProtected)
            {
                return false;
            }
            // Read once so that the slot decision and the member loop below use the same value.
            bool isClassicPLC = IsClassicPLC;
            IXmlPartRoot root = RootPart;
            // The root data must be loaded before its slots are read.
            root.Load(false);
            // Classic PLCs have no slots and others have them; example: a classic PLC with null
            // slots gives true == true and returns early.
            if ((root.Data.StructRIdSlots == null) == isClassicPLC)
            {
                // Early return: No data update needed but DB 'root.VersionData.Context'.
                // Code executes too frequently, do not update timestamps.
                AdaptPlcFamilyAfterCopy();
                return false;
            }

            // Slot changes and member updates share one transaction.
            using (Transaction())
            {
                // Slots are dropped for classic PLCs and created empty for others, and the root is
                // marked dirty.
                root.Data.StructRIdSlots = isClassicPLC
                    ? null
                    : new RIdSlots();
                root.SetDirty(true);
                AdaptPlcFamilyAfterCopy();

                // True only when neither simplified array allocation nor a classic PLC applies;
                // only then do struct arrays get their own struct RId.
                bool arity1IsSlotTypeSimplif = !(Features.SimplifiedArrayRIdAllocation | isClassicPLC);

                // Walks all members except the root and the return value.
                IMemberStructuralView view = CreateStructuralView(ViewElements.All & ~(ViewElements.Root | ViewElements.Return));
                foreach (IMember member in MemberUtilities.RecursiveAll<IMember>(view, null))
                {
                    ITypeData typeData = member.TypeData;
                    // Plain structs always get a new struct RId; struct arrays only when the flag
                    // above is true.
                    if (typeData.IsPlainStruct() || (typeData.Kind == TypeDataKind.Struct && typeData.IsArray
                        && arity1IsSlotTypeSimplif))
                    {
                        IXmlPartLine xmlMember = Utilities.GetLine(member);
                        // The part that holds the member is marked dirty so its new RId is saved.
                        xmlMember.TypeData.UpdateStructRId(root);
                        xmlMember.ContainingPart.SetDirty(true);

                        // Every updated member gets a structural timestamp change for its own
                        // section.
                        UpdateTimeStamps(DeclarationChanges.Structural, xmlMember.Section, xmlMember, true);
                    }
                    else if (typeData.IsAnyString)
                    {
                        // Strings get a structural timestamp change but no RId update.
                        IXmlPartLine xmlMember = Utilities.GetLine(member);
                        UpdateTimeStamps(DeclarationChanges.Structural, xmlMember.Section, xmlMember, true);
                    }
                }
                // Reaching this point means the slots changed, so true is returned.
                return true;
            }
        }

        /// <summary>
        /// Updates the offset storage in a transaction and returns true when the update produced no
        /// errors.
        /// </summary>
        bool IBLBlockInterface.CalculateOffsets()
        {
            DisallowBuildDuringInit();
            using (BlockInterfaceContext.RequireTransaction())
            {
                IStorageManager storageManager = StorageManager;
                // A missing root part gives false without any update.
                if (storageManager.Root == null)
                {
                    return false; // Error in DB.
                }
                // A normal update, not a rebuild, of the offset storage only.
                ICompileMessageCollection messages = Update(MemberProperty.OffsetStorage, false);
                GC.KeepAlive(storageManager);
                // Warnings don't count; only errors make the result false.
                return !messages.HasErrors;
            }
        }

        /// <summary>
        /// Invalidates the offsets and raises an offsets-changed event, unless the block is
        /// know-how protected with active extension memory.
        /// </summary>
        void IBLBlockInterfaceInternal.ResetOffsets()
        {
            // For those protected blocks the offset storage is left as it is.
            if (IsExtensionMemoryActive && BlockLogicObject.ObjectState.ProtectionLevel == ProtectionLevel.KnowHowProtect)
            {
                // Skip invalidation of offsetStorage for KHP blocks.
                return;
            }

            // Non-IDB blocks also flag their extension memory for recalculation.
            if (!IsInstanceDB)
            {
                Set(InterfaceState.RecalculateExtensionMemory, true);
            }
            // The state reset comes first, then the timestamps, and the event goes out last.
            ResetOffsetState();
            BlockTimestamps.OffsetsValid = false;
            // The event is raised as an external modification.
            EventBroker.RaiseOffsetsChangedEvent(EventCause.OnExternalModification);
        }

        /// <summary>
        /// Calls the IBLBlockInterfaceInternal version, so both interfaces behave the same.
        /// </summary>
        void IDeclaration.ResetOffsets()
        {
            ((IBLBlockInterfaceInternal)this).ResetOffsets();
        }

        /// <summary>
        /// ownInterface -> is invalidated (DB-timestamps modified).<para/>
        /// externInterface -> is Freezed/DeleteProtected.
        /// </summary>
        public void ResetOffsetsDuringCopy()  // see BlockAccessHelper.ConvertBlock()
        {
            // TryGetAttributeSet may give no make data; the skip check and the later assignment
            // both use it.
            var makeData = CoreObject.TryGetAttributeSet<IMakeData>();
            // A user type copied with any pending state flag keeps its offsets.
            if (CoreObject.IsExactTypeOf(UserTypeData.TypeId)
             && makeData.InterfaceState.Has(
                    InterfaceState.LanguageLevelValidation
                    | InterfaceState.RecalculateOffsets
                    | InterfaceState.NeedStartValueCheck
                    | InterfaceState.NeedCommentCheck
                    | InterfaceState.CompileDirty
                ))
            {
                // Skip reset of user blocks coming from copy operations: LIBSYM272605, Regress.LIBSYM52128.
                // State might not be fully actual - some file types do not set the state at all.
                // Library elements SourceOffsetsNotUpToDate are set to be recompiled in BlockInterfaceBuilder.
                return;
            }
            // All other blocks lose their valid offsets and get the undo manager loaded.
            makeData.OffsetsValid = false;
            LoadUndoManager();  // Required for float type window.
            // IDBs only set LanguageLevelValidation and leave the other flags to later steps.
            if (IsInstanceDB)
            {
                // Single IDB root part gets assigned later.
                Set(InterfaceState.LanguageLevelValidation, true);
            }
            else
            {
                // Other blocks set all six flags, so the next compile redoes every step.
                Set(InterfaceState.LanguageLevelValidation
                  | InterfaceState.RecalculateExtensionMemory
                  | InterfaceState.RecalculateOffsets
                  | InterfaceState.NeedStartValueCheck
                  | InterfaceState.NeedCommentCheck
                  | InterfaceState.CompileDirty,
                    true);
                // The new compile state is also written to the root part's version data when one
                // exists.
                if (RootPart != null)
                {
                    RootPart.VersionData.State = CompileState;
                }
            }
            // Storage offsets are reset last, after the state flags are set.
            StorageManager.ResetOffsets();
        }

        public bool AdaptIdents(IList<OperandUpdateInfo> operandUpdateInfos)
        {
            // Applies the operand updates to the storage and returns its result.
            return StorageManager.AdaptIdents(operandUpdateInfos);
        }

        /// <summary>
        /// A non-bulk update of the given properties, with rebuild passed through.
        /// </summary>
        public ICompileMessageCollection Update(MemberProperty whatToUpdate, bool rebuild = false)
        {
            return GetBuilder().Update(whatToUpdate, rebuild, false);
        }

        /// <summary>
        /// Validates types through a new builder each call.
        /// </summary>
        public ICompileMessageCollection ValidateTypes(bool rebuild, bool resetErrors)
        {
            return GetBuilder().ValidateTypes(rebuild, resetErrors);
        }

        /// <summary>
        /// Each call returns a new builder; system-library creation is checked before the PLC kind,
        /// so classic PLCs still get the plus builder while that mode is active.
        /// </summary>
        [DebuggerStepThrough]
        internal BlockInterfaceBuilder GetBuilder()
        {
            var builderService = new BlockInterfaceBuilderService(this);
            // In system-library mode the plus builder gets false as its second argument.
            if (BlockInterfaceContext.IsCreateSysLibActive)
            {
                return new PlusBlockInterfaceBuilder(builderService, false);
            }
            // Classic PLCs use their own builder outside system-library mode.
            if (IsClassicPLC)
            {
                return new ClassicBlockInterfaceBuilder(builderService);
            }
            // Every other target uses the plus builder with true.
            return new PlusBlockInterfaceBuilder(builderService, true);
        }

        /// <summary>
        /// The storage manager serves as the lock object.
        /// </summary>
        object IBLBlockInterfaceInternal.GetStorageLocker()
        {
            return StorageManager; // is never disposed/reused.
        }

        /// <summary>
        /// Checks via Utilities.CheckBulkMode whether a build is allowed at this time.
        /// </summary>
        private void DisallowBuildDuringInit()
        {
            Utilities.CheckBulkMode(this);
        }

        /// <summary>
        /// Relinks the IDB root part to its source's root part; null when InterfaceModified did not
        /// change, otherwise the result of generating new data blobs.
        /// </summary>
        CompileResult IBLBlockInterfaceInternal.UpdateSourceOfIDB()
        {
            IStorageManager storageManager = StorageManager;
            // Captured before the relink for the comparison below.
            DateTime oldStructureModified = storageManager.Root.VersionData.InterfaceModified;
            // The root part of the source block becomes the new linked root.
            storageManager.RelinkIDBRootPart(
                InterfaceModelHelper.GetRootPart(SourceBlockOfIDB));
            // An unchanged timestamp means the relink changed nothing, and no blobs are generated.
            if (oldStructureModified == storageManager.Root.VersionData.InterfaceModified)
            {
                return null;
            }
            var result = new CompileResult(new ErrorCollection());
            // Blobs are generated only after an actual interface change.
            DBBlobGenerator.GenerateDataBlobs(this, result, true);
            GC.KeepAlive(storageManager);
            return result;
        }

        /// <summary>
        /// Throws for null library data before the copy is started.
        /// </summary>
        IIECPLObject IBLBlockInterfaceInternal.CopyLibElementWithTypeGuidToProject(IInterfaceLibraryData libData)
        {
            if (libData == null)
            {
                throw new ArgumentNullException("libData");
            }

            return RootPart.ExternalTypeInstanceManager.CopyLibElementWithTypeGuidToProject(libData);
        }

        /// <summary>
        /// Splits online binaries into initial values and snapshots; it always returns true, even
        /// when both binaries are null.
        /// </summary>
        bool IBlockInterfaceOnlineBinary.DissectOnlineBinary(OnlineBinary initialData,
            OnlineBinary actualData, bool writeInitialData)
        {
            // UnlockReadonly allows writing values into read-only interfaces for the duration of
            // the call.
            using (BlockInterfaceContext.RequireTransaction())
            using (UnlockReadonly())
            {
                IStorageManager storageManager = StorageManager;
                // Initial values are written only when asked and when data exist.
                if ((initialData != null) && writeInitialData)
                {
                    ValueAccess.UpdateIFRValuesFromOnlineBlob(initialData);
                }
                // Plus PLCs that keep the block in load memory only store the initial data as the
                // snapshot and ignore actualData.
                if (IsPlusPLC && Declaration.OnlyStoreInLoadMemory())
                {
                    // Nothing is stored when there are no initial data.
                    if (initialData != null)
                        SnapshotDataProvider.StoreSnapshot(CoreObject, initialData);
                    return true;
                }
                // All other blocks store the actual data as the snapshot.
                if (actualData != null)
                {
                    SnapshotDataProvider.StoreSnapshot(CoreObject, actualData);
                    // Classic PLCs also copy the snapshot values into the value access.
                    if (IsClassicPLC)
                    {
                        ValueAccess.FillFromOnlineValues(storageManager.GetSnapshotValueProvider());
                    }
                }
                // Reached even when actualData is null, so the method always returns true.
                return true;
            }
        }

        /// <summary>
        /// Passes a block rename on to the version element, the fingerprint and the return-value or
        /// THIS member, using the old name from the root data; on undo the old name is not looked
        /// up.
        /// </summary>
        void IBLBlockInterfaceInternal.NotifyNameChanged(bool undo)
        {
            ICoreObject rootPart = InterfaceModelHelper.GetRootPart(CoreObject);
            // Frozen or library-environment roots are not updated.
            if (!CanUpdateRoot(rootPart))
            {
                return;
            }
            string oldBlockName = null;
            bool namespaceRelevantNameChanged = false;
            // Only a real rename reads the old name and adapts the version element name.
            if (!undo)
            {
                //Get old block name from header (<-AttributeSetObservation) and determine if namespace relevant.
                (oldBlockName, namespaceRelevantNameChanged) = GetOldEntityNameAndNamespaceRelevantChange(rootPart);

                // The version element name is adapted after the old name has been read from the
                // root data.
                VersionElementWorkflowHandler.AdaptVersionElementName(this, rootPart);
            }
            // The fingerprint is invalidated only when the namespace part of the name changed.
            if (namespaceRelevantNameChanged)
            {
                InvalidateFingerprintAfterNamespaceChanged();
            }
            
            // Without a view context no change events are raised.
            if (StorageManager.ViewContext == null)
            {
                // Only real functions reset the declaration cache; other blocks just return.
                if (BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.Function && BlockType == BlockClass.Function)
                {
                    // Keep "ConstantOffsetBaseError" errors of undo'ed operations out of the error store.
                    ResetSymbolDeclarationCache();
                }
                return;
            }

            // The undo scope is opened only for undo; a null resource in a using statement is
            // allowed and disposes nothing.
            using (undo ? BlockInterfaceContext.InsideUndo() : null)
            using (Transaction())
            {
                // The cause tells listeners whether the change comes from undo.
                var cause = undo ? EventCause.OnUndo : EventCause.OnExternalModification;
                //Notify dependents
                ChangedEventArgsEx entryParams;
                // Members using external types are notified before the name event.
                if (namespaceRelevantNameChanged)
                {
                    NotifyNamespaceChangedToMembersIfNecessary(cause);
                }
                // Only functions and array DBs rename a member; every other family returns without
                // an event.
                switch (BlockTypeFamily)
                {
                    case DOLInternal.Block.BlockTypeFamily.Function:
                        {
                            // A function without a return value line raises no event.
                            ILine retValChild = Utilities.GetRetValLine(this);
                            if (retValChild == null)
                            {
                                return;
                            }
                            // The return value moves from the old name, or "Ret_Val" when no old
                            // name is known (as on undo), to the new entity name.
                            entryParams = new ChangedEventArgsEx(
                                this, retValChild.MemberID, MemberProperty.Name, cause, oldBlockName ?? "Ret_Val", ((INamespaceInfo)this).EntityName);
                        }
                        break;
                    case DOLInternal.Block.BlockTypeFamily.ArraySpecificInstance:
                        {
                            // The last line of an array DB is renamed from "THIS" to the entity
                            // name.
                            ILine themeChild = Lines[Lines.Count - 1];
                            entryParams = new ChangedEventArgsEx(
                                this, themeChild.MemberID, MemberProperty.Name, cause, "THIS", ((INamespaceInfo)this).EntityName);
                            break;
                        }
                    // Other families leave entryParams unassigned and return here.
                    default:
                        return;
                }
                // One change event is raised for the renamed member.
                EventBroker.RaiseChangedEvent(entryParams);
            }
        }

        /// <summary>
        /// Invalidates the interface fingerprint when non-library types or named value types are
        /// used, since their names depend on the namespace.
        /// </summary>
        private void InvalidateFingerprintAfterNamespaceChanged()
        {
            // There are no usages and project types do not reference independent or tioa libs -> return
            if (!StorageManager.ExternalTypeInstanceManager.ExternalTypes.Any(a => a.LibRef == null)
                && !StorageManager.ExternalTypeReferenceManager.ExternalTypes.Any(a => a.LibRef == null)
                && !StorageManager.NamedValueTypeManager.NamedValueTypeInstances.Any())
            {
                return;
            }

            // A missing fingerprint container is skipped through the null-conditional call.
            IFingerprintContainer fingerprintContainer = Utilities.GetFingerprintContainer(this);
            fingerprintContainer?.InvalidateFingerprint(FingerprintId.Interface);
        }

        /// <summary>
        /// Returns the old name to report and whether the namespace part changed, comparing the
        /// stored full name with the current namespace info.
        /// </summary>
        private (string OldBlockName, bool NamespaceRelevantNameChange) GetOldEntityNameAndNamespaceRelevantChange(ICoreObject root)
        {
            //Get old block name from header (<-AttributeSetObservation) and determine if namespace relevant.
            IInterfaceVersionData rootData = InterfaceModelHelper.GetRootData(root);
            // The old full name comes from the root's version data.
            var oldFqn = rootData.BlockName;
            INamespaceInfo actualNameSpaceInfo = this;
            // Without an old namespace the full name is the old name, and the change counts when a
            // namespace now exists.
            if (!rootData.HasNamespace)
            {
                return (oldFqn, actualNameSpaceInfo.HasNamespace);
            }
            // The old full name is split, and only the old entity name is kept.
            NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(oldFqn, out string oldEntityName, out string _);
            // Removing the namespace is always a relevant change.
            if (!actualNameSpaceInfo.HasNamespace)
            {
                return (oldEntityName, true);
            }
            // check for namespace relevant changes (e.g. added, removed, changed namespace)
            // EntityName can be equal or different due to "GetLinkedDependents"
            bool namespaceRelevantNameChange = oldFqn != actualNameSpaceInfo.FullyQualifiedName // no old namespace exists.
                                               && oldEntityName == actualNameSpaceInfo.EntityName; // The changed InstanceDB name is the old entity name.

            // Example: same entity name "Motor" but different full names gives ("Motor", true); a
            // different entity name gives false.
            return (oldEntityName, namespaceRelevantNameChange);
        }

        /// <summary>
        /// Notifies instance usages, then reference usages, then named value type usages.
        /// </summary>
        private void NotifyNamespaceChangedToMembersIfNecessary(EventCause cause)
        {
            IList<IExternalType> globalExternalTypes = StorageManager.ExternalTypeInstanceManager.ExternalTypes;
            NotifyNamespaceChangedToMembersWithExternalTypesIfNecessary(globalExternalTypes, cause);
            globalExternalTypes = StorageManager.ExternalTypeReferenceManager.ExternalTypes;
            NotifyNamespaceChangedToMembersWithExternalTypesIfNecessary(globalExternalTypes, cause);
            NotifyNamespaceChangedToMembersWithNamedValueTypesIfNecessary(cause);
        }

        /// <summary>
        /// Library types are skipped; every usage of other types gets a TypeUpToDate change event.
        /// </summary>
        private void NotifyNamespaceChangedToMembersWithExternalTypesIfNecessary(IList<IExternalType> externalTypes, EventCause cause)
        {
            foreach (IExternalType externalType in externalTypes)
            {
                // Types with a library reference keep their name.
                if (externalType.LibRef != null)
                {
                    continue;
                }

                foreach (Usage usage in externalType.Usages)
                {
                    // One event per usage, all with the same cause.
                    EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(
                        this, usage.MemberID, MemberProperty.TypeUpToDate, cause));
                }
            }
        }

        /// <summary>
        /// Flattens the usages of all named value type instances and raises one TypeUpToDate event
        /// for each.
        /// </summary>
        private void NotifyNamespaceChangedToMembersWithNamedValueTypesIfNecessary(EventCause cause)
        {
            foreach (KeyValuePair<MemberID, CrossRefLocation> usage in StorageManager.NamedValueTypeManager.NamedValueTypeInstances.SelectMany(a => a.Usages))
            {
                EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(
                    this, usage.Key, MemberProperty.TypeUpToDate, cause));
            }
        }

        /// <summary>
        /// A root may be updated when it exists, is not frozen (except for IDBs), and the block is
        /// outside the library environment.
        /// </summary>
        private bool CanUpdateRoot(ICoreObject root)
        {
            if (root == null)
            {
                return false;
            }
            // Reads the frozen flag from the root context.
            InterfaceContext rootContext = InterfaceModelHelper.GetRootContext(root);
            bool isFreezed = rootContext.Has(InterfaceContext.InterfaceFreezed);
            // Example: a frozen root of an IDB outside the library gives true; a frozen root of a
            // global DB gives false.
            return (!isFreezed || IsInstanceDB) && !CoreObject.IsInsideLibaryEnvironment();
        }

        /// <summary>
        /// Writes the block RID derived from the block into the root data after a block number
        /// change; constant roots need a writable version element first.
        /// </summary>
        void IBLBlockInterfaceInternal.NotifyNumberChanged()
        {
            var root = InterfaceModelHelper.GetRootPart(CoreObject);
            if (root == null)
            {
                return;
            }

            // Constant roots must be updatable and may be replaced by a free version element.
            if (root.GetCoreAttributes().IsConstant)
            {
                if (!CanUpdateRoot(root))
                {
                    return;
                }
                // Non-IDB blocks switch to a free version element, except classic global blocks
                // that already have a user root part.
                if (!IsInstanceDB)
                {
                    if (BlockTypeFamily != DOLInternal.Block.BlockTypeFamily.Global ||
                        !IsClassicPLC || InterfaceModelHelper.GetUserRootPart(CoreObject) == null)
                    {
                        // The free version element replaces root as the target of the write below.
                        root = VersionElementWorkflowHandler.GetFreeVersionElement(StorageManager, null, false);
                    }
                }
            }

            // Non-constant roots are written directly.
            var rootData = InterfaceModelHelper.GetRootData(root);
            // The RID is derived from the block logic object, the same way TypeRId does it.
            rootData.BlockRID = (uint)RIdCreationHelper.CreateRidFromBlock(BlockLogicObject);
        }

        /// <summary>
        /// Applies a symbolic access change: it adapts the PLC context if needed, switches the
        /// access mode, and checks types for blocks other than instance DBs.
        /// </summary>
        void IBLBlockInterfaceInternal.NotifySymbolicAccessChanged()
        {
            var root = InterfaceModelHelper.GetRootPart(CoreObject);
            if(root == null)
                return;
            // All steps run in one block-interface transaction.
            using (BlockInterfaceContext.RequireTransaction())
            {
                // A pending validation is done before the switch.
                if (Has(InterfaceState.LanguageLevelValidation))
                {
                    AdaptPlcFamilyAfterCopy();
                }

                // Switches between standard and optimized access for this interface.
                SwitchStandardOptimizedHelper.SwitchSymbolicAccess(this);
                // Instance DBs skip the type check.
                if (!IsInstanceDB)
                {
                    Utilities.CheckTypes(this, true, true);
                }
            }
        }

        /// <summary>
        /// Raises an ElementarySize change for the whole interface when a user root part exists.
        /// </summary>
        void IBLBlockInterfaceInternal.NotifyGlobalRemanenceChanged(bool undo)
        {
            // Without a user root part no event is raised.
            var root = InterfaceModelHelper.GetUserRootPart(CoreObject);
            if (root == null)
            {
                return;
            }
            var cause = undo ? EventCause.OnUndo : EventCause.OnExternalModification;
            // The event carries no member, so it applies to the declaration as a whole.
            EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(
                this, MemberProperty.ElementarySize, cause));
        }

        /// <summary>
        /// Raises three change events after the unlinked state changes; constant roots get a free
        /// version element first.
        /// </summary>
        void IBLBlockInterfaceInternal.NotifyUnlinkedStateChanged(bool undo)
        {
            var root = InterfaceModelHelper.GetUserRootPart(CoreObject);
            if (root == null)
            {
                return;
            }
            // Constant roots that can't be updated return without events.
            if (root.GetCoreAttributes().IsConstant)
            {
                if (!CanUpdateRoot(root))
                {
                    return;
                }
                // A free version element is fetched before the events are raised.
                VersionElementWorkflowHandler.GetFreeVersionElement(StorageManager, null, false);
            }

            // The three properties are always raised in this order: assigned values, hidden,
            // access classifier.
            var cause = undo ? EventCause.OnUndo : EventCause.OnExternalModification;
            EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(
                this, MemberProperty.AssignedValues, cause));
            EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(
                this, MemberProperty.Hidden, cause));
            EventBroker.RaiseChangedEvent(new ChangedEventArgsEx(
                this, MemberProperty.AccessClassifier, cause));
        }

        /// <summary>
        /// Raises an empty change event only for active STL code blocks whose storage asks for it.
        /// </summary>
        void IBLBlockInterfaceInternal.NotifyImplicitRegisterPassingFlagChanged(bool undo)
        {
            if (IsStorageActive && StorageManager.ShouldNotifyImplicitRegisterPassing()
                && BlockLogicObject.IsCodeBlockSTL())
            {
                // Outside undo the cause is an internal modification.
                var cause = undo ? EventCause.OnUndo : EventCause.OnInternalModification;
                // MemberProperty.None with no member applies to the whole interface.
                var args = new ChangedEventArgsEx(Declaration, MemberProperty.None, cause);
                EventBroker.RaiseChangedEvent(args);  // Recalculate flags of calling block
            }
        }

        /// <see cref="Siemens.Welrator.PlcLanguages.Public.BlockInterface.IBLBlockInterface.EditorFeedbackContext"/>
        public Siemens.Automation.CommonServices.IFeedbackContext EditorFeedbackContext
        {
            // Both accessors go to the storage manager's feedback context; only the setter checks
            // disposal.
            get { return StorageManager.FeedbackContext; }
            // CheckDisposed runs before the storage manager is touched.
            set { CheckDisposed(); StorageManager.FeedbackContext = value; }
        }
        #endregion IImplInternal Members

        #region IInitializable Members

        /// <summary>
        /// Answers in a fixed order: the notification interface always, then nothing for dead or
        /// invalid objects, then locally created services, then the storage manager, and finally
        /// GetService above.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            // Returned even for disposed declarations, so disposal notifications still arrive.
            if (serviceType == typeof(IBusinessLogicNotification))
            {
                return this;
            }

            // Dead declarations give null for every other service type.
            if (!IsAlive)
            {
                return null;
            }
            // An invalid core object also gives null.
            if (!ModelHelper.IsValidObject(CoreObject))
            {
                return null;
            }

            // Views are new instances with versioning checks enabled.
            if (serviceType == typeof(IMemberDataView))
            {
                return new MemberDataView(this) { DisableVersioningChecks = false };
            }
            if (serviceType == typeof(IMemberStructuralView) || serviceType == typeof(IMemberView))
            {
                return new MemberStructuralView(this) { DisableVersioningChecks = false };
            }
            if (serviceType == typeof(IDeclaration))
            {
                return this;
            }
            if (serviceType == typeof(IBLBlockInterface))
            {
                return this;
            }

            // Both structure types get a wrapped data view.
            if ((serviceType == typeof(IStructureItem)) || (serviceType == typeof(IStructureRoot)))
            {
                IMemberStructureDataView result =
                    MemberStructureDataFactory.Instance.Wrap(this, MsdViewElements.Structure);
                return new UnifiedStructureRoot(result);
            }
            // Returns the broker's external notification server.
            if (serviceType == typeof(IBlockInterfaceNotificationService))
            {
                return EventBrokerClient.ExternalNotificationServer;
            }
            if (serviceType == typeof(IAbsoluteAccessLookup))
            {
                return new Lookup.AbsoluteLookupService(this);
            }
            if (serviceType == typeof(IClassicMigrationImport))
            {
                return new ClassicMigrationImporter(this, null);
            }
            if (serviceType == typeof(IXmlExportImport))
            {
                return new XmlExportImport(this);
            }
            if (serviceType == typeof(ITypeProvider))
            {
                return new BlockInterface.Common.TypeByContextValidation.ValidTypeProvider(this);
            }
            if (serviceType == typeof(IIntellisenseTypeInfoProvider))
            {
                return ServiceProvider.IntellisenseTypeInfoProviderFactory.GetIntellisenseTypeInfoProvider(this);
            }
            // Types not handled above are tried with the storage manager first.
            object result1 = StorageManager.GetService(serviceType);
            if (result1 != null)
            {
                return result1;
            }

            // Last fallback; it checks disposal and may return standard services.
            object service = GetService(serviceType);
            return service;
        }

        /// <summary>
        /// Only the disposing notification is handled; it detaches this business logic from the
        /// core object and disposes the declaration.
        /// </summary>
        void IBusinessLogicNotification.OnModelChanged(NotificationType notificationType,
            ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
        {
            // All other change types are ignored.
            if (modelChangeTypes == ModelChangeTypes.BusinessLogicDisposing)
            {
                // The business logic is detached from the core object before the declaration
                // disposes itself.
                CoreObject.ResetBusinessLogic("BlockInterface.Factory");
                Dispose();
            }
        }

        #region Bulk IndirectAccessTest

        /// <summary>
        /// Compiles the interface for parallel compile and returns its messages; library data
        /// blocks return none.
        /// </summary>
        IEnumerable<ICompileMessage> IBlockInterfaceParallelCompileSupport.CompileInterface(bool rebuildAll, bool resetExtensionMemory)
        {
            // An empty sequence is returned without any state change.
            if (!NeedsInterfaceCompile())
                return Enumerable.Empty<ICompileMessage>();

            // Always interface-only and consistency; example: rebuildAll and resetExtensionMemory
            // give all four flags.
            MakeMode mode = MakeMode.InterfaceOnly | MakeMode.Consistency;
            if (rebuildAll)
            {
                mode |= MakeMode.RebuildAll;
            }

            if (resetExtensionMemory)
            {
                mode |= MakeMode.RecalculateExtensionMemory;
            }

            // Set through the setter, so the extension memory side effect may run.
            MakeMode = mode;
            // Prepares offsets and the context before the builder compiles.
            PrepareCompile();
            var blockBuilder = GetParallelCompileBuilder();
            // Dependencies are always updated here; CompileInternal clears the mode in its finally
            // block.
            var result = CompileInternal(blockBuilder, true);
            // Set to None again through the setter.
            MakeMode = MakeMode.None;

            return result.Messages;
        }

        /// <summary>
        /// Each call creates a new parallel builder.
        /// </summary>
        private ParallelCompileBuilder GetParallelCompileBuilder()
        {
            var builderService = new BlockInterfaceBuilderService(this);
            var blockBuilder = new ParallelCompileBuilder(builderService);
            return blockBuilder;
        }

        /// <summary>
        /// Runs the same interface steps as CompileInterface, then sets the required language level
        /// and updates the array DB header; it takes its flags from MakeMode.
        /// </summary>
        private void PrepareCompile()
        {
            using (BlockInterfaceContext.RequireTransaction())
            {
                // The root is chosen the same way as in CompileInterface.
                ICoreObject root = Has(InterfaceState.LanguageLevelValidation)
                    ? AdaptPlcFamilyAfterCopy().PartCoreObject
                    : InitFromRootPart(InterfaceModelHelper.GetRootPart(CoreObject), true);

                if (IsFixedMemoryLayout) // No offsets, no extension memory
                {
                    CompileWithFixedMemoryLayout(compilingInterfaceOnly: true);
                }
                else if (IsInstanceDB)
                {
                    ICoreObject sourceBlockOfIDB = CoreObject.GetSourceBlockOfIDB(true);
                    if (sourceBlockOfIDB != null)
                    {
                        bool checkPlcLib = MakeMode.Has(MakeMode.Consistency);
                        if (checkPlcLib)
                        {
                            sourceBlockOfIDB = ValidateLibrarySourceBlockOfIDB(sourceBlockOfIDB);
                        }

                        if (StorageManager.ValidateIDB(checkPlcLib, sourceBlockOfIDB) == Storage.ValidationResult.UnitAccessError)
                        {
                            BlockLogicObject.BuildInfo.SetMakeBody(false);
                        }

                        // Flush dirty XML part to not leave stale content after in-place compile (C2019).
                        FlushDirtyXmlParts(Declaration);
                    }
                }
                else
                {
                    ExtensionMemoryManager extMemMgr = MakeMode.Has(MakeMode.RecalculateExtensionMemory)
                        ? ExtensionMemoryReset()
                        : null;

                    var validationResult =
                        ExternalTypeInstanceUpdater.Update(this, true, root)
                        | ExternalTypeReferenceUpdater.Update(this, true, true, root);
                    if (validationResult == Storage.ValidationResult.OK)
                    {
                        if (GlobalContext.DisableBlockInterfaceContextValidation)
                        {
                            BlockInterfaceBuilder.DropExtensionMemoryIfNotSupported(this); // avoid size increase
                        }
                        // Bulk mode follows RebuildAll.
                        bool bulkMode = MakeMode.Has(MakeMode.RebuildAll);
                        if (!HasOffsets || HasErrorStore && ErrorStore.Count != 0)
                        {
                            BlockInterfaceBuilder.ValidatePaddedSizeOfSharedDB(this, root, bulkMode);
                            MemberProperty constMode = bulkMode ? MemberProperty.Name : MemberProperty.None;
                            MemberProperty whatToSet =
                                MemberProperty.OffsetStorage | constMode;

                            GetBuilder().Update(whatToSet, bulkMode, true);
                            // the error-store has been set during update()
                        }
                        else if (RecalculateOffsetsForBlocksFromMasterCopy(root)
                            || BlockInterfaceBuilder.ValidatePaddedSizeOfSharedDB(this, root, bulkMode))
                        {
                            // Only the master-copy and shared-DB triggers lead here; there is no
                            // verifyOffsets trigger in this path.
                            OffsetCalculatorFactory.Instance.CalculateOffsets(this, null);
                        }
                    }
                    else
                    {
                        BlockLogicObject.BuildInfo.SetMakeBody(false);
                    }
                    extMemMgr?.Recompile(true);
                }

                // The level is set inside the transaction, before the header update.
                SetRequiredLanguageLevel();

                // The header is updated only for array DBs with offsets and an empty error store.
                if (HasOffsets
                    && ErrorStore.Count == 0
                    && BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.ArraySpecificInstance)
                {
                    // Root excluded from the view, as UpdateArrayDbHeader needs the top-level
                    // children.
                    UpdateArrayDbHeader(new FastFindDataView(this, ViewElements.All & ~ViewElements.Root));
                }
            }
        }

        /// <summary>
        /// Lazily yields the blocks this interface depends on, through external types and
        /// references; an exception is thrown when a dependency has no business logic.
        /// </summary>
        IEnumerable<IIECPLObject> IBlockInterfaceParallelCompileSupport.GetBlockDependencies()
        {
            // A null core object or missing root gives no dependencies.
            var root = GetInterfaceRootObject(CoreObject);

            // The null-conditional chain falls back to an empty sequence when root is null.
            var allExternals = root?.EnumerateAllExternals() ?? Enumerable.Empty<ICoreObject>();
            // Each reference is mapped to its root part, and references without one are dropped.
            var allReferences = root?.EnumerateAllReferences()
                .Select(GetInterfaceRootObject)
                .Where(b => b != null)
                ?? Enumerable.Empty<ICoreObject>();

            // The union removes duplicates using CoreObjectComparer.
            var allDependencies = allExternals
                .Union(allReferences, new CoreObjectComparer());

            // Each root is mapped to its dependent block.
            foreach (var dependency in allDependencies)
            {
                // GetDependentBlockFromRoot is given this declaration's core object along with the
                // root.
                var block = dependency.GetDependentBlockFromRoot(CoreObject);
                // Blocks without a result and TRef blocks are skipped.
                if (block != null && !block.IsTRef)
                {
                    var dependencyBlock = block.GetIECPLObject();
                    if (dependencyBlock != null)
                        yield return dependencyBlock;
                    else
                        throw new InvalidOperationException("We got no BL for " + block.GetName());
                }
            }
        }

        /// <summary>
        /// Stores the new type-modified time only in constant root parts.
        /// </summary>
        public void NotifyOmspTypeModifiedUpdated(DateTime newOmspTypeModified)
        {
            var root = RootPart;
            // Non-constant roots ignore the call.
            if (root.PartCoreObject.GetCoreAttributes().IsConstant)
            {
                root.VersionData.OMSpTypeModified = newOmspTypeModified;
            }
        }

        /// <summary>
        /// Writes bounds, element count and sizes of the THIS array into the Header members of an
        /// array DB; missing offsets or missing header children throw.
        /// </summary>
        public void UpdateArrayDbHeader(IMemberView view)
        {
            IMember header = view.Children["Header"];
            IMember thisMember = view.Children["THIS"];
            // Only the first dimension is used.
            IDimension dimension = thisMember.TypeData.ArrayDimensions[0];
            // Without a memory layout no sizes are known, so the method throws.
            var thisMemberLayout = thisMember.MemoryLayout.Member;
            if (thisMemberLayout == null)
            {
                throw new BlockInterfaceException(this + ": no offsets for the thisMember");
            }
            SetHeaderValue(header, "LowerBound", dimension.LowerBound.ToString());
            SetHeaderValue(header, "UpperBound", dimension.UpperBound.ToString());
            SetHeaderValue(header, "Elements",
                TypeDataUtilities.ElementCount(dimension, true).ToString());
            // Sizes are integer-divided by 8; example: an element padded size of 24 is written as
            // "3".
            SetHeaderValue(header, "PaddedSize",
                (thisMemberLayout.ElementPaddedSize / 8).ToString());
            SetHeaderValue(header, "ElementSize",
                (thisMemberLayout.ElementSize / 8).ToString());
        }

        /// <summary>
        /// Writes a header child's display value, throwing when the child doesn't exist.
        /// </summary>
        private static void SetHeaderValue(IMember header, string childName, string value)
        {
            var child = header.Children[childName];
            if (child == null)
            {
                throw new BlockInterfaceException("ArrayDB Header does not have a child with name " + childName);
            }
            // Unchanged values are not written.
            if (child.DisplayValue != value)
            {
                child.DisplayValue = value;
            }
        }

        /// <summary>
        /// Non-library blocks always need a compile; library blocks only when they are none of the
        /// three data block classes.
        /// </summary>
        private bool NeedsInterfaceCompile()
        {
            // Example: a library FB gives true; a library global DB gives false.
            return !IsLibraryBlockOrIDB || (BlockType != BlockClass.GlobalData
                                            && BlockType != BlockClass.Instance
                                            && BlockType != BlockClass.Data);
        }

        /// <summary>
        /// Tries the user root part first and the library root part second; a null block gives
        /// null.
        /// </summary>
        private static ICoreObject GetInterfaceRootObject(ICoreObject block)
        {
            if (block == null)
                return null;

            // Null when neither root part exists.
            return block.GetUserRootPart()
                   ?? block.GetLibraryRootPart();
        }

        #endregion

        #region Feature properties

        /// <summary>
        /// On first read clears all feature bits, marks them initialized and evaluates them for the
        /// current mode; later reads return this until UnloadDeclaration clears the bits.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IBlockInterfaceFeatures Features
        {
            get
            {
                // The feature properties read m_Features without this check, so they must be read
                // through Features to get evaluated values.
                if (Has(Feature.Initialized))
                {
                    return this;
                }

                CheckDisposed();
                // Replaces the whole mask, so bits set before the first read are dropped.
                m_Features = Feature.Initialized;

                // System-library creation uses fixed rules and doesn't ask the target.
                if (BlockInterfaceContext.IsCreateSysLibActive)
                {
                    InitForCreateSysLib();
                }
                else
                {
                    IFeatureSetProvider fsp = BlockLogicObject.PLC.FeatureSetProvider;
                    // A null target or a library controller target uses the system-library rules.
                    if (Target == null || Target.IsTypeOf(LibraryControllerTargetData.FullName))
                    {
                        InitForSystemLibrary(fsp);
                    }
                    else
                    {
                        // "Normal" PLC instance.
                        InitForTarget(fsp);
                    }
                }

                return this;
            }
        }

        /// <summary>
        /// Fills the feature bits from the target's external and internal feature sets and the MDD
        /// cache; a missing MDD throws outside the library environment.
        /// </summary>
        private void InitForTarget(IFeatureSetProvider fsp)
        {
            // DInt array indices come from the external feature set.
            IExternalFeatureSet externalFeatureSet = fsp.GetFeatureSet<IExternalFeatureSet>();
            SupportsDIntArrayIndices = externalFeatureSet.IsDIntArrayIndexSupported();

            IInternalFeatureSet internalFeatureSet = fsp.GetFeatureSet<IInternalFeatureSet>();
            bool hasExtensionMemory = internalFeatureSet
                .IsBumplessDownloadSupported(BlockLogicObject, false);
            // Extension memory follows bumpless download support.
            Set(Feature.SupportsExtensionMemory, hasExtensionMemory);
            SupportsNonPersistentReferenceTypes = internalFeatureSet.IsNonPersistentReferenceSupported();
            SupportsNonPersistentFbtReference = internalFeatureSet.IsNonPersistentFbtReferenceSupported();
            SupportsPersistentReferenceTypes = internalFeatureSet.IsPersistentReferenceSupported();
            // Read-only core objects never get extended HMI attributes.
            SupportsExtendedHmiAttributes = !CoreObject.IsReadOnly
                                        && internalFeatureSet.IsHmiWritableSupported();
            // Classic user types and DBs start with byte bool, and the MDD check below may add it
            // for others.
            SupportsByteBool = IsClassicPLC &&
                               (BlockLogicObject is IUserDataType || BlockLogicObject is IDataBlock);

            IMDDCache mddCache = GetMDD();
            if (mddCache != null)
            {
                // The MDD may add byte bool support; it is never removed here.
                SupportsByteBool |= mddCache.IsSupported(TypeClass.UInt8, false, true);
            }
            else
            {
                // Library-environment targets may lack an MDD and keep byte bool as set above.
                if(Target?.IsInsideLibaryEnvironment() != true)
                    throw new BlockInterfaceException("missing MDD for decl " + this);
            }

            // Separate static sections follow simplified allocation or a classic PLC.
            SimplifiedArrayRIdAllocation = internalFeatureSet.SimplifiedArrayRIdAllocation();
            // SeparateStaticSection can be true in V1.1 PLCs with fix definition of SlotMistakes. LIBSYM261854
            SeparateStaticSection = SimplifiedArrayRIdAllocation || IsClassicPLC;
            // Snapshot offsets are always archived for normal targets.
            Set(Feature.ArchiveOffsetsForSnapshot, true);
        }

        /// <summary>
        /// Sets only the system-operand shortcut and extension memory; all other bits stay clear.
        /// </summary>
        private void InitForSystemLibrary(IFeatureSetProvider fsp)
        {
            // The Checked bit without CheckSystemOperandTypes makes that property return false
            // without asking the target.
            Set(Feature.CheckSystemOperandTypesChecked, true); // Short-cut for multi-user compile mode.
            IInternalFeatureSet internalFeatureSet = fsp.GetFeatureSet<IInternalFeatureSet>();
            bool hasExtensionMemory = internalFeatureSet
                .IsBumplessDownloadSupported(BlockLogicObject, false);
            Set(Feature.SupportsExtensionMemory, hasExtensionMemory);
        }

        /// <summary>
        /// Sets features from the block's language level; a plus function or function block without
        /// a level throws.
        /// </summary>
        private void InitForCreateSysLib()
        {
            BlockClass blockClass = BlockType;
            PlcLanguageLevel plcLanguageLevel = BlockLogicObject.GetBlockLanguageLevel();
            // Without a level only plus PLCs set anything.
            if (plcLanguageLevel == PlcLanguageLevel.INVALID)
            {
                if (IsPlusPLC)
                {
                    // Functions and static blocks need a level.
                    if (blockClass == BlockClass.Function || blockClass == BlockClass.StaticBlock)
                    {
                        throw new BlockInterfaceException(
                            "Cannot regenerate block " + this + " without given LanguageLevel");
                    }
                    // Only data blocks get DInt indices.
                    SupportsDIntArrayIndices = blockClass == BlockClass.Data;
                }
            }
            else if (plcLanguageLevel >= PlcLanguageLevel.V4E1)
            {
                // V4E1 or higher sets all three array and section features.
                SimplifiedArrayRIdAllocation = true;
                SupportsDIntArrayIndices = true;
                SeparateStaticSection = true;
            }

            // System operand types are then always reported as false.
            Set(Feature.CheckSystemOperandTypesChecked, true); // Short-cut for multi-user compile mode.
        }

        #endregion

        #region IBlockInterfaceFeatures

        /// <summary>
        /// Sets byte bool support without checking the target.
        /// </summary>
        public void SetSupportsByteBool()
        {
            SupportsByteBool = true; // Maybe old library element or created from the block interface compiler tool.
        }

        /// <summary>
        /// Returns false with context validation disabled or during system-library creation;
        /// otherwise the stored bit, optionally limited to symbolic-only access, and may throw when
        /// unsupported.
        /// </summary>
        bool IBlockInterfaceFeatures.SupportsExtensionMemory(bool checkSymbolicAccess, bool throwException)
        {
            // Both modes turn extension memory off, whatever the bit says.
            if (GlobalContext.DisableBlockInterfaceContextValidation
                || BlockInterfaceContext.IsCreateSysLibActive)
            {
                return false;
            }
            // Example: with the bit set and checkSymbolicAccess true, a non-symbolic block gives
            // false.
            bool supported = Has(Feature.SupportsExtensionMemory)
                && (!checkSymbolicAccess || SymbolicAccessOnly);
            // Throws only when the caller asked for it.
            if (!supported && throwException)
            {
                throw new BlockInterfaceException(this + ": extension memory is not supported");
            }
            return supported;
        }

        /// <summary>
        /// Bit-backed; the value is set only during feature evaluation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SeparateStaticSection
        {
            get { return Has(Feature.SeparateStaticSection); }
            private set { Set(Feature.SeparateStaticSection, value); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SupportsDIntArrayIndices
        {
            get { return Has(Feature.SupportsDIntArrayIndices); }
            private set { Set(Feature.SupportsDIntArrayIndices, value); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SupportsByteBool
        {
            get { return Has(Feature.SupportsByteBool); }
            private set { Set(Feature.SupportsByteBool, value); }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SimplifiedArrayRIdAllocation
        {
            get { return Has(Feature.SimplifiedArrayRIdAllocation); }
            private set { Set(Feature.SimplifiedArrayRIdAllocation, value); }
        }

        /// <summary>
        /// Follows simplified array allocation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IBlockInterfaceFeatures.AlignIDBofUdtForLReals
        {
            get
            {
                // The purpose to skip the alignment of UDT is the back-compatibility of PLC's with fix offsets.
                // PlcLibraryGenerator compiles (TargetLanguage=7) PlcLibraries for the slot optimization in TIA-Opn.
                return SimplifiedArrayRIdAllocation;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool CompileErrorForOddArrayOfString
        {
            get
            {
                // The purpose to skip this error is the back-compatibility of PLC's with 1200V3-offsets.
                // ReadOnly interface-flag is a poor indicator for PlcLibraryGeneratorTool, see: LIBSYM1387507.
                return Is1200V3;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IBlockInterfaceFeatures.GenerateOffsets1200V3
        {
            get { return Is1200V3; }
        }

        /// <summary>
        /// True for plus PLCs without simplified array allocation.
        /// </summary>
        private bool Is1200V3
        {
            // Example: a classic PLC is never 1200V3, whatever its allocation.
            get { return !SimplifiedArrayRIdAllocation && IsPlusPLC; }
        }

        /// <summary>
        /// Needs symbolic-only access, a DB or FB, and a block that is not failsafe.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IBlockInterfaceFeatures.SupportsSingleMemberRetainableData
        {
            get
            {
                // Non-symbolic blocks always give false.
                if (!SymbolicAccessOnly)
                {
                    return false;
                }

                // Example: a symbolic-only failsafe FB gives false.
                bool allowedTypes = IsDB || BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.FunctionBlock;
                return allowedTypes && !IsFailsafe;
            }
        }

        /// <summary>
        /// Only offline FBs of the three listed families support alarms.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IBlockInterfaceFeatures.SupportsAlarms
        {
            get
            {
                // Every other family gives false.
                if (BlockTypeFamily == DOLInternal.Block.BlockTypeFamily.FunctionBlock)
                {
                    switch (PlcFamily)
                    {
                        case PlcFamily.Classic:
                        case PlcFamily.Plc1500:
                        case PlcFamily.Plc1200G2:
                            // Online FBs of these families give false.
                            return IsScopeOffline;

                        default:
                            break;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Only static blocks and functions allow hidden assignment.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IBlockInterfaceFeatures.SupportsHiddenAssignment
        {
            get
            {
                // Uses the block class, not the family.
                BlockClass type = BlockType;
                return type == BlockClass.StaticBlock
                    || type == BlockClass.Function;
            }
        }

        /// <summary>
        /// Asks the target once and caches the answer in two bits.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool IBlockInterfaceFeatures.CheckSystemOperandTypes
        {
            get
            {
                // Checked bit set means the stored answer is used.
                if (Has(Feature.CheckSystemOperandTypesChecked))
                {
                    return Has(Feature.CheckSystemOperandTypes);
                }

                // The first query asks the internal feature set whether internal types are
                // available for this block.
                IFeatureSetProvider fsp = BlockLogicObject.PLC.FeatureSetProvider;
                IInternalFeatureSet internalFeatureSet = fsp.GetFeatureSet<IInternalFeatureSet>();
                bool hasSystemOperandTypes = internalFeatureSet.InternalTypesAvailable(BlockLogicObject);
                // Both bits are written together.
                Set(Feature.CheckSystemOperandTypes, hasSystemOperandTypes);
                Set(Feature.CheckSystemOperandTypesChecked, true);
                return hasSystemOperandTypes;
            }
        }

        /// <summary>
        /// Reads the MDD level on every call; no bit is cached.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SupportsArrayOfMultiInstance
        {
            // V6 or higher.
            get { return GetMDD().TargetLanguageLevel >= PlcLanguageLevel.V6; }
        }

        /// <summary>
        /// Same as array of multi-instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SupportsDynamicArrayDimensions
        {
            get { return SupportsArrayOfMultiInstance; }
        }

        /// <summary>
        /// Bit-backed, with a private setter used only during evaluation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SupportsNonPersistentReferenceTypes
        {
            get => Has(Feature.SupportsNonPersistentReferenceTypes);
            private set => Set(Feature.SupportsNonPersistentReferenceTypes, value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SupportsNonPersistentFbtReference
        {
            get => Has(Feature.SupportsNonPersistentFbtReference);
            private set => Set(Feature.SupportsNonPersistentFbtReference, value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SupportsPersistentReferenceTypes
        {
            get => Has(Feature.SupportsPersistentReferenceTypes);
            private set => Set(Feature.SupportsPersistentReferenceTypes, value);
        }



        /// <see cref="IBlockInterfaceFeatures.SupportsExtendedHmiAttributes"/>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool SupportsExtendedHmiAttributes
        {
            get => Has(Feature.SupportsExtendedHmiAttributes);
            private set => Set(Feature.SupportsExtendedHmiAttributes, value);
        }

        /// <see cref="IBlockInterfaceFeatures.ArchiveOffsetsForSnapshot"/>
        public bool ArchiveOffsetsForSnapshot
        {
            // Set only by InitForTarget.
            get => Has(Feature.ArchiveOffsetsForSnapshot);
        }

        #endregion

        /// <summary>
        /// For debuggging purposes only.
        /// </summary>
        [ExcludeFromCodeCoverage]
        protected sealed class DeclarationDebugView
        {
            /// <summary>
            /// The declaration shown in the debugger.
            /// </summary>
            private readonly Declaration m_Declaration;

            /// <summary>
            /// A null declaration throws.
            /// </summary>
            public DeclarationDebugView(Declaration decl)
            {
                if (decl == null) throw new ArgumentNullException("decl");
                m_Declaration = decl;
            }

            public bool SymbolicAccessOnly => m_Declaration.SymbolicAccessOnly;
            public bool IsLibraryBlockOrIDB => m_Declaration.IsLibraryBlockOrIDB;
            public LinesDebugView _Lines => new LinesDebugView(m_Declaration);
            public StorageDebugView _Storage => new StorageDebugView(m_Declaration);
            public OffsetDebugView __Offsets => new OffsetDebugView(m_Declaration);
            public ContextDebugView _Context => new ContextDebugView(m_Declaration);
            public ErrorStoreDebugView __ErrorStore => new ErrorStoreDebugView(m_Declaration);

            /// <summary>
            /// Shows the lines of a container with a member count.
            /// </summary>
            [DebuggerDisplay("Count={Count(),nq}")]
            internal struct LinesDebugView
            {
                /// <summary>
                /// Reads the debugger view of the line collection.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
                public IList<ILine> Items => m_LineContainer.ChildrenPart.LineCollection.DebuggerView;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private readonly ILineContainer m_LineContainer;

                public LinesDebugView(ILineContainer container) { m_LineContainer = container; }

                /// <summary>
                /// Counts root members for declarations (the linked used part for IDBs) and part
                /// members otherwise.
                /// </summary>
                public string Count()
                {
                    // Declarations count from their root part.
                    var decl = m_LineContainer as IDeclaration;
                    if (decl != null)
                    {
                        var root = InterfaceModelHelper.GetRootPart(decl.CoreObject);
                        // IDBs count the first linked used part.
                        if (decl.IsInstanceDB)
                        {
                            root = root.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts);
                        }
                        return ModelHelper.GetMemberCount(root).ToString();
                    }

                    // Other containers use their own part.
                    var chidrenPart = m_LineContainer.ChildrenPart;
                    if (chidrenPart != null)
                    {
                        return chidrenPart.TotalMemberCount.ToString();
                    }
                    // No part gives a placeholder text.
                    return "< no part >";
                }
            }

            /// <summary>
            /// Storage state for the debugger.
            /// </summary>
            [DebuggerDisplay("IsStorageActive={IsStorageActive}")]
            internal struct StorageDebugView
            {
                public IStorageManager _StorageManager => m_Declaration.StorageManager;
                public IXmlPartRoot _RootPart => m_Declaration.RootPart;
                public IIECPLTimeStamps _Timestamps => m_Declaration.BlockTimestamps;
                public IValuePartManager _ValuePartManager => m_Declaration.StorageManager.ValuePartManager;

                public bool IsUnlockReadOnly => m_Declaration.IsUnlockReadOnly;
                public bool BulkModus => m_Declaration.BulkModus;
                public bool CanWriteToObjectFrame => m_Declaration.CanWriteToObjectFrame;
                public bool HasErrorStore => m_Declaration.HasErrorStore;

                public bool IsStorageActive => m_Declaration.IsStorageActive;
                public ushort StructureChangeVersion => m_Declaration.StructureChangeVersion;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private readonly Declaration m_Declaration;

                public StorageDebugView(Declaration decl) { m_Declaration = decl; }
            }

            /// <summary>
            /// Offset state for the debugger.
            /// </summary>
            [DebuggerDisplay("OffsetsTimestamps={HasOffsets}  OffsetStorage={HasOffsetStorage}")]
            internal struct OffsetDebugView
            {
                public OffsetStorage _OffsetStorage => m_Declaration.RootPart.OffsetStorage;
                public bool HasOffsetStorage => m_Declaration.HasOffsetStorage;
                public bool HasOffsets => m_Declaration.HasOffsets;

                /// <summary>
                /// Calls HasValidOffsetTimestamps on the declaration.
                /// </summary>
                public bool HasEqualOffsetTimestamps => m_Declaration.HasValidOffsetTimestamps();
                public bool ForceRebuildAll => m_Declaration.Has(InterfaceState.RecalculateExtensionMemory);

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private readonly Declaration m_Declaration;

                public OffsetDebugView(Declaration decl) { m_Declaration = decl; }
            }

            /// <summary>
            /// Context summary for the debugger.
            /// </summary>
            internal sealed class ContextDebugView
            {
                /// <summary>
                /// A new feature view per read.
                /// </summary>
                public IBlockInterfaceFeatures Features => new FeatureDebugView(m_Declaration);

                public bool IsDisposed => !m_Declaration.IsAlive;
                public IIECPLObject _BlockLogicObject => m_Declaration.BlockLogicObject;
                public ICoreObject _CoreObject => m_Declaration.CoreObject;
                public IMakeData _MakeData => _CoreObject.GetAttributeSet<IMakeData>();
                public IDeclaration _SourceOfIDB => Utilities.GetSourceDeclaration(m_Declaration);

                // Use internal flags for internal debugging.
                public string _Flags => m_Declaration.GetFlags().ToString()
                    .Replace("OffsetsStateMask", "OffsetsValid");
                /// <summary>
                /// Read from the declaration.
                /// </summary>
                public DOLInternal.Block.BlockTypeFamily BlockTypeFamily => m_Declaration.BlockTypeFamily;
                public PlcFamily PlcFamily => m_Declaration.PlcFamily;

                public bool IsKnowHowProtected => m_Declaration.IsKnowHowProtected;
                public bool HasGlobalRemanence => m_Declaration.HasGlobalRemanence;
                public InterfaceState CompileState => m_Declaration.CompileState;
                public Endian Endian => m_Declaration.Endian;
                public MakeMode MakeMode => m_Declaration.MakeMode;
                public MakeLevel MakeLevel => _MakeData.Level;

                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private readonly Declaration m_Declaration;

                public ContextDebugView(Declaration decl) { m_Declaration = decl; }

                /// <summary>
                /// Shows the family, then failsafe and protection tags, the make mode in
                /// consistency mode, and any non-zero compile state.
                /// </summary>
                public override string ToString()
                {
                    string result = "family=" + BlockTypeFamily.ToString();
                    if (m_Declaration.IsFailsafe)
                    {
                        result += "  [Failsafe]";
                    }
                    if (IsKnowHowProtected)
                    {
                        result += "  [KHP]";
                    }

                    // The mode is shown only in consistency mode.
                    if (MakeMode.Has(MakeMode.Consistency))
                        result += "  compile=" + MakeMode;

                    // Example: state text "NeedCommentCheck, CompileDirty" is shown as
                    // "CompileDirty".
                    if (CompileState != 0)
                        result += "  state=" + CompileState.ToString()
                            .Replace("NeedCommentCheck, ", null);

                    return result;
                }
            }

            /// <summary>
            /// Error store for the debugger.
            /// </summary>
            [DebuggerDisplay("Errors = {Count}")]
            internal sealed class ErrorStoreDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                private readonly Declaration m_Declaration;

                public ErrorStoreDebugView(Declaration decl)
                {
                    m_Declaration = decl;
                }

                /// <summary>
                /// Null without an error store.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
                public PEDictionary<ErrorKey, CompilerMessage> ErrorStore => m_Declaration.HasErrorStore ? ((ErrorStore)m_Declaration.ErrorStore).DebugView : null;

                /// <summary>
                /// 0 without an error store.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                public int Count => m_Declaration.HasErrorStore ? m_Declaration.ErrorStore.Count : 0;
            }
        }

        /// <summary>
        /// Debug view for feature flags. Feature flags are lazily assigned during backoffice mode
        /// so they aggregate a failsafe caching mechanism to reevaluate features in live mode.
        /// </summary>
        [ExcludeFromCodeCoverage, DebuggerDisplay("{m_Features}")]
        internal sealed class FeatureDebugView : IBlockInterfaceFeatures
        {
            /// <summary>
            /// The declaration whose features are shown.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Declaration m_Declaration;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Feature m_Features;

            /// <summary>
            /// Copies the feature bits at construction; the properties below read live values
            /// through Features.
            /// </summary>
            public FeatureDebugView(Declaration decl)

            {
                m_Declaration = decl;
                // Snapshot shown by the debugger display.
                m_Features = decl.m_Features;
            }

            /// <summary>
            /// Reads through Features, which may evaluate the bits.
            /// </summary>
            public bool GenerateOffsets1200V3 => m_Declaration.Features.GenerateOffsets1200V3;
            public bool SupportsExtensionMemoryGeneral => SupportsExtensionMemory(false);
            public bool AlignIDBofUdtForLReals => m_Declaration.Features.AlignIDBofUdtForLReals;

            public bool SupportsExtensionMemory(bool checkSymbolicAccess = false, bool throwException = false) => false;
            public bool SupportsByteBool => m_Declaration.Features.SupportsByteBool;
            public bool SeparateStaticSection => m_Declaration.Features.SeparateStaticSection;
            public bool SimplifiedArrayRIdAllocation => m_Declaration.Features.SimplifiedArrayRIdAllocation;
            public bool SupportsDIntArrayIndices => m_Declaration.Features.SupportsDIntArrayIndices;
            public bool SupportsAlarms => m_Declaration.Features.SupportsAlarms;
            public bool SupportsSingleMemberRetainableData => m_Declaration.Features.SupportsSingleMemberRetainableData;
            public bool CompileErrorForOddArrayOfString => m_Declaration.Features.CompileErrorForOddArrayOfString;
            public bool SupportsHiddenAssignment => m_Declaration.Features.SupportsHiddenAssignment;
            public bool CheckSystemOperandTypes => m_Declaration.Features.CheckSystemOperandTypes;
            public bool SupportsArrayOfMultiInstance => m_Declaration.Features.SupportsArrayOfMultiInstance;
            public bool SupportsExtendedHmiAttributes => m_Declaration.Features.SupportsExtendedHmiAttributes;
            public bool SupportsDynamicArrayDimensions => m_Declaration.Features.SupportsDynamicArrayDimensions;
            public bool SupportsNonPersistentReferenceTypes => m_Declaration.Features.SupportsNonPersistentReferenceTypes;
            public bool SupportsNonPersistentFbtReference => m_Declaration.Features.SupportsNonPersistentFbtReference;
            public bool SupportsPersistentReferenceTypes => m_Declaration.Features.SupportsPersistentReferenceTypes;
            public bool ArchiveOffsetsForSnapshot => m_Declaration.Features.ArchiveOffsetsForSnapshot;
        }
    }

    #endregion
}
