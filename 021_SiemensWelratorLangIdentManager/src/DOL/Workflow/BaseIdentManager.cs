/*
 * Serves as the shared base of the ident managers. It hands out registration cookies, works out
 * its operating mode from the kinds of cookies still held, and builds the ident dictionary facade,
 * the ident repository and its helper factories lazily as that mode needs them. Register and
 * UnRegister both call RevalidateIdentManagerMode. A change from None to read-only runs
 * InitReaderMode(true), and any read-write mode runs Init. Returning the last cookie drops the
 * caches, swaps in a dummy facade and increments IdentLifeTimeId. Dictionary lookups read
 * IdentDictionaryFacade, either with symbolic keys from SymbolKeyFactory plus scope fallbacks or
 * by scanning the temporary or persistent idents of one type. L-stack members delegate to an
 * LStackManager that calls back into this instance, and many calls that change state first refuse
 * read-only mode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.XRef.BL;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.AlarmServices.Interfaces;
using Siemens.Welrator.Lang.API;
using Siemens.Welrator.Lang.API.NamedValueTypes;
using Siemens.Welrator.Lang.API.NamedValueTypes.DataTypeAccess;
using Siemens.Welrator.Lang.API.NamedValueTypes.Tag;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.AttributeHandler.BL;
using Siemens.Welrator.Lang.Block.Compiler.Internal.Symbols;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.LocalStack;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Handler;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Platform.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.Ident;
using Siemens.Welrator.Lang.Symbols.Internal.Core;
using Siemens.Welrator.Lang.Symbols.Internal.Core.Mnemonics;
using Siemens.Welrator.Lang.Types.DOLExternal.Common;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Constants;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.Diagnostics;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PLT.Lst.DOLExternal.Lst.Block;
using Siemens.Welrator.ReferenceManager.Core.Des;
using Siemens.Welrator.PlcLanguages.Extensions;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;
using SimpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using IAddress = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IAddress;
using ISimpleAccess = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
using Mnemonic = Siemens.Automation.DomainModel.Mnemonic;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using BlockInterfaceInfoXmlType = Siemens.Welrator.Lang.IdentManager.DOL.ExportImport.BlockInterfaceInfoXmlType;
using IInitInfo = Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    /// <summary>
    /// Abstract base that holds the context, the cookie provider and the lazily built services.
    /// Derived managers can override InitReaderMode, Init, SetIdentManagerMode,
    /// DeInitDictionaryFacade, Purge, Transaction and the facade persistence flag. The
    /// initialisation state moves from None to Read in InitReaderMode, from Read to Full in Init,
    /// and back to None whenever the facade is swapped for the dummy.
    /// </summary>
    internal abstract class BaseIdentManager : IBaseIdentManagerPrivate, IBaseIdentManagerInternal, IBaseIdentManager, ILStackHandling, IRelinkTextualReferenceHook, ICoreHook, IIdentRepositoryProvider
    {
        #region Fields

        /// <summary>
        /// Set only by the parent-object constructor. The ImTypeFactory property casts it back to
        /// the concrete class, and the private interface returns it without a cast.
        /// </summary>
        protected IImTypeFactory m_TypeFactory;
        /// <summary>
        /// Option flags in force. UseOption ORs flags in for the lifetime of a handle, and
        /// FindBlockInCache reads the GlobalCompile flag from here.
        /// </summary>
        private IdentManagerOptions m_ActiveOptions;

        /// <summary>
        /// Cached by the LibService getter on first use and set to null by Dispose.
        /// </summary>
        private VELVOTROLibraryServiceInternal m_LibService;
        /// <summary>
        /// Backing field of the flag property below; its setter refuses to write in read-only mode.
        /// </summary>
        private bool m_MunichMode;

        /// <summary>
        /// Ident factory that LocalLookUpByName uses to create local constants and interface
        /// accesses. The private interface exposes it only as the internal factory type, and the
        /// `as` cast yields null for any other implementation.
        /// </summary>
        protected IBaseIdentFactoryPrivate m_IdentFactory;
        /// <summary>
        /// Member data view of the context block. GetMemberRoot builds it once, and it is dropped
        /// when the last cookie is returned, so the next session reads the block interface again.
        /// </summary>
        private IMemberDataView m_CachedMemberRoot;

        #endregion

        /// <summary>
        /// The simple access of the temporary idents that is linked to the tag with both modifiers (IdentManager looks at its
        /// persistent idents first and then here); null if there is none.
        /// </summary>
        public virtual ISimpleAccess FindSimpleAccessByLinkedTag(ICoreObject linkedTag, AccessModifier accessModifier, SimpleAccessModifier simpleAccessModifier)
        {
            // Only temporary simple accesses are scanned. The loop returns the first ident whose
            // linked tag, access modifier and simple access modifier all match, in the order the
            // facade enumerates them.
            foreach (ISimpleAccess ident in IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(ISimpleAccess), false))
            {
                // An ident without a tag gives null here. The null-conditional comparison below
                // then evaluates to false for that ident instead of throwing.
                var linkedCoreObject = ident.TagBL?.GetCoreObject();
                // The access modifier is read through a cast to the storage interface, which
                // throws InvalidCastException for an enumerated ident that does not implement it.
                if (linkedCoreObject?.Equals(linkedTag) == true && ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimaticStorage)ident).AccessModifier == accessModifier && ident.SimAccModifier == simpleAccessModifier)
                {
                    return ident;
                }
            }
            return null;
        }

        /// <summary>
        /// The broker is created on first read and kept for the life of the instance; neither the
        /// last unregister nor Dispose resets it.
        /// </summary>
        public IInternalIdentChangeBroker InternalChangeBroker
        {
            get
            {
                if (m_InternalChangeBroker == null)
                {
                    m_InternalChangeBroker = new InternalIdentChangeBroker();
                }
                return m_InternalChangeBroker;
            }
        }

        public virtual bool IsDeepCheckRequired { get; set; }
        /// <summary>
        /// Set to false whenever InitWithContext runs, which both constructors do.
        /// </summary>
        public bool CanDeepCheckRequiredFlagBeResetInThisTransaction { get; set; }
        // Typed as the factory class, so that ImTypeFactory.X in the managers also reaches its static members.
        public ImTypeFactory ImTypeFactory => (ImTypeFactory)m_TypeFactory;

        /// <summary>
        /// Gives private callers the field as the interface, so their access does not depend on the
        /// concrete factory class.
        /// </summary>
        IImTypeFactory IBaseIdentManagerPrivate.ImTypeFactory => m_TypeFactory;

        /// <summary>
        /// Adds flags for the lifetime of the returned handle. If the requested flags equal the
        /// active flags exactly, nothing changes. Otherwise they are ORed in, and disposing the
        /// handle restores the value captured here. Example: with GlobalCompile active,
        /// UseOption(GlobalCompile) returns a no-op handle; with None active, it sets GlobalCompile
        /// until disposal resets it to None. Handles need disposing in reverse order, since each
        /// one restores its own snapshot.
        /// </summary>
        public IDisposable UseOption(IdentManagerOptions options)
        {
            if (options == m_ActiveOptions)
            {
                return OnDispose.DoNothing();
            }
            IdentManagerOptions oldOptions = m_ActiveOptions;
            m_ActiveOptions |= options;
            return OnDispose.Invoke(delegate { m_ActiveOptions = oldOptions; });
        }

        /// <summary>
        /// Set by InitWithContext and set to null by Dispose. Members that read through it, such as
        /// ExternalContext, ParentBlock and the target flags, therefore need an instance that has
        /// not been disposed.
        /// </summary>
        public IIdentManagerContextInternal Context
        {
            get { return m_Context; }
            set { m_Context = value; }
        }

        public IIdentNotificationHandler NotificationHandler => m_IdentNotificationHandler;

        public IIdentManagerContext ExternalContext => Context.ExternalContext;

        /// <summary>
        /// Without an active override, each read returns a newly created provider.
        /// </summary>
        public IIdentStrategyProvider StrategyProvider => GetStrategyProvider(Context);

        /// <summary>
        /// An override from OverrideSimpleAccessLookup takes precedence. Otherwise the context's
        /// SimpleAbsolute lookup behaviour gives the simple-absolute provider, and any other
        /// behaviour gives the symbolic one.
        /// </summary>
        private IIdentStrategyProvider GetStrategyProvider(IIdentManagerContextInternal context)
        {
            if (m_OverrideIms != null)
            {
                return m_OverrideIms;
            }

            if (context.IdentLookupBehaviour == IdentManagerStrategies.SimpleAbsolute)
            {
                return new StrategyProviderSimpleAbsolute();
            }

            return new StrategyProviderSymbolic();
        }

        /// <summary>
        /// Forces a provider until the handle is disposed. SimpleAbsolute selects the
        /// simple-absolute provider and every other value selects the symbolic one. Disposing sets
        /// the override to null, so lookup returns to following the context's behaviour.
        /// </summary>
        internal IDisposable OverrideSimpleAccessLookup(IdentManagerStrategies overrideIms)
        {
            m_OverrideIms = overrideIms == IdentManagerStrategies.SimpleAbsolute ? new StrategyProviderSimpleAbsolute() : new StrategyProviderSymbolic();

            return OnDispose.Invoke(delegate { m_OverrideIms = null; });
        }

        /// <summary>
        /// The strategy always comes from the context, and the setter always throws
        /// NotSupportedException.
        /// </summary>
        public IdentManagerStrategies IdentManagerStrategy
        {
            get { return Context.IdentLookupBehaviour; }
            set { throw new NotSupportedException("setting IdentManagerStrategy is not supported"); }
        }

        /// <summary>
        /// A dummy facade counts as not initialised. This lets teardown and initialisation code
        /// treat the dummy and null the same way.
        /// </summary>
        protected bool IsDictionaryFacadeInitialized
        {
            get { return IdentDictionaryFacade != null && !(IdentDictionaryFacade is IdentDictionaryDummy); }
        }

        /// <summary>
        /// Assigned by Init from GetExecutionMode.
        /// </summary>
        public IdentManagerExecutionMode ExecutionMode { get; set; }

        /// <summary>
        /// Gets the IdentManager BlockService facade
        /// </summary>
        internal IBlockService BlockService
        {
            // Resolved from the working-context service facade on every read, without caching.
            get
            {
                return (WorkingContextExtensionFacade.Instance as IWorkingContextServiceFacade)
                    .GetCommonService<IBlockService>(WorkingContext);
            }
        }

        public IIdentRepository IdentRepository { get; protected set; }

        /// <summary>
        /// Null until InitReaderMode first runs. A teardown does not drop it, so later sessions
        /// reuse the same repository.
        /// </summary>
        public IIdentRepository GetIdentRepository()
        {
            return IdentRepository;
        }

        public IMDDService MddService
        {
            // Resolved lazily from the parent block's target info. If nothing is cached and the
            // instance is disposed, the getter returns null. A null lookup result is not cached
            // and is retried on the next read. Both the last unregister and Dispose clear the
            // cache.
            get
            {
                if (m_MddServiceProxy == null)
                {
                    if (IsDisposed)
                    {
                        return null;
                    }
                    m_MddServiceProxy = ParentBlock.GetTargetInfo()?.MDD;
                }
                return m_MddServiceProxy;
            }
        }

        /// <summary>
        /// Null after the context-only constructor. It is an IdentDictionaryDummy after the
        /// parent-object constructor and after a teardown, and a real facade once InitReaderMode
        /// has run.
        /// </summary>
        protected internal IIdentAdministrationFacade IdentDictionaryFacade { get; set; }

        IIdentAdministrationFacade IBaseIdentManagerPrivate.IdentDictionaryFacade
        {
            get { return IdentDictionaryFacade; }
            set { IdentDictionaryFacade = value; }
        }

        public VELVOTROLibraryServiceInternal LibService
        {
            // Follows the same lazy, dispose-aware pattern as MddService, but takes the service
            // from the working context.
            get
            {
                if (m_LibService == null)
                {
                    if (IsDisposed)
                    {
                        return null;
                    }
                    m_LibService = (WorkingContextExtensionFacade.Instance as IWorkingContextServiceFacade).GetCommonService<VELVOTROLibraryServiceInternal>(m_WorkingContext);
                }
                return m_LibService;
            }
        }

        public virtual bool IsInitialized
        {
            // True only while a cookie provider exists and holds at least one cookie.
            get { return m_RegisterCookies != null && m_RegisterCookies.Count != 0; }
        }

        #region Attributes, Properties
        /// <summary>
        /// Created by the first Register and set to null once its count returns to zero. Its
        /// per-kind cookie counts decide the mode.
        /// </summary>
        protected CookieProvider m_RegisterCookies;

        // befindet sich der IdentManager im CreateMode (kann von Register an nur einmal aufgerufen werden)
        protected bool m_CookieProviderCreation;

        private VELVOTROInfo m_PLC;
        /// <summary>
        /// Starts at 0 and is incremented each time the last cookie is returned, so a value read
        /// before a teardown differs from one read after it.
        /// </summary>
        private uint m_IdentLifeTimeId;
        /// <summary>
        /// L-stack bookkeeping. It is created in InitWithContext with callbacks that read this
        /// instance when asked.
        /// </summary>
        private LStackManager m_LstackManager;

        /// <summary>
        /// The reader-mode facade is built over this storage manager, and a teardown unloads its
        /// XML part storage. The parent-object constructor and Dispose set it to null.
        /// </summary>
        protected IIdentStorageManager m_StorageManager;

        protected IdentManagerMode m_IdentManagerMode;
        /// <summary>
        /// None before initialisation, Read after InitReaderMode and Full after Init.
        /// DisposeIdentDictionaryFacade resets it to None.
        /// </summary>
        protected InitializationState m_IdentManagerInitState;

        /// <summary>
        /// Normally changed by RevalidateIdentManagerMode through SetIdentManagerMode, which
        /// derives the mode from the cookies held.
        /// </summary>
        public IdentManagerMode CurrentIdentManagerMode
        {
            get
            {
                return m_IdentManagerMode;
            }
            internal set
            {
                m_IdentManagerMode = value;
            }
        }

        protected IIdentManagerContextInternal m_Context;
        protected IdentNotificationHandler m_IdentNotificationHandler;

        private IInternalIdentChangeBroker m_InternalChangeBroker;
        private IIdentDisplayStringProviderFactoryPrivate m_IdentDisplayStringProviderFactory;
        private RestrictedSymbolsScope m_RestrictedSymbolsScope;
        private ISymbolKeyFactory m_SymbolKeyFactory;
        private IDictionary<IdentDisplayStringStrategies, IIdentDisplayStringProvider> m_IdentDisplayStringProviderDict;
        /// <summary>
        /// Provider forced by OverrideSimpleAccessLookup; null when the context's lookup behaviour
        /// decides.
        /// </summary>
        private IIdentStrategyProvider m_OverrideIms;

        public uint IdentLifeTimeId => m_IdentLifeTimeId;
        /// <summary>
        /// This field and the alarm service are assigned only by the parent-object constructor, so
        /// both stay null after the context-only constructor.
        /// </summary>
        protected readonly DependencyAbstraction.Tag.TagServiceEncapsulatingModule.IIMTagServiceSubsystem m_TagSubsystem;
        protected readonly IIdentManagerAlarmService m_AlarmService;
        /// <summary>
        /// IsFailsafeBlock answers through this subsystem. It is created only in the parent-object
        /// constructor, from a factory over a container for the working context.
        /// </summary>
        private readonly DependencyAbstraction.Safety.SafetySubsystem.ISafetySubsystem m_SafetySubsystem;
        #endregion
        /// <summary>
        /// Context-only constructor. It sets up modes, options and the L-stack manager, but leaves
        /// the type factory, working context, dictionary facade and subsystems null.
        /// </summary>
        protected BaseIdentManager(IIdentManagerContextInternal ctx)
        {
            InitWithContext(ctx);
        }

        /// <summary>
        /// Initializes the instance with the given context.
        /// </summary>  
        /// <param name="ctx">The <see cref="Context"/></param> 
        private void InitWithContext(IIdentManagerContextInternal ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }

            Context = ctx;
            m_ActiveOptions = IdentManagerOptions.None;
            CurrentIdentManagerMode = IdentManagerMode.None;
            m_IdentManagerInitState = InitializationState.None;
            m_IdentLifeTimeId = 0;
            // Callbacks rather than values let the L-stack manager read the current block state
            // each time it asks.
            m_LstackManager = new LStackManager(
                () => IsOptimizedBlock,
                () => GetBlockInterfaceLStackUsage(this),
                () => Enumerate_ClassicL_InterfaceAccesses(this));

            // A recalculation is forced only when the block has an L-stack and the context's
            // business-logic object is a code block.
            if (Context.Block.HasLStack && ExternalContext.ContextBL is ICodeBlock)
            {
                m_LstackManager.ForceRecalculateLStack();
            }
            CanDeepCheckRequiredFlagBeResetInThisTransaction = false;
        }

        /// <summary>
        /// Returns 0 unless the member root has offsets and a local-stack layout; in that case it
        /// returns the unpadded local-stack size.
        /// </summary>
        private static int GetBlockInterfaceLStackUsage(BaseIdentManager im)
        {
            IMemberRoot memberRoot = im.GetMemberRoot();
            var memoryLayout = 0;
            if (memberRoot.HasOffsets && memberRoot.BlockMemoryLayout.LocalStack != null)
            {
                memoryLayout = memberRoot.BlockMemoryLayout.LocalStack.LocalStackUnpaddedSize;
            }
            return memoryLayout;
        }

        /// <summary>
        /// Yields the absolute offset and bit size of each persistent interface access that lies in
        /// the interface section and addresses the local area. The query is deferred, so it reads
        /// whatever facade is current when the L-stack manager enumerates it.
        /// </summary>
        private static IEnumerable<ClassicLStackInterfaceAccess> Enumerate_ClassicL_InterfaceAccesses(BaseIdentManager im)
        {
            return from ia in im.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IInterfaceAccess), true).
                               Cast<IInterfaceAccess>()
                   where ia.Section == Section.InterfaceSection &&
                         ia.AccessedArea == ParameterArea.LocalArea
                   select new ClassicLStackInterfaceAccess(ia.AbsOffset, ia.BitSize);
        }

        /// <summary>
        /// Konstruktor Initializes the <see cref="BaseIdentManager" /> class.
        /// 
        /// </summary>
        /// <param name="theParent">The <see cref="ICoreObject" />the parent core object</param> 
        /// <param name="getRequiredServicesFunc">Callback over wich the IM gets its required services to be initialized with</param> 
        protected BaseIdentManager(ICoreObject theParent, Func<IRequiredServices_ForBaseIdentManager> getRequiredServicesFunc)
        {
            if (theParent == null)
            {
                throw new ArgumentNullException("theParent");
            }

            // The callback is invoked exactly once, and everything else here comes from its
            // result.
            IRequiredServices_ForBaseIdentManager rs = getRequiredServicesFunc();

            InitWithContext(rs.InternalContext);

            m_TypeFactory = new ImTypeFactory(SplTypes.GetTypeSystem(rs.WorkingContext),
                                              SplTypes.CreateTypeConverter(rs.WorkingContext));

            m_WorkingContext = rs.WorkingContext;

            // The dummy makes IsDictionaryFacadeInitialized false, so the first InitReaderMode
            // replaces it with a real facade.
            IdentDictionaryFacade = new IdentDictionaryDummy(this);
            m_StorageManager = null;

            m_ActiveOptions = IdentManagerOptions.None;
            CurrentIdentManagerMode = IdentManagerMode.None;

            IdentRepository = null;

            m_IdentManagerAlreadyDisposed = false;
            m_IdentManagerInitState = InitializationState.None;
            CanDeepCheckRequiredFlagBeResetInThisTransaction = false;
            m_TagSubsystem = rs.TagSubsystem;
            m_AlarmService = rs.AlarmSubsystem;
            // The safety container is passed as a factory over the working context rather than as
            // a built instance.
            m_SafetySubsystem = DependencyAbstraction.Safety.SafetySubsystem.Create(() => new SafetyContainer(rs.WorkingContext));
        }

        public bool Is1500PLC
        {
            get { return Context.Target.Is1500PLC; }
        }

        public bool Is1200PLC
        {
            get { return Context.Target.Is1200PLC; }
        }

        public bool Is1200G2PLC
        {
            get { return Context.Target.Is1200G2PLC; }
        }

        public bool IsClassicPLC
        {
            get { return Context.Target.IsClassicPLC; }
        }

        public bool IsPlusPLC
        {
            get { return Context.Target.IsPlusPLC; }
        }

        public bool IsOptimizedBlock
        {
            get { return Context.Block.IsOptimizedBlock; }
        }

        /// <summary>
        /// Starts read only mode: idents are read and 
        /// restored to fill in the properties for the list and other features.
        /// </summary>
        protected virtual void InitReaderMode(bool reallyJustReaderMode = false)
        {
            if (m_IdentManagerInitState != InitializationState.None)
            {
                return;
            }

            if (IdentRepository == null)
            {
                IdentRepository = Administration.IdentRepository.Create(() => new IdentRepositoryContainer(Get, () => IdentDictionaryFacade, ExtractionInterface, SymbolKeyFactory));
            }

            InitReaderMode_DictionaryFacade(reallyJustReaderMode);

            m_IdentManagerInitState = InitializationState.Read;
        }

        /// <summary>
        /// Returns at once when a real facade already exists. Otherwise it builds a reader facade
        /// over StorageManager when reallyJustReaderMode is set, or a full facade whose persistence
        /// comes from IdentDictionaryFacade_IsPersistent.
        /// </summary>
        private void InitReaderMode_DictionaryFacade(bool reallyJustReaderMode)
        {
            if (IsDictionaryFacadeInitialized)
            {
                return;
            }

            if (reallyJustReaderMode)
            {
                IdentDictionaryFacade = new ReaderMode_IdentDictionaryFacade(StorageManager);
                return;
            }
            IdentDictionaryFacade = new IdentDictionaryFacade(IdentDictionaryFacade_IsPersistent);
        }

        /// <summary>
        /// The base manager uses a non-persistent facade; derived managers can override this to get
        /// a persistent one.
        /// </summary>
        protected virtual bool IdentDictionaryFacade_IsPersistent
        {
            get { return false; }
        }

        /// <summary>
        /// Returns at once in state Full. Otherwise it calls InitReaderMode, which does nothing
        /// unless the state is None, then determines the execution mode and marks the state Full.
        /// </summary>
        protected virtual void Init()
        {
            if (m_IdentManagerInitState == InitializationState.Full)
            {
                return;
            }

            InitReaderMode();

            ExecutionMode = GetExecutionMode();

            m_IdentManagerInitState = InitializationState.Full;

        }

        public virtual object Parent
        {
            get { return ExternalContext.ContextBL; }
        }

        public virtual int Count
        {
            // Counts only the temporary idents held by the facade.
            get { return IdentDictionaryFacade.CountTemp; }
        }

        public ICoreObject ParentBlock
        {
            get { return Context.ContextObject; }
        }

        internal ICoreObject IdentContainerCoreObject
        {
            // Returns the ident manager root when its object type is the ident container type, and
            // null otherwise.
            get
            {
                return !IdentManagerRootObject.GetObjectType().IsTypeOf(IdentContainerData.FullName) ? null : IdentManagerRootObject;
            }
        }

        /// <summary>
        /// The IdentManagerRootObject.
        /// </summary>
        public ICoreObject IdentManagerRootObject
        {
            get
            {
                return m_Context.IdentManagerRoot;
            }
        }

        /// <summary>
        /// Gets the ExtractionInterface.
        /// </summary>
        public IBlockCompilerExtractionInterface ExtractionInterface
        {
            get
            {
                return (WorkingContextExtensionFacade.Instance as IWorkingContextServiceFacade).GetCommonService<IBlockCompilerExtractionInterface>(WorkingContext);
            }
        }

        public IRestrictedSymbolsProviderFactory RestrictedSymbolsProviderFactory
        {
            // Loaded through the DlcManager on every read. The `as` cast yields null if the loaded
            // object is not a factory of this kind.
            get
            {
                var retValue = WorkingContext.DlcManager.Load("Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory") as IRestrictedSymbolsProviderFactory;
                return retValue;
            }
        }

        public IIdentDisplayStringProvider IdentDisplayStringProvider
        {
            // Takes the XRef provider from the shared cache, so it follows the same lifetime as
            // the other providers.
            get { return GetIdentDisplayStringProvider(IdentDisplayStringStrategies.XRef); }
        }

        /// <summary>
        /// All ten providers (those the idents ask for) are built together on first use. The cache is
        /// dropped when the last cookie is returned. A strategy outside these ten throws
        /// KeyNotFoundException.
        /// </summary>
        public IIdentDisplayStringProvider GetIdentDisplayStringProvider(IdentDisplayStringStrategies strategy)
        {
            // All providers are built together the first time, so each one is created once per
            // cookie session. Lookups after that only index the dictionary.
            if (m_IdentDisplayStringProviderDict == null)
            {
                m_IdentDisplayStringProviderDict = new Dictionary<IdentDisplayStringStrategies, IIdentDisplayStringProvider>()
                    {
                        { IdentDisplayStringStrategies.Verbatim, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.Verbatim) },
                        { IdentDisplayStringStrategies.Writable, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.Writable) },
                        { IdentDisplayStringStrategies.XRef, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.XRef) },
                        { IdentDisplayStringStrategies.BitlessValue, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.BitlessValue) },
                        { IdentDisplayStringStrategies.NonaliasValue, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.NonaliasValue) },
                        { IdentDisplayStringStrategies.Recursive, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.Recursive) },
                        { IdentDisplayStringStrategies.Simple, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.Simple) },
                        { IdentDisplayStringStrategies.ClassicWithAttributesNoQuotes, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.ClassicWithAttributesNoQuotes) },
                        { IdentDisplayStringStrategies.FullQualifiedLegacyWithGlobalIdentifier, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.FullQualifiedLegacyWithGlobalIdentifier) },
                        { IdentDisplayStringStrategies.FullyQualifiedClassic, IdentDisplayStringProviderFactory.CreateIdentDisplayStringProvider(ExtractionInterface, IdentDisplayStringStrategies.FullyQualifiedClassic) },
                    };
            }
            var retValue = m_IdentDisplayStringProviderDict[strategy];
            return retValue;
        }

        public IRestrictedSymbolsScope RestrictedSymbolsScopeInstance
        {
            get
            {
                if (m_RestrictedSymbolsScope == null)
                {
                    // Created once over the context; a teardown does not reset it.
                    m_RestrictedSymbolsScope = new RestrictedSymbolsScope(Context);
                }
                return m_RestrictedSymbolsScope;
            }
        }

        public IIdentDisplayStringProviderFactory IdentDisplayStringProviderFactory
        {
            get
            {
                // Built on first use from three parts: a restricted-symbols provider scoped to
                // RestrictedSymbolsScopeInstance, the display-string factory loaded through the
                // DlcManager, and the extraction interface. It is kept for the life of the
                // instance.
                if (m_IdentDisplayStringProviderFactory == null)
                {
                    IRestrictedSymbolsProvider restrictedSymbolsProvider = RestrictedSymbolsProviderFactory.CreateScopedInstance(RestrictedSymbolsScopeInstance);
                    IDisplayStringProviderFactory displayStringProviderFactory = WorkingContext.DlcManager.Load("Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory") as IDisplayStringProviderFactory;
                    m_IdentDisplayStringProviderFactory = new IdentDisplayStringProviderFactory(ExtractionInterface, restrictedSymbolsProvider, displayStringProviderFactory);
                }
                return m_IdentDisplayStringProviderFactory;
            }
        }

        /// <summary>
        /// Gets the SymbolKeyFactory.
        /// </summary>
        public ISymbolKeyFactory SymbolKeyFactory
        {
            get
            {
                // Built once from a verbatim display-string provider over the absolute mnemonic
                // constants. Symbolic keys are therefore always formatted with absolute mnemonics
                // and verbatim strings. A teardown does not reset it.
                if (m_SymbolKeyFactory == null)
                {
                    var mnemonicConstantByMnemonicProvider = new MnemonicConstantsProviderStatic(ExtractionInterface.MnemonicConstantsByMnemonic(Mnemonic.Absolute));
                    var displayStringProvider = ((IIdentDisplayStringProviderFactoryPrivate)IdentDisplayStringProviderFactory).CreateIdentDisplayStringProvider(mnemonicConstantByMnemonicProvider, IdentDisplayStringStrategies.Verbatim);
                    m_SymbolKeyFactory = new SymbolKeyFactory(displayStringProvider);
                }

                return m_SymbolKeyFactory;
            }
        }
        #region IBaseIdentManager Members
        #region IRegister Members

        /// <summary>
        /// Gets a cookie <see cref="IIdentManagerCookie"/> 
        /// which represents the presence of an event interested consumer
        /// or the presence of an idle consumer which would like to influence
        /// states of the IdentManager.
        /// </summary>
        /// <returns>The cookie</returns>  
        public IIdentManagerCookie Register()
        {
            // The default register mode marks an eventing consumer, matching Register(true).
            return Register(IdentManagerRegisterMode.Default);
        }

        /// <summary>
        /// Performs the unregister without asserts.
        /// </summary>
        /// <param name="cookie">The IIdentManagerCookie.</param>
        public void PerformUnregister(IIdentManagerCookie cookie)
        {
            UnRegister(cookie);
        }

        /// <summary>
        /// Convenience method for unregistration of message sink. See
        /// <see cref="IRegister.UnRegister"/> for details.
        /// </summary>
        /// <param name="cookie">The <see cref="IIdentManagerCookie"/> with
        /// which the client was registered before</param>
        public virtual void UnRegister(IIdentManagerCookie cookie)
        {
            if (m_IdentManagerAlreadyDisposed)
            {
                return;
            }

            if (m_RegisterCookies == null || !m_RegisterCookies.ReturnCookie(cookie))
            {
                throw new IdentManagerException("The returned cookie is not used any more");
            }

            // Must run before the cleanup below, because it reads m_RegisterCookies, which the
            // cleanup sets to null. With zero cookies the mode becomes None here.
            RevalidateIdentManagerMode();

            if (m_RegisterCookies.Count == 0 && !m_CookieProviderCreation)
            {
                m_RegisterCookies = null;
                m_MddServiceProxy = null;
                m_IdentDisplayStringProviderDict = null;
                m_StorageManager?.UnloadContent_XmlPartStorage();
                // Only a real facade goes through DeInitDictionaryFacade; a dummy or null facade
                // is left as it is.
                if (IsDictionaryFacadeInitialized)
                {
                    DeInitDictionaryFacade();
                }
                m_CachedMemberRoot = null;
                ResetUnitService();
                ++m_IdentLifeTimeId;
            }
        }

        private void ResetUnitService()
        {
            if (Context != null)
            {
                Context.ResetUnitInfo();
            }
        }

        public virtual IIdent Get(int refId)
        {
            // Returns whatever the facade gives for the id, so callers such as IdentExists treat
            // null as unknown.
            return IdentDictionaryFacade.Get(refId);
        }

        Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal IBaseIdentManagerPrivate.IdentFactory
        {
            get { return m_IdentFactory as Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory.IIdentFactoryInternal; }
        }

        public IIdentPrivate Get(RefId refId)
        {
            // The cast throws InvalidCastException if the facade returns an ident that does not
            // implement the private interface.
            return (IIdentPrivate)IdentDictionaryFacade.Get((int)refId);
        }

        public bool IdentExists(int refId)
        {
            return Get(refId) != null;
        }

        /// <summary>
        /// Refuses read-only mode and unknown ids. Only temporary ids change the reference count;
        /// persistent ids are just validated.
        /// </summary>
        public virtual void AddReference(int refId)
        {
            EnsureNotInReadOnlyMode();

            IIdent ident = Get(refId);

            if (ident == null)
            {
                throw new IdentManagerException("The identifier refID does not belong to a known ident.");
            }

            if (((RefId)refId).IsTemporary())
            {
                ident.AddReference();
            }
        }

        /// <summary>
        /// Increments the count directly on the concrete Ident, without the read-only or id checks.
        /// The cast throws for other implementations.
        /// </summary>
        public void AddReference(IIdent ident)
        {
            ((Ident)ident).TempRefCount++;
        }

        public virtual void DeleteReference(int refId)
        {
            EnsureNotInReadOnlyMode();

            IIdent ident = Get(refId);

            if (ident == null)
            {
                throw new IdentManagerException("The identifier refID does not belong to a known ident.");
            }

            if (((RefId)refId).IsTemporary())
            {
                ident.DeleteReference();
            }
        }

        public void DeleteReference(IIdent ident)
        {
            ((Ident)ident).TempRefCount--;
            // Removal needs both a count of zero or below and a negative RefId. Example: with
            // count 1 and RefId −5, the count becomes 0 and the ident is removed; with RefId 12,
            // it stays in the facade at count 0.
            if (((Ident)ident).TempRefCount <= 0 && ident.RefId < 0)
            {
                IdentDictionaryFacade.Remove(ident);
            }
        }

        /// <summary>
        /// Does nothing in the base class.
        /// </summary>
        public virtual void Purge()
        {

        }

        public void RefreshMaxLStack()
        {
            EnsureNotInReadOnlyMode();
            // Unlike UpdateLStack and the L-stack getters, this and the other L-stack commands
            // below refuse read-only mode.
            m_LstackManager.RefreshMaxLStack();
        }

        public virtual IInitInfo CreateInitInfo()
        {
            EnsureNotInReadOnlyMode();
            // Refuses read-only mode, then lets the extraction interface create the init info.
            return ExtractionInterface.CreateInitInfo();
        }

        public virtual bool HasOnlineParent
        {
            get
            {
                return Context.Block.IsOnlineOrTransient;
            }
        }

        public ICoreObject Target
        {
            get { return Context.Target.TargetCoreObject; }
        }

        public IWorkingContext WorkingContext => m_WorkingContext;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public VELVOTROInfo PLC => m_PLC ?? (m_PLC = Target?.GetTargetInfo());

        public bool MunichMode
        {
            get { return m_MunichMode; }
            set
            {
                EnsureNotInReadOnlyMode();

                m_MunichMode = value;
            }
        }

        public IIdentStorageManager StorageManager => m_StorageManager;
        internal DependencyAbstraction.Tag.TagServiceEncapsulatingModule.IIMTagServiceSubsystem TagSubsystem => m_TagSubsystem;

        /// <summary>
        /// A second call returns at once. A real facade is swapped for the dummy, references are
        /// dropped and the disposed flag is set. After that, UnRegister ignores its calls, and
        /// MddService and LibService return null. Cookies are neither returned nor cleared here.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }
            if (IdentDictionaryFacade != null && !(IdentDictionaryFacade is IdentDictionaryDummy))
            {
                DisposeIdentDictionaryFacade();
            }
            Context = null;
            m_WorkingContext = null;
            m_IdentFactory = null;
            m_StorageManager = null;
            m_LibService = null;
            m_MddServiceProxy = null;
            m_IdentManagerAlreadyDisposed = true;

        }

        #endregion
        #endregion

        #region ILstack Member

        #region Public L-Stack Properties

        public long ClassicLStackInitSize
        {
            // Reading needs no mode check. Setting refuses read-only mode and writes straight into
            // the classic L-stack info.
            get { return m_LstackManager.ClassicLStackInfo.InitSizeInBits; }
            set
            {
                EnsureNotInReadOnlyMode();
                m_LstackManager.ClassicLStackInfo.InitSizeInBits = value;
            }
        }

        public long TypeSafeLStackInitSize
        {
            get { return m_LstackManager.TypeSafeLStackInfo.InitSizeInBits; }
            set
            {
                EnsureNotInReadOnlyMode();
                m_LstackManager.TypeSafeLStackInfo.InitSizeInBits = value;
            }
        }

        #endregion Public L-Stack Properties

        public void LStackReset(bool refreshLStack)
        {
            EnsureNotInReadOnlyMode();
            m_LstackManager.LStackReset(refreshLStack);
        }

        public void ResetLStackToInit()
        {
            EnsureNotInReadOnlyMode();
            m_LstackManager.ResetLStackToInit();
        }

        public void SuspendLStackAccountingForUser()
        {
            EnsureNotInReadOnlyMode();
            m_LstackManager.SuspendLStackAccountingForUser();
        }

        public void ResumeLStackAccountingForUser()
        {
            EnsureNotInReadOnlyMode();
            m_LstackManager.ResumeLStackAccountingForUser();
        }

        public uint UpdateLStack(uint bitSize, uint absOffset, uint widestMemberSize, LocalStackStorageType lStackType, bool absOffsetIsUnknown)
        {
            // Passes straight through to the L-stack manager without the read-only check.
            return m_LstackManager.UpdateLStack(bitSize, absOffset, widestMemberSize, lStackType, absOffsetIsUnknown);
        }

        public long GetCurrentClassicLStack()
        {
            return m_LstackManager.GetCurrentClassicLStack();
        }

        public long GetMaxClassicLStack()
        {
            return m_LstackManager.MaxClassicLStack;
        }

        public long GetMaxTypeSafeLStack()
        {
            return m_LstackManager.MaxTypeSafeLStack;
        }
        #endregion ILstack Member

        /// <summary>
        /// Convenience-Method for registration at the manager object which needs events.
        /// See <see cref="IRegister.Register"/> for details.
        /// </summary>
        /// <param name="needsEvents">Specify if the client is interested in event notifications.</param>
        /// <returns>The <see cref="IIdentManagerCookie"/> you get back from this function
        /// is needed for unregistration</returns>
        public IIdentManagerCookie Register(bool needsEvents)
        {
            // True maps to the default eventing mode, and false maps to NoEventStopper.
            return needsEvents
                       ? Register(IdentManagerRegisterMode.Default)
                       : Register(IdentManagerRegisterMode.NoEventStopper);
        }

        /// <summary>
        /// Registers an event sink which wishes to get notified about changes.
        /// Either to receive IntelliSense events and use the idle time to increase
        /// the performance of the parser or to receive validity events about idents.
        /// </summary>
        /// <param name="registerMode">The register mode.</param>
        /// <returns>A cookie object which has to be passed to <see cref="IRegister.UnRegister"/>
        /// in order to unregister from the service at shutdown.</returns>
        public virtual IIdentManagerCookie Register(IdentManagerRegisterMode registerMode)
        {
            IIdentManagerCookie retValue;

            if (m_RegisterCookies == null)
            {
                // wenn kein CookieProvider da ist, wird hier ein neuer Cookie erzeugt.
                m_CookieProviderCreation = true;
                m_RegisterCookies = new CookieProvider(this);
                retValue = m_RegisterCookies.GetNewCookie(registerMode, true);
                RevalidateIdentManagerMode();
                m_CookieProviderCreation = false;
            }
            else
            {
                retValue = m_RegisterCookies.GetNewCookie(registerMode, true);
                RevalidateIdentManagerMode();
            }
            return retValue;
        }

        public IIdentManagerAlarmService IIAS => m_AlarmService;

        public bool IsDisposed => m_IdentManagerAlreadyDisposed;
        public CookieProvider IdentManagerCookieProvider => m_RegisterCookies;

        #region Fields
        protected bool m_IdentManagerAlreadyDisposed;
        protected IMDDService m_MddServiceProxy;
        protected IWorkingContext m_WorkingContext;
        #endregion

        public bool AdaptForEventingActive { get; set; }

        /// <summary>
        /// Gets the member root of the context block.
        /// </summary>
        public IMemberDataView GetMemberRoot()
        {
            if (m_CachedMemberRoot == null)
            {
                if (!Context.ExternalContext.ContextObject_IsABlock)
                {
                    return null;
                }
                m_CachedMemberRoot = BlockInterfaceHelper.CreateDataView(ExternalContext.ContextObject);
            }
            return m_CachedMemberRoot;
        }

        /// <summary>
        /// Gets a <see cref="Ident"/> out of the Symbol dictionary via the QName of the variable.
        /// </summary>
        /// <param name="name">The name - <see cref="PLObject.Name"/>.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="modifier">The modifier.</param>
        /// <param name="searchForTemp">true, iff also temporary idents should be searched.</param>
        /// <returns>The corresponding <see cref="Ident"/>.</returns>
        public IIdent GetIdentFromSymbolicDictionary(string name, OperandScope scope, AccessModifier modifier, bool searchForTemp)
        {
            IdentSearchMode searchMode = searchForTemp ? IdentSearchMode.All : IdentSearchMode.Persistent;

            ISymbolicDictionaryKey key = SymbolKeyFactory.CreateFromRealObjectName(name, scope, modifier);
            IIdent result = IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchMode);
            // nur bestehende globale symbole werden im Editor (IntelliSense) erkannt.
            // wir müssen hier einen Workaroud reinbauen, damit wir solche namen trotzdem erkennen.
            if (result == null && scope == OperandScope.Local)
            {
                key = SymbolKeyFactory.CreateFromRealObjectName(name, OperandScope.Global, modifier);
                result = IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchMode);
                if (result == null)
                {
                    key = modifier == AccessModifier.None
                              ? SymbolKeyFactory.Create(name, OperandScope.Unscoped)
                              : SymbolKeyFactory.CreateFromRealObjectName(name, OperandScope.Unscoped, modifier);
                    result = IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchMode);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a <see cref="Ident"/> out of the Symbol dictionary specified by the scope.
        /// </summary>
        /// <param name="symbolicDictName">The complex symbol name.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="searchForTemp">true, iff also temporary idents should be searched.</param>
        /// <returns>The corresponding <see cref="Ident"/>.</returns>
        public IIdent GetIdentFromSymbolicDictionary(string symbolicDictName, OperandScope scope, bool searchForTemp)
        {
            // Does a single lookup with a key built directly from the complex name, with no scope
            // fallback.
            ISymbolicDictionaryKey key = SymbolKeyFactory.Create(symbolicDictName, scope);
            return IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchForTemp ? IdentSearchMode.All : IdentSearchMode.Persistent);
        }
        public bool IsFailsafeBlock(IBlock block)
        {
            return m_SafetySubsystem.IsSafetyBlock(block);
        }

        /// <summary>
        /// Finds a per refId and additional persistency attributes.
        /// </summary>       
        /// <param name="block">The firstAccess for the four correct IdentInfos</param>
        /// <param name="searchForTemp">Switch to decide whether to search in the temporary idents</param>
        /// <param name="respectCreationId">Iff true, CreationId will also be used as filter criterion.</param>
        /// <returns>Returns the interfaceaccess idents</returns>
        public IBlockInterfaceInfo FindBlockInterfaceInfo(ICodeBlockOperand block, bool searchForTemp, bool respectCreationId = true)
        {
            IEnumerable<IIdent> idents = GetEnumeratorForFindBlockInterfaceInfo(searchForTemp);
            if (idents == null)
            {
                return null;
            }

            foreach (IBlockInterfaceInfoPrivate ident in idents)
            {
                if (ident.TypeOperandRefId == block.RefId &&
                    ident.StructureModified == block.StructureModified &&
                    ident.ParameterModified == block.ParameterModified)
                {
                    if (ident.CreationId == ((CodeBlockOperand)block).CreationId ||
                        !respectCreationId)
                        return ident;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a per refId and additional persistency attributes.
        /// </summary>       
        /// <param name="block">The firstAccess for the four correct IdentInfos</param>
        /// <param name="blockInterfaceInfoXml">The blockInterfaceInfo as xml type</param>
        /// <param name="searchForTemp">Switch to decide whether to search in the temporary idents</param>
        /// <param name="respectCreationId">Iff true, CreationId will also be used as filter criterion.</param>
        /// <returns>Returns the interfaceaccess idents</returns>
        public IBlockInterfaceInfo FindBlockInterfaceInfo(ICodeBlockOperand block, BlockInterfaceInfoXmlType blockInterfaceInfoXml, bool searchForTemp, bool respectCreationId = true)
        {
            IEnumerable<IIdent> idents = GetEnumeratorForFindBlockInterfaceInfo(searchForTemp);
            if (idents == null)
            {
                return null;
            }
            foreach (IBlockInterfaceInfoPrivate ident in idents)
            {
                if (ident.TypeOperandRefId == block.RefId &&
                    ident.StructureModified == blockInterfaceInfoXml.StructureModifiedTS &&
                    ident.ParameterModified == blockInterfaceInfoXml.ParameterModifiedTS)
                {
                    if (ident.CreationId == blockInterfaceInfoXml.CreationId ||
                        !respectCreationId)
                        return ident;
                }
            }
            return null;
        }

        /// <summary>
        /// The block interface infos among the temporary or the persistent idents (IdentManager serves the persistent ones
        /// itself and the temporary ones from here).
        /// </summary>
        internal virtual IEnumerable<IIdent> GetEnumeratorForFindBlockInterfaceInfo(bool searchForTemp)
        {
            return searchForTemp
                ? IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(IBlockInterfaceInfo), false)
                : IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IBlockInterfaceInfo), false);
        }

        public IIdent LocalLookUpByNameInBlock(CrossRefLocation? xRefLocation, IBlock blockBl, string name, AccessModifier modifier)
        {
            // Both local lookups share LocalLookUpByName and differ only in whether a block or a
            // data type is searched.
            return LocalLookUpByName(xRefLocation, blockBl, name, modifier);
        }

        public IIdent LocalLookUpByNameInUDT(CrossRefLocation? xRefLocation, IUserDataType udtBl, string name, AccessModifier modifier)
        {
            return LocalLookUpByName(xRefLocation, udtBl, name, modifier);
        }

        /// <summary>
        /// Finds a <see cref="SymbolicIdent"/> by the QName of the symbol.
        /// </summary>
        /// <param name="structurePath">The firstAccess for the four correct symbolic names</param>
        /// <param name="scope">The operand Scope of the symbol.</param>
        /// <param name="modifier">The access modifier.</param>
        /// <param name="searchForTemp">Switch to decide whether to search in the temporary idents.</param>
        /// <param name="simpleAccessModifier">The simple access modifier.</param>
        /// <returns>Returns SymbolIdent or a simple access which represents the per name addressed symbol.</returns>
        public IIdent FindIdentByStructurePath(PathElement[] structurePath, OperandScope scope, AccessModifier modifier, bool searchForTemp = false, SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None)
        {
            return FindIdentByStructurePathPrivate(structurePath, scope, modifier, searchForTemp, simpleAccessModifier);
        }

        /// <summary>
        /// Refuses read-only mode and tries a direct lookup first. If nothing is found and no
        /// modifier was given, a path of two or more elements is retried after resolving slice
        /// accesses inside it, using the resolved path and modifier. A single-element path, or a
        /// failed modifier check, returns null.
        /// </summary>
        public IIdent FindIdentByStructurePathPrivate(PathElement[] structurePath, OperandScope scope, AccessModifier modifier, bool searchForTemp, SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None)
        {
            EnsureNotInReadOnlyMode();

            IIdent identFound = FindIdentByStructurePathInternal(structurePath, scope, modifier, searchForTemp, simpleAccessModifier);
            if (identFound != null ||
                modifier != AccessModifier.None)
            {
                return identFound;
            }

            if (structurePath.Length <= 1)
            {
                return null;
            }

            var tupStruct = new StructuredPath(structurePath).ResolveSliceAccess_InsidePath(modifier);

            if (tupStruct.Item1 != ModifierCheck.OK)
            {
                return null;
            }

            return FindIdentByStructurePathInternal(tupStruct.Item2.Elements, scope, tupStruct.Item3, searchForTemp, simpleAccessModifier);
        }

        /// <summary>
        /// The path is split into names, indices and dereference flags. A non-Local scope tries a
        /// Local key, then the requested scope. Local tries Global, then Unscoped, then Local.
        /// Example: scope Global looks up Local and then Global; scope Local looks up Global,
        /// Unscoped and Local, stopping at the first hit.
        /// </summary>
        private IIdent FindIdentByStructurePathInternal(PathElement[] structurePath, OperandScope scope, AccessModifier modifier, bool searchForTemp, SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None)
        {
            string[] nameList;
            int[][] indicesList;
            DerefFlags[] derefFlags;
            IdentManagerInternalHelper.FractionizeStructurePath(structurePath, out nameList, out indicesList, out derefFlags);

            IdentSearchMode searchMode = searchForTemp ? IdentSearchMode.All : IdentSearchMode.Persistent;
            // As in the ident repository, whether any path element carries indices decides how
            // the key string is built.
            IdentStringConfiguration configuration = new IdentStringConfiguration(false, SimaticStorage.HasIndices(indicesList));

            ISymbolicDictionaryKey key;
            IMnemonicConstants mnemonicConstants = ExtractionInterface.MNemonicConstants;
            if (scope != OperandScope.Local)
            {
                key = SymbolKeyFactory.CreateFromComplexIdentName(OperandScope.Local, nameList, indicesList, derefFlags,
                    Get, modifier, mnemonicConstants, configuration, simpleAccessModifier);
                IIdent result = IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchMode);
                if (result == null)
                {
                    key = SymbolKeyFactory.CreateFromComplexIdentName(scope, nameList, indicesList, derefFlags,
                        Get, modifier, mnemonicConstants, configuration, simpleAccessModifier);
                    result = IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchMode);
                }
                return result;
            }
            key = SymbolKeyFactory.CreateFromComplexIdentName(OperandScope.Global, nameList, indicesList, derefFlags,
                Get, modifier, mnemonicConstants, configuration, simpleAccessModifier);
            IIdent resultByLocalScope = IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchMode);
            if (resultByLocalScope == null)
            {
                key = SymbolKeyFactory.CreateFromComplexIdentName(OperandScope.Unscoped, nameList, indicesList, derefFlags,
                    Get, modifier, mnemonicConstants, configuration, simpleAccessModifier);
                resultByLocalScope = IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchMode);
            }
            if (resultByLocalScope == null)
            {
                key = SymbolKeyFactory.CreateFromComplexIdentName(OperandScope.Local, nameList, indicesList, derefFlags,
                    Get, modifier, mnemonicConstants, configuration, simpleAccessModifier);
                resultByLocalScope = IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchMode);
            }
            return resultByLocalScope;
        }

        /// <summary>
        /// Without an index, it reports the member's own name, type, offset and bit size, and
        /// indices only for arrays. With an index, the bit size comes from the member and the
        /// offset, name and type from the element the index type reaches. A reference-typed element
        /// takes its type from the member instead. arraySwType stays undefined and refIndices null
        /// unless a branch sets them.
        /// </summary>
        public void GetAccessObjectInfoOutOfNavigatorItem(IMember member, PathElement pathElement,
                                                         bool isIndexed,
                                                         out int[] refIndices, out IImType swType,
                                                         out IImType arraySwType,
                                                         out uint offset, out string name, out uint bitSize,
                                                         out DerefFlags dereFlag, ParameterArea area)
        {
            refIndices = null;
            arraySwType = TypeSystem.ImTypeFactory.CreateUndefType();
            dereFlag = pathElement.DerefFlagsValue;
            if (isIndexed)
            {
                bitSize = member.GetBitSizeFromMember(area);

                uint memberRelOffset = AccessObject.GetRelOffset(member, pathElement.GetTypeOfIndex(this), out var newMemberOut);
                offset = memberRelOffset;
                name = newMemberOut.Name;
                swType = TypeSystem.ImTypeFactory.CreateImTypeForMember(newMemberOut);
                if (swType.IsReferenceType)
                {
                    swType = TypeSystem.ImTypeFactory.CreateImTypeForMember(member);
                    if (swType.TypeClass == TypeClass.Array)
                    {
                        arraySwType = TypeSystem.ImTypeFactory.CreateImTypeForArrayMember(member);
                    }
                }
                else
                {
                    // For a non-reference element, the array type comes from the element when the
                    // parent is an array, and from the member itself when the parent is any string
                    // type.
                    ITypeData parentTypeData = member.Parent.TypeData;
                    if (parentTypeData.IsArray)
                    {
                        arraySwType = TypeSystem.ImTypeFactory.CreateImTypeForArrayMember(newMemberOut);
                    }
                    else if (parentTypeData.IsAnyString)
                    {
                        arraySwType = TypeSystem.ImTypeFactory.CreateImTypeForArrayMember(member);
                    }
                }

                refIndices = pathElement.Indices;
            }
            else
            {
                name = member.Name;
                swType = TypeSystem.ImTypeFactory.CreateImTypeForMember(member);
                if (member.TypeData.IsArray)
                {
                    arraySwType = TypeSystem.ImTypeFactory.CreateImTypeForArrayMember(member);
                    refIndices = pathElement.Indices;
                }
                offset = member.GetRelOffset(area);
                bitSize = member.GetBitSizeFromMember(area);
            }
        }

        /// <summary>
        /// Returns null for a null or empty path. A single lookup uses a data-type-access key, and
        /// the `as` cast yields null when the found ident is of another kind.
        /// </summary>
        public IDataTypeAccess FindDataTypeAccess(PathElement[] structurePath, bool searchForTemp, AccessModifier modifier = AccessModifier.None)
        {
            if (structurePath == null || structurePath.Length == 0)
            {
                return null;
            }

            string[] nameList;
            int[][] indicesList;
            DerefFlags[] derefFlags;
            IdentManagerInternalHelper.FractionizeStructurePath(structurePath, out nameList, out indicesList, out derefFlags);

            ISymbolicDictionaryKey key = SymbolKeyFactory.CreateFromDataTypeAccessData(nameList, indicesList, derefFlags,
               Get, modifier, ExtractionInterface.MNemonicConstants);

            IdentSearchMode searchMode = searchForTemp ? IdentSearchMode.All : IdentSearchMode.Persistent;

            IIdent result = IdentDictionaryFacade.GetFromSymbolicDictionary(key, searchMode);
            return result as IDataTypeAccess;
        }

        /// <summary>
        /// Returns the first indirect DB access that matches the interface access's RefId, the
        /// absolute offset and the width, or null if none matches.
        /// </summary>
        public IIndirectDBAccess FindIndirectDBAccess(bool searchForTemp, IIdent interfaceAccess, uint absOffset, OperandWidth width)
        {
            IEnumerable<IIdent> idents = searchForTemp
                                                  ? IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(IIndirectDBAccess), false)
                                                  : IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IIndirectDBAccess), false);

            foreach (IndirectDBAccess ident in idents)
            {
                if (ident.InterfaceAcesssRefId == interfaceAccess.RefId &&
                    ident.AbsOffset == absOffset &&
                    ident.Width == width)
                {
                    return ident;
                }
            }
            return null;
        }

        /// <summary>
        /// Lookup a DB-Ident in Cache.
        /// </summary>
        /// <param name="blockNumber">The Number of the DBBlock.</param> 
        /// <param name="bDepDBIdent">flag if the IdentClass is from DepDBBlock</param>
        /// <param name="searchAbsBlock">flag if the Ident is Absolute</param>
        /// <param name="searchForTemp">search in temporary idents</param>
        public IList<DBBlock> FindDBInCache(int blockNumber,
                                                    bool bDepDBIdent,
                                                    bool searchForTemp,
                                                    bool searchAbsBlock = false)
        {
            var identClass = bDepDBIdent ? typeof(IDepDBBlock) : typeof(IAufDBBlock);
            IEnumerable<IIdent> idents;
            IList<DBBlock> dbs = new List<DBBlock>();
            if (searchForTemp)
                idents = IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(identClass, false);
            else
                idents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(identClass, false);

            foreach (DBBlock ident in idents)
            {
                if (ident != null &&
                    blockNumber == ident.Number &&
                    ident.IdentState != IdentStates.Deleted)
                {
                    if (searchAbsBlock)
                    {
                        if (ident.IsAbsolute())
                        {
                            dbs.Add(ident);
                        }
                    }
                    else
                    {
                        dbs.Add(ident);
                    }
                }
            }
            return dbs;
        }

        /// <summary>
        /// Lookup an address in Cache.
        /// </summary>
        /// <param name="welratorStorageRefID">The welratorStorageRefID.</param>
        /// <param name="searchForTemp">flag if the Ident is temporary</param>
        /// <returns>The corresponding <see cref="IIdent"/></returns>
        public IAddress FindAddress(int welratorStorageRefID, bool searchForTemp)
        {
            IEnumerable<IIdent> idents;

            if (searchForTemp)
            {
                idents = IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(IAddress), true);
            }
            else
            {
                idents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IAddress), true);
            }

            foreach (Address ident in idents)
            {
                if (ident.WelratorStorageRefID == welratorStorageRefID)
                {
                    return ident;
                }
            }

            return null;
        }

        /// <summary>
        /// Lookup a Block in Cache.
        /// </summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="blockNumber">The Number of the block.</param> 
        /// <param name="searchForTemp">flag if the Ident is temporary</param>
        /// <param name="searchAbsBlock">flag if the Ident is Absolute</param>
        public TypeOperand FindBlockInCache(BlockClass blockType, int blockNumber, bool searchForTemp,
                                                    bool searchAbsBlock = false)
        {
            IEnumerable<IIdent> idents;

            if (searchForTemp)
            {
                idents = IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(ITypeOperand), true);
            }
            else
            {
                idents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(ITypeOperand), true);
            }

            foreach (TypeOperand ident in idents)
            {
                if (ident is DepDBBlock)
                {
                    continue;
                }

                // Blocks with state deleted are skipped unless Global Compile is active
                bool considerDeleted = !m_ActiveOptions.HasFlag(IdentManagerOptions.GlobalCompile);

                if (((ident.IdentState & IdentStates.Deleted) != 0) && considerDeleted)
                {
                    continue;
                }

                if (blockType == ident.BlockType && blockNumber == ident.Number)
                {
                    if (searchAbsBlock)
                    {
                        if (!ident.IsAbsolute())
                        {
                            continue;
                        }

                        return ident;
                    }

                    return ident;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Collects every persistent type operand whose block core object equals the given one; the
        /// list is empty when none does.
        /// </summary>
        internal List<ITypeOperand> FindBlockInCache(ICoreObject blockObj)
        {
            List<ITypeOperand> result = new List<ITypeOperand>();
            IEnumerable<IIdent> idents = IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(ITypeOperand), false);

            foreach (ITypeOperand ident in idents)
            {
                ICoreObject blockFromIdent = ident.GetBlock();
                if (blockFromIdent != null && blockFromIdent.Equals(blockObj))
                {
                    result.Add(ident);
                }
            }
            return result;
        }

        /// <summary>
        /// Lookup a ident and add Location.
        /// </summary>
        /// <param name="name">The Name of the <see cref="Ident"/>.</param> 
        /// <param name="scope">The Scope of the <see cref="Ident"/>.</param>
        /// <param name="modifier">Access Modifier</param>
        /// <param name="xRefLocation">the location</param>
        public IIdent FindIdentAndAddLocation(string name, OperandScope scope, AccessModifier modifier, CrossRefLocation? xRefLocation)
        {
            IIdent retValue = GetIdentFromSymbolicDictionary(name, scope, modifier, !xRefLocation.HasValue);

            if (retValue == null && scope == OperandScope.Local)
            {
                return FindIdentAndAddLocation(name, OperandScope.Global, modifier, xRefLocation) ??
                       FindIdentAndAddLocation(name, OperandScope.Unscoped, modifier, xRefLocation);
            }
            if (retValue != null)
            {
                PostProcessFindIdentAndAddLocation(retValue, xRefLocation);
            }
            return retValue;
        }

        public virtual IDisposable Transaction()
        {
            // The base manager has no transaction work and returns a no-op handle.
            return OnDispose.DoNothing();
        }

        internal void EnsureNotInReadOnlyMode()
        {
            // Throws only when the mode equals ReadOnly exactly.
            if (CheckIfReadOnlyModeIsActive())
            {
                throw new InvalidIdentManagerAccessException("The current access to IdentManager is not allowed in ReadOnlyMode");
            }
        }

        public bool CheckIfReadOnlyModeIsActive()
        {
            return CurrentIdentManagerMode == IdentManagerMode.ReadOnly;
        }

        /// <summary>
        /// The base manager only swaps in the dummy facade; derived managers can add their own
        /// cleanup.
        /// </summary>
        protected virtual void DeInitDictionaryFacade()
        {
            DisposeIdentDictionaryFacade();
        }

        /// <summary>
        /// Resetting the state to None lets the next InitReaderMode build a new facade. The
        /// repository is kept and reaches the new facade through its delegate.
        /// </summary>
        private void DisposeIdentDictionaryFacade()
        {
            IdentDictionaryFacade = new IdentDictionaryDummy(this);
            m_IdentManagerInitState = InitializationState.None;
        }

        /// <summary>
        /// This method will be overridden in derived clases because an add is
        /// different depending on the states of the ident and the BL.
        /// </summary>
        public virtual void PostProcessFindIdentAndAddLocation(IIdent ident, CrossRefLocation? xRefLocation)
        {
            // The base manager cannot record locations and throws for any location. Without one,
            // it adds a temporary reference on the concrete ident.
            if (xRefLocation != null)
            {
                throw new TempIdentManagerXRefLocationNotSupportedException();
            }
            ((Ident)ident).AddReference();
        }

        /// <summary>
        /// Returns Standard unless a target exists and its feature set reports the one feature-set
        /// error checked here, in which case it returns Upgrade. The check reads PLC, which caches
        /// the target info.
        /// </summary>
        private IdentManagerExecutionMode GetExecutionMode()
        {
            IdentManagerExecutionMode executionMode = IdentManagerExecutionMode.Standard;

            if (Target != null)
            {
                var mddErrorInfo = PLC.FeatureSetProvider.GetFeatureSetError();

                if (mddErrorInfo == FeatureSetError.OfflineUnsupportedTIA)
                {
                    executionMode = IdentManagerExecutionMode.Upgrade;
                }
            }

            return executionMode;
        }

        #region private methods

        private void RevalidateIdentManagerMode()
        {
            // SetIdentManagerMode runs only when the recalculated mode differs, so the same mode
            // does not rerun initialisation.
            IdentManagerMode recalculatedMode = DetermineIdentManagerMode_BasedOnCookies();
            if (CurrentIdentManagerMode != recalculatedMode)
            {
                SetIdentManagerMode(recalculatedMode);
            }
        }

        /// <summary>
        /// A change from None to ReadOnly runs reader-only initialisation. Any mode with the
        /// ReadWrite bit runs Init, after a reload on the storage manager when coming from
        /// ReadOnly. Other changes, such as to None or from read-write to ReadOnly, only store the
        /// mode.
        /// </summary>
        protected virtual void SetIdentManagerMode(IdentManagerMode newMode)
        {
            IdentManagerMode prevMode = CurrentIdentManagerMode;
            CurrentIdentManagerMode = newMode;

            if (prevMode == IdentManagerMode.None &&
                newMode == IdentManagerMode.ReadOnly)
            {
                InitReaderMode(true);
                return;
            }
            if ((newMode & IdentManagerMode.ReadWrite) != 0)
            {
                if (prevMode == IdentManagerMode.ReadOnly)
                {
                    // quick hack: reload FILC-Meta to get an actuall value for IsSafetyBlock
                    m_StorageManager.TEMPORARY_ReloadFILCMeta();
                }

                Init();
            }
        }

        /// <summary>
        /// With zero cookies the mode is None. Eventing cookies give ReadWrite, plus
        /// EventHandlingEnabled when there are no stoppers. With stoppers, EventHandlingDisabled is
        /// added only if the current mode already has an event flag. Without eventing cookies,
        /// not-affected or stopper cookies still give ReadWrite, and otherwise the mode is
        /// ReadOnly. Example: one eventing and one stopper cookie in ReadWrite|EventHandlingEnabled
        /// gives ReadWrite|EventHandlingDisabled.
        /// </summary>
        private IdentManagerMode DetermineIdentManagerMode_BasedOnCookies()
        {
            IdentManagerMode retValue;
            if (m_RegisterCookies.Count == 0)
            {
                retValue = IdentManagerMode.None;
            }
            else if (m_RegisterCookies.EventingCookieCount != 0)
            {
                retValue = IdentManagerMode.ReadWrite;
                if (m_RegisterCookies.EventStopperCookieCount != 0 &&
                    ((CurrentIdentManagerMode & IdentManagerMode.EventHandlingEnabled) != 0 ||
                     (CurrentIdentManagerMode & IdentManagerMode.EventHandlingDisabled) != 0)
                    )
                {
                    retValue |= IdentManagerMode.EventHandlingDisabled;
                }
                else if (m_RegisterCookies.EventStopperCookieCount == 0)
                {
                    retValue |= IdentManagerMode.EventHandlingEnabled;
                }
            }
            else if (m_RegisterCookies.EventingNotAffectedCookieCount != 0 ||
                m_RegisterCookies.EventStopperCookieCount != 0)
            {
                retValue = IdentManagerMode.ReadWrite;
            }
            else
            {
                retValue = IdentManagerMode.ReadOnly;
            }
            return retValue;
        }

        internal bool IsStorageFullyLoaded()
        {
            // True while cookies are held and a storage manager is present.
            return IsInitialized && StorageManager != null;
        }

        /// <summary>
        /// Looks up a single-element path in the block or data type interface, returning null if no
        /// member is found. A local constant is refused when a modifier is given and is otherwise
        /// created as a local constant. Any other member becomes an interface access with the one
        /// path element and the modifier.
        /// </summary>
        private IIdent LocalLookUpByName(CrossRefLocation? xRefLocation, IIECPLObject iECPLObject, string name, AccessModifier modifier)
        {
            var lookupPath = new AccessPath();
            lookupPath.Add(name, Array.Empty<int>());
            var member = IdentManagerInternalHelper.BlockInterfaceLookup(iECPLObject, lookupPath, null);
            var accessPath = new[] { new PathElement(name, null, DerefFlags.None) };
            if (member.State != AccessLookupResult.Found)
            {
                return null;
            }
            var memberFound = member.Member;
            if (memberFound.IsLocalConstantMember())
            {
                if (modifier != AccessModifier.None)
                {
                    return null;
                }
                return m_IdentFactory.Impl.CreateLocalConstant(xRefLocation, memberFound, false);
            }
            return m_IdentFactory.InterfaceSubsystem.CreateInterfaceAccessInternal(xRefLocation, member, accessPath, modifier, false);
        }

        /// <summary>
        /// Gets called after one TREF is edited or deleted. 
        /// </summary>
        /// <param name="tref">The TREF</param>
        /// <param name="closingObject">Old Object closing</param>
        /// <param name="linkedObject">New Object linking</param>        
        /// <param name="linkingRelationId">RelationID of the link</param>
        public bool OnRelinkTextualReference(ICoreObject tref, ICoreObject closingObject, ICoreObject linkedObject, RelationId linkingRelationId)
        {
            // The XML storage manager is passed only when a storage manager exists, and the casts
            // expect the concrete storage classes. IsStorageFullyLoaded is passed as a delegate,
            // so the closure handler checks it when it needs to.
            IdentXmlStorageManager xmlStorageManager = null;
            if (StorageManager != null)
            {
                xmlStorageManager = (IdentXmlStorageManager)((IdentStorageManager)StorageManager).XmlStorageManager;
            }
            return HandleTRefClosure.HandleTRefClose(
                new HandleTRefClosure.TRefClosureInfo(tref, closingObject, linkedObject, linkingRelationId),
                IsStorageFullyLoaded, Get, this.Context.IdentManagerRoot, xmlStorageManager, Context.VersionAwareIdentServiceProvider, Context);
        }

        #endregion

    }
}
