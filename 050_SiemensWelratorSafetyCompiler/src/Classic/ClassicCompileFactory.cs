/*
 * Builds and hands out the parts of the classic failsafe compiler. ClassicCompileFactory binds
 * service interfaces to lookup keys, then creates compiler objects on request, passing itself and
 * the resolved services into their constructors. Some helpers and services are created once and
 * cached in fields; the rest are made fresh on every call. FailsafeSignatureFactory keeps one
 * FailsafeSignature per CPU, and each one forwards checksum requests to a shared signature
 * service. FailsafeErrorInformation counts errors and warnings in a message tree and logs a
 * compile summary, while FailsafeLocationNavigator gives compile messages a location text and a
 * sort order.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.CrossRef;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.IdentManager;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Runtime.Library;
using ISafetyOnlineServiceProvider = global::Siemens.Welrator.Safety.Online.FOM.Package.ISafetyOnlineServiceProvider;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Every object it creates gets this factory as a constructor argument, so those objects can
    /// request further collaborators from the same factory and its cached instances.
    /// </summary>
    class ClassicCompileFactory : AbstractFactory, IClassicCompileFactory
    {
        public ClassicCompileFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// Each Register call binds an interface type to a key, either a literal string or a Dlcs
        /// constant, for the later Resolve&lt;T&gt; calls in this class; a wrong key only shows up
        /// when that interface is resolved.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeData>(Dlcs.Failsafe);
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<ICommandProcessor>("Siemens.Automation.CommonServices.CommandProcessor");
            Register<IFailsafeReleaseManagementService>(Dlcs.FailsafeReleaseManagementService);
            Register<IFolderService>("Siemens.Automation.DomainServices.FolderService");
            Register<ISafetyOnlineServiceProvider>(Dlcs.SafetyOnlineServiceProvider);
            Register<ISyntaxCheck>("BlockLogic.SyntaxCheck");
            Register<IFailsafeBlockManager>(Dlcs.FailsafeBlockManager);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IIECPLSystemfolderService>("PlcLanguages.Blocklogic.SystemfolderService");
            Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);
            Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IBulkService>(Dlcs.BulkService);
            Register<IRuntimegroupChangeConsumer>(Dlcs.RuntimegroupChangeConsumer);
            Register<IFailsafePassword>(Dlcs.FailsafePasswordService);
            Register<IFCpuInfo>("Siemens.Simatic.Hwcn.FHwcn.FEngineItf.FCpuInfo");
            Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
            Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
            Register<IMakeConsistencyInfoService>("Siemens.Simatic.PlcLanguages.PLCrossRef.MakeConsistencyInfoService");
            Register<IMakeServiceWrapper>(Dlcs.MakeServiceWrapper);
            Register<IBlockPatcherCheck>(Dlcs.BlockPatcher);
            Register<ISafetyClientService>(Dlcs.SafetyClientService);
            Register<ILibraryInformationService>("Siemens.Simatic.Safety.Runtime.Library.ClassicLibraryInformationService");
        }
        /// <summary>
        /// Both CreateFailsafeProgram overloads pass the same services and differ only in the first
        /// argument: the CPU itself here, or its program blocks folder below.
        /// </summary>
        public IFailsafeProgram CreateFailsafeProgram(IProgrammableDevice cpu)
        {
            return new FProgram(cpu, this, Resolve<IFailsafeData>(), Resolve<IBlockService>(), Resolve<ICommandProcessor>(), Resolve<IFolderService>(), Resolve<IFailsafeObjectFactory>());
        }
        public IFailsafeProgram CreateFailsafeProgram(IFolder programblocksFolder)
        {
            return new FProgram(programblocksFolder, this, Resolve<IFailsafeData>(), Resolve<IBlockService>(), Resolve<ICommandProcessor>(), Resolve<IFolderService>(), Resolve<IFailsafeObjectFactory>());
        }
        /// <summary>
        /// The runtime group defaults to null and is passed on unchanged, so callers can create an
        /// alg info that has no group attached.
        /// </summary>
        public IFailsafeAlgInfo CreateAlgInfo(IFRuntimegroup rtg = null)
        {
            return new FAlgInfo(this, rtg);
        }
        public F_Param CreateParam(int zwergNr)
        {
            return new F_Param(zwergNr, this, Resolve<IFailsafeObjectFactory>());
        }
        public FNode CreateFNode(FNet net, IClassicNode node, FNode parentNode, int teilpfadNr, int teilpfadInput, int tpnLeftOfTab)
        {
            return new FNode(net, node, parentNode, teilpfadNr, teilpfadInput, tpnLeftOfTab, this, Resolve<IFailsafeObjectFactory>());
        }
        public IFailsafeCompileUnitFactory CreateCompileUnitfactory(IFailsafeIdentManager failsafeIdentManager)
        {
            return new F_CompileUnitFactory(failsafeIdentManager, this, Resolve<IFailsafeObjectFactory>());
        }
        public FInterfaceGenerator CreateInterfaceGenerator()
        {
            return new FInterfaceGenerator(Resolve<ISyntaxCheck>(), DevSetting, this, Resolve<IFailsafeObjectFactory>(), Resolve<IFailsafeLibraryService>());
        }

        /// <summary>
        /// The finder is created on first access and reused afterwards, so every caller shares one
        /// instance built with the services resolved at that moment.
        /// </summary>
        public IBlockFinder BlockFinder
        {
            get
            {
                if (m_BlockFinder == null)
                {
                    m_BlockFinder = new BlockFinder(Resolve<IBlockService>(), Resolve<IFailsafeObjectFactory>());
                }
                return m_BlockFinder;
            }
        }

        /// <summary>
        /// Despite the Create prefix, only the first call constructs the collection; later calls
        /// return the same object, which keeps the services captured on that first call.
        /// </summary>
        public IFailsafeCompileMakroCollection CreateMacroCollection()
        {
            if (m_MacroCollection == null)
            {
                m_MacroCollection = new FCompileMakroCollection(FailsafeObjectFactory, LoadKnowHowProtectionService(), FailsafeLibraryService, LoadFailsafeData(), this);
            }
            return m_MacroCollection;
        }

        /// <summary>
        /// A new compilation object is built for each call, so no state is shared between two
        /// compilations of the same CPU.
        /// </summary>
        public IFailsafeCompilationClassic CreateFailsafeCompilation(IFCpu fCpu)
        {
            return new FailsafeCompilation(fCpu, Resolve<IFailsafeReleaseManagementService>(), Resolve<IFailsafeData>(), this);
        }

        /// <summary>
        /// Cached like the block finder: one F_Block helper per factory, built with the DevSetting
        /// and services found on the first call.
        /// </summary>
        public F_Block CreateClassicBlockHelper()
        {
            if (m_ClassicBlockHelper == null)
            {
                m_ClassicBlockHelper = new F_Block(this, DevSetting, Resolve<IFailsafeKnowHowProtection>(), Resolve<IFailsafeObjectFactory>());
            }
            return m_ClassicBlockHelper;
        }

        /// <summary>
        /// Same caching rule as CreateClassicBlockHelper, applied to the data block helper.
        /// </summary>
        public F_DataBlock CreateClassicDataBlockHelper()
        {
            if (m_ClassicDataBlockHelper == null)
            {
                m_ClassicDataBlockHelper = new F_DataBlock(this, DevSetting, Resolve<IFailsafeKnowHowProtection>(), Resolve<IFailsafeObjectFactory>());
            }
                return m_ClassicDataBlockHelper;
        }

        /// <summary>
        /// Unlike the two block helpers, call blocks are not cached; each call returns a new
        /// instance.
        /// </summary>
        public FCallBlock CreateCallBlock()
        {
            return new FCallBlock(this, DevSetting, Resolve<IFailsafeKnowHowProtection>(), Resolve<IFailsafeObjectFactory>());
        }


        /// <summary>
        /// A new coded driver values data block on every call, built with the same three services
        /// as the other block types.
        /// </summary>
        public FailsafeCodedDriverValuesDataBlock CreateCdvDb()
        {
            return new FailsafeCodedDriverValuesDataBlock(this, DevSetting, Resolve<IFailsafeKnowHowProtection>(), Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// The runtime group is passed first, so each FAlgDB is tied to the group it was created
        /// for.
        /// </summary>
        public FAlgDB CreateAlgDb(IFailsafeRuntimegroup alg)
        {
            return new FAlgDB(alg, this, DevSetting, Resolve<IFailsafeKnowHowProtection>(), Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// Asks the online service provider for IHFCapableOnlineService and casts the result; a
        /// returned object of another type makes the cast throw InvalidCastException, while a null
        /// result passes through to the constructor.
        /// </summary>
        public IFailsafeGlobDB CreateGlobDb()
        {
            return new FGlobDB(Resolve<ISyntaxCheck>(),
                               ((IHFCapableOnlineService)Resolve<ISafetyOnlineServiceProvider>().GetService(typeof(IHFCapableOnlineService))),
                               this, DevSetting, Resolve<IFailsafeKnowHowProtection>(), Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// Gets its online service the same way as CreateGlobDb and additionally receives the
        /// failsafe data.
        /// </summary>
        public FGlobDBCompilerPart CreateGlobDbCompilePart()
        {
            return new FGlobDBCompilerPart(Resolve<ISyntaxCheck>(),
                               ((IHFCapableOnlineService)Resolve<ISafetyOnlineServiceProvider>().GetService(typeof(IHFCapableOnlineService))),
                               Resolve<IFailsafeData>(), this, DevSetting, Resolve<IFailsafeKnowHowProtection>(), Resolve<IFailsafeObjectFactory>());
        }

        public IFailsafeProxyBlock CreateProxyBlock(IFailsafeProgram program, IFCodeBlock codeBlock)
        {
            return new F_ProxyBlock(program, codeBlock, this, DevSetting, Resolve<IFailsafeKnowHowProtection>(), Resolve<IFailsafeObjectFactory>());
        }

        #region LoadMethods

        /// <summary>
        /// Resolved again on every access rather than cached, unlike LoadGlobalHwcnInfo or
        /// LoadSyntaxCheck.
        /// </summary>
        public IFailsafeLibraryService FailsafeLibraryService
        {
            get { return Resolve<IFailsafeLibraryService>(); }
        }

        public IFailsafeBlockManager LoadFailsafeBlockManager()
        {
            return Resolve<IFailsafeBlockManager>();
        }

        public IFailsafeKnowHowFactory LoadKnowHowFactory()
        {
            return Resolve<IFailsafeKnowHowFactory>();
        }

        public IIECPLSystemfolderService LoadSystemFolderService()
        {
            return Resolve<IIECPLSystemfolderService>();
        }

        /// <summary>
        /// Caches the resolved instance; if Resolve returns null the field stays null and the next
        /// call resolves again.
        /// </summary>
        public IHwcnInfo LoadGlobalHwcnInfo()
        {
            if (m_HwcnInfo == null)
            {
                m_HwcnInfo = Resolve<IHwcnInfo>();
            }
            return m_HwcnInfo;
        }

        public IFailsafeKnowHowProtection LoadKnowHowProtectionService()
        {
            return Resolve<IFailsafeKnowHowProtection>();
        }

        public IFailsafeData LoadFailsafeData()
        {
            return Resolve<IFailsafeData>();
        }

        /// <summary>
        /// Same caching rule as LoadGlobalHwcnInfo: a null result is not stored, so it is retried
        /// on the next call.
        /// </summary>
        public ISyntaxCheck LoadSyntaxCheck()
        {
            if (m_SyntaxCheck == null)
            {
                m_SyntaxCheck = Resolve<ISyntaxCheck>();
            }
            return m_SyntaxCheck;
        }

        public IClassifier LoadClassifier()
        {
            return Resolve<IClassifier>();
        }

        public IBulkService LoadBulkService()
        {
            return Resolve<IBulkService>();
        }

        public IRuntimegroupChangeConsumer LoadRuntimegroupChangeConsumer()
        {
            return Resolve<IRuntimegroupChangeConsumer>();
        }

        /// <summary>
        /// Reads the DevSetting property, so every call loads the setting again instead of
        /// returning a stored value.
        /// </summary>
        public IFailsafeDevSetting LoadFailsafeDevSetting()
        {
            return DevSetting;
        }

        public IFailsafePassword LoadPasswordService()
        {
            return Resolve<IFailsafePassword>();
        }

        public IFCpuInfo LoadCpuInfo()
        {
            return Resolve<IFCpuInfo>();
        }

        public ISafetyClientService GetSafetyClientService()
        {
            return Resolve<ISafetyClientService>();
        }

        /// <summary>
        /// One signature factory per compile factory, so all callers share its per-CPU dictionary
        /// of signature objects.
        /// </summary>
        public IFailsafeSignatureFactory CreateFailsafeSignatureFactory()
        {
            if (m_FailsafeSignatureFactory == null)
            {
                m_FailsafeSignatureFactory = new FailsafeSignatureFactory(Resolve<IFailsafeSignatureService>());
            }
            return m_FailsafeSignatureFactory;
        }

        public IMakeArtifactsResetter CreateMakeArtifactsResetter()
        {
            return new MakeArtifactsResetter(Resolve<IMakeConsistencyInfoService>());
        }

        /// <summary>
        /// Picks an updater that does real work only when the program's controller target reports
        /// upgraded system blocks; otherwise it returns a SysLibUpdateNotRequired object, so
        /// callers never need their own check.
        /// </summary>
        public ISysLibUpdater CreateSysLibUpdater(IFailsafeProgram program)
        {
            if (IsSysLibUpdateRequired(program.GetControllerTarget()))
            {
                return new SysLibUpdater(program);
            }
            return new SysLibUpdateNotRequired();
        }

        /// <summary>
        /// Uses the same lazy pattern with ??: the first non-null result is kept, and a null result
        /// is resolved again later.
        /// </summary>
        public ILibraryInformationService CreateLibraryInformationService()
        {
            return m_LibraryInformationService ?? (m_LibraryInformationService = Resolve<ILibraryInformationService>());
        }

        public IBlockPatcherCheck LoadBlockPatcher()
        {
            return Resolve<IBlockPatcherCheck>();
        }

        /// <summary>
        /// A new compiler is created on each call, bound to the feedback context of that call.
        /// </summary>
        public IPostSplCompiler CreatePostSplCompiler(IFeedbackContext feedback)
        {
            return new PostSplCompiler(Resolve<IMakeServiceWrapper>(), feedback);
        }

        /// <summary>
        /// Returns false for a null CPU or when the program has no compilation info, so it never
        /// reads CompilationInfo that has not been set. After that it checks four version types in
        /// a fixed order and stops at the first match; for example, if "FailsafeBlocks" has no
        /// entry and "FailsafeSystemBlocks" has the description "V1.0", the result is true and the
        /// last two types are not checked.
        /// </summary>
        private bool IsSysLibUpdateRequired(IFCpu cpu)
        {
            if (cpu == null)
            {
                return false;
            }

            if (!cpu.FailsafeProgram.HasCompilationInfo)
            {
                return false;
            }

            if (HasUpgradedSystemBlocks(cpu, "FailsafeBlocks"))
            {
                return true;
            }
            if (HasUpgradedSystemBlocks(cpu, "FailsafeSystemBlocks"))
            {
                return true;
            }
            if (HasUpgradedSystemBlocks(cpu, "MacroLib"))
            {
                return true;
            }
            if (HasUpgradedSystemBlocks(cpu, "FailsafeDriverBlocks"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps the single version type in a list for TryGetFailsafeVersion and returns true only
        /// when an entry is found and its description begins with "V1"; a missing entry counts as
        /// not upgraded.
        /// </summary>
        private static bool HasUpgradedSystemBlocks(IFCpu cpu, string versionType)
        {
            FailsafeVersionElement versionElement;
            if (cpu.FailsafeProgram.CompilationInfo.TryGetFailsafeVersion(new List<string> { versionType }, out versionElement))
            {
                return versionElement.Description.StartsWith("V1");
            }
            return false;
        }
        #endregion LoadMethods

        /// <summary>
        /// Each access loads the DevSetting object again through the working context's DlcManager;
        /// the as cast gives null if the loaded object does not implement IFailsafeDevSetting.
        /// </summary>
        private IFailsafeDevSetting DevSetting
        {
            get { return ServiceContainer.WorkingContext.DlcManager.Load(Dlcs.DevSettingDispatch) as IFailsafeDevSetting; }
        }

        /// <summary>
        /// Resolved on every access; the create methods above call
        /// Resolve&lt;IFailsafeObjectFactory&gt;() directly rather than using this property.
        /// </summary>
        public IFailsafeObjectFactory FailsafeObjectFactory
        {
            get
            {
                return Resolve<IFailsafeObjectFactory>();
            }
        }

        #region Fields
        /// <summary>
        /// These fields hold the lazily created or resolved instances used above; null means not
        /// created yet.
        /// </summary>
        F_Block m_ClassicBlockHelper = null;
        F_DataBlock m_ClassicDataBlockHelper = null;
        IBlockFinder m_BlockFinder;
        IFailsafeSignatureFactory m_FailsafeSignatureFactory = null;
        IFailsafeCompileMakroCollection m_MacroCollection = null;
        ISyntaxCheck m_SyntaxCheck = null;
        IHwcnInfo m_HwcnInfo = null;
        private ILibraryInformationService m_LibraryInformationService;
        #endregion Fields
    }

    #region CompilerSignature
    /// <summary>
    /// Wraps the shared signature service so it can be handed out per CPU through the
    /// IFailsafeSignature interface.
    /// </summary>
    internal class FailsafeSignature : IFailsafeSignature
    {
        private readonly IFailsafeSignatureService m_FailsafeSignatureService;

        /// <summary>
        /// Rejects a null service at construction, so CalculateInterfaceChecksum can use the field
        /// without a null check.
        /// </summary>
        internal FailsafeSignature(IFailsafeSignatureService failsafeSignatureService)
        {
            if (failsafeSignatureService == null)
            {
                throw new System.ArgumentNullException("failsafeSignatureService");
            }
            m_FailsafeSignatureService = failsafeSignatureService;
        }

        /// <summary>
        /// Implemented explicitly, so it can be called only through an IFailsafeSignature
        /// reference; it forwards directly to CalculateInterfaceSignature.
        /// </summary>
        void IFailsafeSignature.CalculateInterfaceChecksum(IFBlock block)
        {
            m_FailsafeSignatureService.CalculateInterfaceSignature(block);
        }
    }

    internal class FailsafeSignatureFactory : IFailsafeSignatureFactory
    {
        private readonly IFailsafeSignatureService m_FailsafeSignatureService;
        /// <summary>
        /// Maps each CPU to its signature object and uses the default equality of IFCpu, so two
        /// different CPU instances get separate entries.
        /// </summary>
        private readonly Dictionary<IFCpu, IFailsafeSignature> m_SignatureServices;

        internal FailsafeSignatureFactory(IFailsafeSignatureService failsafeSignatureService)
        {
            if (failsafeSignatureService == null)
            {
                throw new System.ArgumentNullException("failsafeSignatureService");
            }
            m_FailsafeSignatureService = failsafeSignatureService;
            m_SignatureServices = new Dictionary<IFCpu, IFailsafeSignature>();
        }

        /// <summary>
        /// Returns the cached object for a known CPU; otherwise it creates one, stores it and
        /// returns it, so repeated calls for the same CPU return the same instance. A null CPU
        /// throws because it cannot serve as a dictionary key.
        /// </summary>
        public IFailsafeSignature GetOrCreateSignatureService(IFCpu controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new System.ArgumentNullException("controllerTarget");
            }

            IFailsafeSignature signatureService;
            if (!m_SignatureServices.TryGetValue(controllerTarget, out signatureService))
            {
                signatureService = new FailsafeSignature(m_FailsafeSignatureService);
                m_SignatureServices.Add(controllerTarget, signatureService);
            }

            return signatureService;
        }
    }
    #endregion

    #region Compile Errors
    /// <summary>
    /// Counts results from the children of the given message cell; the root cell's own class is
    /// never counted.
    /// </summary>
    internal class FailsafeErrorInformation
    {
        private readonly IMessageCell m_MessageCell;
        private int m_ErrorCount;
        private int m_WaringCount;
        /// <summary>
        /// Set once the tree has been walked; after that the stored counts are returned, so
        /// messages added to the tree later are not counted.
        /// </summary>
        private bool m_AlreadyChecked;

        /// <summary>
        /// The first read of ErrorCount or WarnCount triggers the single walk that fills both
        /// counts.
        /// </summary>
        internal int ErrorCount
        {
            get
            {
                if (!m_AlreadyChecked)
                {
                    Check();
                }
                return m_ErrorCount;
            }
        }

        private int WarnCount
        {
            get
            {
                if (!m_AlreadyChecked)
                {
                    Check();
                }
                return m_WaringCount;
            }
        }

        internal FailsafeErrorInformation(IMessageCell messageCell)
        {
            m_MessageCell = messageCell;
        }

        /// <summary>
        /// Walks the tree depth first. Error and Exception both count as errors, Warning counts as
        /// a warning, and any other class only leads to a visit of its children. For example, a
        /// child Error with one Warning below it and one Exception beside it gives 2 errors and 1
        /// warning.
        /// </summary>
        private void GetErrorAndWarningFromCell(IMessageCell parentMessageCell)
        {
            if (parentMessageCell.ChildrenMessage == null)
            {
                return;
            }
            foreach (IMessageCell item in parentMessageCell.ChildrenMessage)
            {
                switch (item.FeedbackMessageClass)
                {
                    case MessageClass.Error:
                    case MessageClass.Exception:
                        m_ErrorCount++;
                        break;
                    case MessageClass.Warning:
                        m_WaringCount++;
                        break;
                }
                if (item.ChildrenMessage != null)
                {
                    GetErrorAndWarningFromCell(item);
                }
            }
        }

        /// <summary>
        /// Sets both counters back to zero before the walk, because GetErrorAndWarningFromCell only
        /// increments them.
        /// </summary>
        private void Check()
        {
            m_ErrorCount = 0;
            m_WaringCount = 0;
            GetErrorAndWarningFromCell(m_MessageCell);
            m_AlreadyChecked = true;
        }

        /// <summary>
        /// Logs the OK message only when the return value is Success or SuccessButBackupImpossible
        /// and no errors were counted. Every other case, including Success with errors present,
        /// logs NOT_OK with both counts.
        /// </summary>
        internal void LogReady(CompileReturnValue compileSuccessfull, IFeedbackContext feedback, string safetyVersionID)
        {
            // A new NumberFormatInfo is culture-independent, so the counts are formatted the same
            // way whatever the user's locale is.
            System.IFormatProvider englishCulture = new System.Globalization.NumberFormatInfo();

            if (compileSuccessfull == CompileReturnValue.Success ||
                compileSuccessfull == CompileReturnValue.SuccessButBackupImpossible)
            {
                if (ErrorCount == 0)
                {
                    // The current UTC time converted to local time becomes the timestamp parameter
                    // of the OK message, next to the warning count and the safety version ID.
                    var d = System.DateTime.UtcNow;
                    var time = d.ToLocalTime();
                    feedback.Log("FeedbackFCompiler", "S7FCO_ERR_COMPILE_OK", DisplayStrategy.ShowInfo, new MessageCellParameters(null, new object[] { WarnCount.ToString(englishCulture), time, safetyVersionID }), null, m_MessageCell);
                    return;
                }
            }
            // This message receives the error count and the warning count, with no timestamp or
            // version.
            feedback.Log("FeedbackFCompiler", "S7FCO_ERR_COMPILE_NOT_OK", DisplayStrategy.ShowInfo, new MessageCellParameters(null, new object[] { ErrorCount.ToString(englishCulture), WarnCount.ToString(englishCulture) }), null, m_MessageCell);
        }
    }

    /// <summary>
    /// Location object attached to compile messages; its IComparable implementation lets a list of
    /// them be sorted by SortId.
    /// </summary>
    internal class FailsafeLocationNavigator : ILocationNavigator, System.IComparable
    {
        public event System.EventHandler Changed;

        /// <summary>
        /// The initializer gives an empty text, but each constructor replaces it; a get-only auto
        /// property can still be assigned in a constructor.
        /// </summary>
        public MultiLanguageString LocationText { get; } = new MultiLanguageString(string.Empty);

        /// <summary>
        /// The sort key used by CompareTo; it starts at 0 unless a caller sets it.
        /// </summary>
        internal int SortId { get; set; }

        public FailsafeLocationNavigator(string name)
        {
            LocationText = new MultiLanguageString(name);
        }

        /// <summary>
        /// A null net or a net without a unit gives an empty text. Otherwise the network location
        /// is used, and an empty location falls back to the unit name.
        /// </summary>
        public FailsafeLocationNavigator(IFailsafeNet net)
        {
            string netName = string.Empty;
            if (net != null && net.Unit != null)
            {
                netName = net.GetNetworkLocation();
                if (netName.IsNullOrEmpty())
                {
                    // empty networks -> unit name
                    netName = net.Unit.Name;
                }
            }
            LocationText = new MultiLanguageString(netName);
        }

        /// <summary>
        /// Compares only SortIds. Any argument that is not a FailsafeLocationNavigator, null
        /// included because the as cast gives null, throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            FailsafeLocationNavigator sortOrder = obj as FailsafeLocationNavigator;
            if (sortOrder != null)
            {
                return this.SortId.CompareTo(sortOrder.SortId);
            }
            else
            {
                throw new System.ArgumentException("object is not FailsafeLocationNavigator");
            }
        }

        /// <summary>
        /// Always reports that navigation is possible, whatever the working context is.
        /// </summary>
        bool ILocationNavigator.CanGoto(IWorkingContext wc)
        {
            return true;
        }

        public void Goto(IWorkingContext wc, IMessageCell info)
        {
        }

        /// <summary>
        /// Raises Changed with empty event args when a handler is attached; with no subscriber,
        /// nothing happens.
        /// </summary>
        [UsedImplicitly]
        internal void SendChangedEvent()
        {
            if (Changed != null)
            {
                Changed.Invoke(this, new System.EventArgs());
            }
        }
    }
    #endregion Compile Errors
}
