/*
 * Builds and maintains a fail-safe program for one controller: it reads runtime group data and the
 * F_GLOBDB and F_FENGDB system data blocks, compiles each runtime group inside a bulk operation,
 * and then writes the generated calls, system DBs, signatures and timestamps. State is shared
 * through a name-keyed cache of every block in the program folder, a set of used blocks,
 * image-block and shadow-block maps, and lazily loaded services from the compile factory. The
 * calls must come in order. Init or ReadFailsafeInfo sets FCpu and the runtime groups, and Compile
 * then creates the compilation info and clears old generated blocks before compiling the groups.
 * WriteFCalls, WriteGlobDB and Update run after that. Unused generated blocks are deleted at the
 * end of a compile, or at once when CreateFailsafeBlocks fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Groups;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Modules;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.IdentManager.BOOLExternal.Input;
using Siemens.Welrator.Lang.IdentManager.BOOLExternal.SymbolSet;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Internal;
using Siemens.Welrator.PlcLanguages.Metadata.Command.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.AutoRefresh.Services;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Compiler.Trace;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.KnowHow.ParameterRanges;
using Siemens.Welrator.Safety.Interface.Platform.Diagnostics;
using ICompile = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompile;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Central compile context handed to runtime groups, consistency checks and DB readers and
    /// writers; it also serves the know-how object through IServiceProvider.
    /// </summary>
    internal class FProgram : IFailsafeProgram, IFailsafeInternProgram, IServiceProvider
    {
        /// <summary>
        /// Filled lazily by KnowHow and stays null while the know-how factory is unavailable, so
        /// every lookup that goes through it falls back to a default.
        /// </summary>
        private ILibraryKnowHow m_KnowHow;

        private IFailsafeGlobDB m_GlobDb;
        /// <summary>
        /// Set on every ReadFEngDb call; UpdateGlobDB writes through it only if it still holds a
        /// valid F_FENGDB block.
        /// </summary>
        private FGlobDBCompilerPart m_GlobDbCompilerPart;
        private IFailsafeCompileMakroCollection m_Makros;
        private IClassicBlockManager m_FailsafeBlockManager;

        /// <summary>
        /// Root folder that GetBlockList scans and that BlockContainer exposes; both public
        /// constructors fix it from the controller.
        /// </summary>
        private readonly IFolder m_ProgFolder;
        private IFailsafeCompilationClassic m_CompilationInfo;

        private IFeedbackContext m_FeedbackContext;
        /// <summary>
        /// Cache of every block under m_ProgFolder keyed by block name; null means stale, and
        /// GetBlockList rebuilds it on the next call after ResetBlockList.
        /// </summary>
        private Dictionary<string, IOfflineBlockBase> m_BlockList;
        /// <summary>
        /// Blocks the compile actually references, keyed by name; a name may map to null when only
        /// the name of an image block is known.
        /// </summary>
        private Dictionary<string, IOfflineBlockBase> m_UsedBlockList;

        private List<IFailsafeProxyBlock> m_SpecialAccessProxies;

        private List<IFailsafeRuntimegroup> m_Algs;
        private List<IFailsafeAlgInfo> m_AlgInfos;

        private IList<IFailsafeModuledataInfo> m_BgInfos;
        /// <summary>
        /// Comparison target that GetAlg4AlgComm stores for IsTheSame, because Predicate&lt;T&gt;
        /// has no extra argument.
        /// </summary>
        private IFailsafeRuntimegroup m_SearchAlg;

        /// <summary>
        /// Maps an original block name to its imported image block; the first registration for a
        /// name wins and the value may be null.
        /// </summary>
        private readonly Dictionary<string, IFBlock> m_ImageBlocks;
        private readonly Dictionary<IIdent, IFailsafeTag> m_UsedTags;
        /// <summary>
        /// One entry per interface member whose use is recorded, collecting the runtime groups that
        /// touch it.
        /// </summary>
        private readonly Dictionary<IMember, IFailsafeUsedVarsItem> m_UsedVarsItems;

        /// <summary>
        /// Makes GetFreeBlockNr log its no-free-number error only once for the life of this object.
        /// </summary>
        private bool m_NoFreeBlocknumberReported;
        private Dictionary<string, IFDataBlock> m_NameOfCommunicationDBs;
        /// <summary>
        /// Names of proxy shadow blocks; DeleteAndUpdateFailsafeBlocksAtEndOfCompile never deletes
        /// these, even when they are unused.
        /// </summary>
        private readonly Dictionary<string, IFBlock> m_ProxyShadowBlocks;
        private IMessageCell m_ParentMessageCell;
        private IMakeArtifactsResetter m_MakeArtifactsResetter;
        /// <summary>
        /// Maximum block sizes read from the CPU attributes; a value of zero means not yet read,
        /// see GetMaxBlockSize.
        /// </summary>
        private long m_MaxSizeDB;
        private long m_MaxSizeFB;
        private long m_MaxSizeFC;
        /// <summary>
        /// Index from driver IDB number to module info, built together with BgInfos; for a
        /// duplicated IDB number only the first module is kept.
        /// </summary>
        private Dictionary<int, IFailsafeModuledataInfo> m_DriverIdb2LogAdr;
        private List<int> m_Used_DpDpIds;
        private List<int> m_Used_Laddrs;
        private Dictionary<int, int> m_Used_IDBs;
        private IBulkService m_BulkService;
        /// <summary>
        /// True only when this object started the current bulk operation, so StopBulkEventOperation
        /// never ends a bulk started by a caller.
        /// </summary>
        private bool m_BulkStartedByFailsafe;
        private string m_UsedFunctionSet;

        /// <summary>
        /// Resolves the program folder from the given CPU; all other setup is shared with the
        /// private constructor.
        /// </summary>
        internal FProgram(IProgrammableDevice cpu, IClassicCompileFactory compileFactory, IFailsafeData failsafeData,
            IBlockService blockService, ICommandProcessor commandProcessor, IFolderService folderService, IFailsafeObjectFactory failsafeObjectFactory)
            : this(compileFactory, failsafeData, blockService, commandProcessor, failsafeObjectFactory)
        {
            m_ProgFolder = BusinessLogicHelper.GetProgramFolder(cpu, folderService, failsafeObjectFactory);
        }

        /// <summary>
        /// Same as the CPU constructor, but takes the CPU from the given program blocks folder.
        /// </summary>
        internal FProgram(IFolder programblocksFolder, IClassicCompileFactory compileFactory, IFailsafeData failsafeData,
            IBlockService blockService, ICommandProcessor commandProcessor, IFolderService folderService, IFailsafeObjectFactory failsafeObjectFactory)
            : this(compileFactory, failsafeData, blockService, commandProcessor, failsafeObjectFactory)
        {
            m_ProgFolder = BusinessLogicHelper.GetProgramFolder(programblocksFolder.Cpu, folderService, failsafeObjectFactory);
        }

        /// <summary>
        /// Creates the collections that must exist before any read; m_BgInfos stays null so BgInfos
        /// loads module data on first access.
        /// </summary>
        private FProgram(IClassicCompileFactory compileFactory, IFailsafeData failsafeData,
            IBlockService blockService, ICommandProcessor commandProcessor, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_AlgInfos = new List<IFailsafeAlgInfo>(2);
            m_BgInfos = null;
            m_Algs = new List<IFailsafeRuntimegroup>();
            m_UsedTags = new Dictionary<IIdent, IFailsafeTag>();
            m_UsedVarsItems = new Dictionary<IMember, IFailsafeUsedVarsItem>();
            m_ImageBlocks = new Dictionary<string, IFBlock>();
            m_ProxyShadowBlocks = new Dictionary<string, IFBlock>();
            CompileState = FailsafeCompileState.NoErrors;
            CompileFactory = compileFactory;
            FailsafeData = failsafeData;
            BlockService = blockService;
            CommandProcessor = commandProcessor;
            FailsafeObjectFactory = failsafeObjectFactory;
        }

        #region IFailsafeProgram Members

        public IFailsafeCompileMakroCollection Makros
        {
            get { return m_Makros; }
        }

        public List<IFailsafeAlgInfo> AlgInfo
        {
            get { return m_AlgInfos; }
        }

        /// <summary>
        /// Loads the module infos from the address know-how on first access and builds
        /// m_DriverIdb2LogAdr in the same pass; FCpu must be set by then.
        /// </summary>
        public IList<IFailsafeModuledataInfo> BgInfos
        {
            get
            {
                if (m_BgInfos == null)
                {
                    var knowhow = CompileFactory.LoadKnowHowFactory();
                    m_BgInfos = knowhow.GetAddressModuleKnowHow(FCpu).GetModuleInfos(FCpu).ToList();
                    m_DriverIdb2LogAdr = new Dictionary<int, IFailsafeModuledataInfo>();

                    foreach (var moduleDataInfo in m_BgInfos)
                    {
                        // Duplicate IDB numbers are skipped here, so IsDriverIdb returns the first
                        // module with that number, which GetBgInfoByIDBNr also finds by scanning
                        // the list.
                        if (!m_DriverIdb2LogAdr.ContainsKey(moduleDataInfo.IDBNr))
                        {
                            m_DriverIdb2LogAdr.Add(moduleDataInfo.IDBNr, moduleDataInfo);
                        }
                    }
                }

                return m_BgInfos;
            }
        }

        /// <summary>
        /// Created on first access and never reset, so callers add to one shared list.
        /// </summary>
        public List<int> UsedDpDpIds
        {
            get
            {
                if (m_Used_DpDpIds == null)
                {
                    m_Used_DpDpIds = new List<int>();
                }

                return m_Used_DpDpIds;
            }
        }

        public List<int> UsedLaddrs
        {
            get
            {
                if (m_Used_Laddrs == null)
                {
                    m_Used_Laddrs = new List<int>();
                }
                return m_Used_Laddrs;
            }
        }

        public Dictionary<int, int> UsedIdbs
        {
            get
            {
                if (m_Used_IDBs == null)
                {
                    m_Used_IDBs = new Dictionary<int, int>();
                }
                return m_Used_IDBs;
            }
        }

        public IFailsafeGlobDB GlobDB
        {
            get { return m_GlobDb; }
        }

        public IFeedbackContext FeedbackContext
        {
            get { return m_FeedbackContext; }
        }

        public IFolder BlockContainer
        {
            get { return m_ProgFolder; }
        }

        public IOfflineBlockBase Block2Compile { get; internal set; }

        /// <summary>
        /// True once AddUsedBlock has run at least once, even if no block is in use for the current
        /// compile.
        /// </summary>
        public bool HasUsedBlocks
        {
            get { return UsedBlocks != null; }
        }

        public IDictionary<string, IOfflineBlockBase> UsedBlocks
        {
            get { return m_UsedBlockList; }
        }

        /// <summary>
        /// Cached after the first read. It uses the CPU's safety system version when the program
        /// folder CPU is an IFCpu, and a fixed default string otherwise.
        /// </summary>
        public string FunctionSet
        {
            get
            {
                if (m_UsedFunctionSet == null)
                {
                    if (m_ProgFolder.Cpu is IFCpu fcpu)
                    {
                        m_UsedFunctionSet = fcpu.FProgramSettings.SafetySystemVersion;
                    }
                    else
                    {
                        m_UsedFunctionSet = "V2.0";
                    }
                }

                return m_UsedFunctionSet;
            }
        }
        #endregion

        #region private properties

        private IFailsafeObjectFactory FailsafeObjectFactory { get; }

        private IFCpu FCpu { get; set; }

        public FailsafeCompileState CompileState
        {
            get;
            set;
        }

        public List<IFailsafeRuntimegroup> Algs
        {
            get { return m_Algs; }
        }

        private IClassicCompileFactory CompileFactory
        {
            get;
        }

        public IFailsafeData FailsafeData
        {
            get;
        }

        private ICommandProcessor CommandProcessor
        {
            get;
        }
        #endregion

        /// <summary>
        /// Retries the factory on each access while it returns null, so a later call can still
        /// succeed.
        /// </summary>
        public ILibraryKnowHow KnowHow
        {
            get
            {
                // Lazy create the knowhow factory
                if (m_KnowHow == null)
                {
                    var knowhowFac = CompileFactory.LoadKnowHowFactory();

                    if (knowhowFac != null)
                    {
                        m_KnowHow = knowhowFac.LibraryKnowHow;
                    }
                }

                return m_KnowHow;
            }
        }

        public IMakeArtifactsResetter MakeArtifactsResetter
        {
            get
            {
                if (m_MakeArtifactsResetter == null)
                {
                    m_MakeArtifactsResetter = CompileFactory.CreateMakeArtifactsResetter();
                }

                return m_MakeArtifactsResetter;
            }
        }

        /// <summary>
        /// Each know-how wrapper below returns None, null or 0 when no know-how is available,
        /// instead of throwing.
        /// </summary>
        public FailsafeBlockType GetS7FBlkType(IOfflineBlockBase block)
        {
            var blkType = FailsafeBlockType.None;
            if (KnowHow != null)
            {
                blkType = KnowHow.GetS7FBlkType(block);
            }

            return blkType;
        }

        public FailsafeBlockSubtype GetSubBlkType(IOfflineBlockBase block)
        {
            var blkType = FailsafeBlockSubtype.None;
            if (KnowHow != null)
            {
                blkType = KnowHow.GetS7FSubBlockType(block, this);
            }

            return blkType;
        }

        public IFailsafeLibDescr GetFLibDescrByAuthor(string authorname)
        {
            IFailsafeLibDescr result = null;
            if (KnowHow != null)
            {
                result = KnowHow.GetFLibDescrByAuthor(authorname);
            }

            return result;
        }

        public IFailsafeLibDescr GetDSafetyLibDescr()
        {
            IFailsafeLibDescr result = null;
            if (KnowHow != null)
            {
                result = KnowHow.GetDSafetyLibDescr();
            }

            return result;
        }

        public int GetFbid(IOfflineBlockBase block)
        {
            var fbid = 0;
            if (KnowHow != null)
            {
                fbid = KnowHow.GetFbid(block);
            }

            return fbid;
        }

        /// <summary>
        /// Loaded once; the cast leaves the property null if the factory's manager does not
        /// implement IClassicBlockManager.
        /// </summary>
        public IClassicBlockManager FailsafeBlockManager
        {
            get
            {
                if (m_FailsafeBlockManager == null)
                {
                    m_FailsafeBlockManager = CompileFactory.LoadFailsafeBlockManager() as IClassicBlockManager;
                }

                return m_FailsafeBlockManager;
            }
        }

        public IFailsafeCompilationClassic CompilationInfo
        {
            get { return m_CompilationInfo; }
        }

        /// <summary>
        /// Registers a proxy shadow block by name so the end-of-compile cleanup keeps it; null
        /// blocks are ignored and the first block for a name wins.
        /// </summary>
        public void AddShadowBlocks(IFBlock block)
        {
            if (m_ProxyShadowBlocks != null && block != null)
            {
                var name = block.Name;
                if (!m_ProxyShadowBlocks.ContainsKey(name))
                {
                    m_ProxyShadowBlocks.Add(name, block);
                }
            }
        }

        /// <summary>
        /// Delegates to each runtime group; the shadow name map in this object is left as it is.
        /// </summary>
        public void ReleaseShadowBlocks()
        {
            if (m_Algs != null)
            {
                foreach (var itAlg in m_Algs)
                {
                    itAlg.ReleaseShadowBlocks();
                }
            }
        }

        /// <summary>
        /// Stores the feedback targets, drops the block cache and reads runtime groups and system
        /// DBs; then every runtime group reads its code. A failed group makes the result false, but
        /// the remaining groups are still read.
        /// </summary>
        public bool Init(IMessageCell parentMessageCell, IFeedbackContext feedbackContext, ICompile compiler, IDomainServiceProcessState progressbar, bool createPersistence)
        {
            m_FeedbackContext = feedbackContext;
            m_ParentMessageCell = parentMessageCell;

            ResetBlockList();
            var result = ReadFailsafeInfo(createPersistence);

            if (result)
            {
                if (progressbar != null)
                {
                    // Advances the progress bar by 100 for the formulate step before the groups
                    // read their code.
                    progressbar.ActionInfo = FeedbackMessageMap.Default.GetFeedbackMessage(FeedbackMessage.FormulateFailsafeProgram).ToString();
                    progressbar.IncreaseProgressValue(compiler, 100);
                }

                foreach (var runtimegroup in m_Algs.OfType<FailsafeRuntimegroup>())
                {
                    if (runtimegroup.ReadCode(this) == false)
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Blanks the runtime group name and the callee print data on every block that has block
        /// info, so print data from an earlier compile cannot leak into this one.
        /// </summary>
        private void ClearPrintInfos()
        {
            GetBlockList().Values.OfType<IFBlock>().Where(t => t.HasBlockInfo).ForEach(ClearPrintInfo);
        }
        private void ClearPrintInfo(IFBlock block)
        {
            block.BlockInfo.UsedInRuntimegroup = string.Empty;
            if (block.BlockInfo.FCalleeParameterPrintData != null)
            {
                block.BlockInfo.ClearPrintData();
            }
        }

        /// <summary>
        /// Runs only when the system folder service is available, because FCpu is set only here in
        /// that case. It removes unused safety resource elements, then recompiles F blocks if any
        /// library block was renamed back to its original name.
        /// </summary>
        public void PreCompileSteps()
        {
            IIECPLSystemfolderService systemfolderService = CompileFactory.LoadSystemFolderService();
            if (systemfolderService != null)
            {
                FCpu = GetControllerTarget();
                systemfolderService.DeleteUnusedSystemfolderElements(FCpu.ExtractEncapsulatedCoreObject(), "SafetyResourcesFolder");

                // Localize safety block names in libray folder
                var libElementsUpdated = UpdateLibElementNames(FCpu);

                if (libElementsUpdated)
                {
                    RecompileFBlocks();
                }
            }
        }

        private void RecompileFBlocks()
        {
            // Only outdated F-language blocks are recompiled; know-how protected and locked blocks
            // are skipped because their code cannot be recompiled here.
            var fBlocks = GetBlockList().Values.OfType<IFBlock>().Where(t => IsFBlockOutOfDate(t) && !IsUserKnowHowProtectedAndLocked(t));
            foreach (var fBlock in fBlocks)
            {
                // The ident manager is registered for the duration of each block compile and
                // disposed after it.
                using (fBlock.RegisterIdentManager(false))
                {
                    CompileFactory.CreateClassicBlockHelper().CompileBlock(fBlock, MakeArtifactsResetter);
                }
            }
        }

        private bool IsFBlockOutOfDate(IOfflineBlockBase block)
        {
            return block.CompileState == ChangeState.Outdated && CompileFactory.CreateClassicBlockHelper().IsFLanguage(block);
        }

        private bool IsUserKnowHowProtectedAndLocked(IFBlock fBlock)
        {
            return fBlock.HasBlockExtension && fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked;
        }

        /// <summary>
        /// Renames each library code block in the safety resources folder, searched deeply, to its
        /// original part name when that name is still unique among FBs on the CPU. Returns false
        /// when the folder is missing or nothing was renamed.
        /// </summary>
        private bool UpdateLibElementNames(IFCpu target)
        {
            var safetyResourcesFolder = target.ProgamBlockFolder.SafetyResourcesFolder;

            if (safetyResourcesFolder == null)
            {
                return false;
            }

            var libElementsUpdated = false;
            var blockService = BlockService;
            foreach (var block in safetyResourcesFolder.BlocksDeep.OfType<IFCodeBlock>())
            {
                var extension = block.FBlockExtension as IFLibraryBlock;
                if (extension != null && blockService.IsNameUnique(target.ExtractEncapsulatedCoreObject(), extension.OriginalPartName, (ExtendedBlockType)BlockClass.FB, TRefBehaviour.KeepOldStyleException))
                {
                    block.Name = extension.OriginalPartName;
                    libElementsUpdated = true;
                }
            }
            return libElementsUpdated;
        }

        /// <summary>
        /// Reads the program data with persistence creation enabled, without the feedback setup
        /// that Init does.
        /// </summary>
        public bool InitMigration()
        {
            return ReadFailsafeInfo(true);
        }

        /// <summary>
        /// Runs the consistency check and reports its error and warning counts through the out
        /// parameters; the return value is always true and does not signal the result.
        /// </summary>
        public bool Check(IMessageCell parentMessageCell, IDomainServiceProcessState progressbar, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeObjectFactory failsafeObjectFactory, out int errCount, out int warnCount)
        {
            if (progressbar != null)
            {
                progressbar.ActionInfo = FeedbackMessageMap.Default.GetFeedbackMessage(FeedbackMessage.CheckConsistency).ToString();
            }

            FConsistencyCheck fchk = new FConsistencyCheck(this, CompileFactory);

            fchk.Check(this, parentMessageCell, failsafeKnowHowFactory, failsafeObjectFactory);
            errCount = fchk.ErrCount;
            warnCount = fchk.WarnCount;

            return true;
        }

        #region Compiler
        /// <summary>
        /// Compile initiates the compiler sequencing within a bulk operation.
        /// </summary>
        /// <param name="compiler">The compiler domain services</param>
        /// <param name="progressbar">The progressbar domain services</param>
        public bool Compile(ICompile compiler, IDomainServiceProcessState progressbar)
        {
            try
            {
                StartBulkEventOperation();
                return CompileInternal(compiler, progressbar);
            }
            finally
            {
                // Runs in finally so the bulk operation ends even when compilation throws.
                StopBulkEventOperation();
            }
        }

        /// <summary>
        /// Writes the F call of each runtime group; only on success is the call added to the
        /// program block and the main safety IDB updated. An ApplicationException is logged as
        /// error 45054 and the loop goes on with the next group, then unused generated blocks are
        /// cleaned up.
        /// </summary>
        public void WriteFCalls(IDomainServiceProcessState progressbar)
        {
            foreach (var runtimegroup in m_Algs.OfType<FailsafeRuntimegroup>())
            {
                if (runtimegroup != null)
                {
                    try
                    {
                        if (runtimegroup.WriteFCall(progressbar))
                        {
                            runtimegroup.AddFCall2ProgrammBlock();
                            runtimegroup.UpdateSafetyMainIdb();
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        FeedbackContext.LogDirect(MessageClass.Error, 45054, 45054, ex.Message, ex.Source);
                    }
                }
            }

            DeleteAndUpdateFailsafeBlocksAtEndOfCompile();
        }

        public IBlockService BlockService { get; }
        #endregion


        /// <summary>
        /// Only meaningful after CreateCompilationInfo or ReadCompilationInfo, because
        /// CompilationInfo is null until then.
        /// </summary>
        public void UpdateCompilationInfos()
        {
            if (IsCompiled)
            {
                CompilationInfo.Update();
            }
        }

        /// <summary>
        /// Disposes the runtime groups and drops the cached references; the readonly maps keep
        /// their content, and Algs and AlgInfo return null afterwards.
        /// </summary>
        public void Dispose()
        {
            if (m_Algs != null)
            {
                foreach (var itAlg in m_Algs)
                {
                    itAlg.Dispose();
                }
            }

            m_KnowHow = null;
            m_FailsafeBlockManager = null;
            m_UsedBlockList = null;
            m_BlockList = null;
            m_Algs = null;
            m_AlgInfos = null;
            m_BgInfos = null;
            m_SearchAlg = null;
            m_BulkService = null;
            m_MakeArtifactsResetter = null;
        }

        /// <summary>
        /// Returns the first module whose address range contains addr, both ends inclusive: the
        /// start is taken for the address range kind and the end for the input or output side.
        /// Returns null when no module matches.
        /// </summary>
        public IFailsafeModuledataInfo FindBgInfoByPeripherieAddr(IFailsafeAddress addr, bool isInput)
        {
            foreach (var bg in BgInfos)
            {
                if (addr.IsGte(bg.GetStartAddress(addr.Range)) &&
                    addr.IsLte(bg.GetEndAddress(isInput)))
                {
                    return bg;
                }
            }

            return null;
        }

        public IFailsafeModuledataInfo GetBgInfoByIDBNr(int idbNr)
        {
            foreach (var bg in BgInfos)
            {
                if (idbNr == bg.IDBNr)
                {
                    return bg;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on the logical address with a linear scan; the first match wins.
        /// </summary>
        public IFailsafeModuledataInfo GetBgInfo(int laddr)
        {
            foreach (var bg in BgInfos)
            {
                if (laddr == bg.LogicalAdress)
                {
                    return bg;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up the image registered under the block's name; returns null for a null block, an
        /// unknown name, or a name registered with a null image.
        /// </summary>
        public IFBlock GetImageBlock(IOfflineBlockBase blk)
        {
            IFBlock img = null;

            if (blk != null)
            {
                var blkName = blk.Name;
                m_ImageBlocks.TryGetValue(blkName, out img);
            }

            return img;
        }

        public ICoreObject GetFailsafeInfoObject()
        {
            if (FCpu.CpuModel.HasFailsafeInfoCore)
            {
                return FCpu.CpuModel.FailsafeInfoCore;
            }

            return null;
        }

        /// <summary>
        /// Find a free block number
        /// </summary>
        /// <returns>the found free block number, or -1 if nothing is found</returns>
        public int GetFreeBlockNr(BlockClass blockType)
        {
            var found = false;
            var fbNr = 0;
            var result = -1;

            var data = FailsafeData;
            if (data != null)
            {
                found = data.GetNextFailsafeBlockNumber(FCpu, blockType, out fbNr);
            }

            if (found)
            {
                result = fbNr;
            }
            else if (!m_NoFreeBlocknumberReported && FCpu.CpuModel.HasFailsafeInfoCore)
            {
                // Generate helpful feedback that we did not find a free block number
                var location = new CommandLocationNavigator(CreateEditCommand(FCpu.CpuModel.FailsafeInfoCore, null, FailsafeLeaf.None, null));
                LogErrorMessage("S7FCO_ERR_NO_FREE_BLK_NO", blockType.ToString(), null, location);

                m_NoFreeBlocknumberReported = true;
            }

            return result;
        }

        /// <summary>
        /// Wraps addInfo1 and addInfo2 as multi-language strings, in that order. addInfo2 is
        /// dropped when addInfo1 is null, and nothing is logged without a feedback context.
        /// </summary>
        public void LogErrorMessage(string messTxt, string addInfo1, string addInfo2 = null, ILocationNavigator navi = null)
        {
            object[] addInfo = null;

            if (addInfo1 != null)
            {
                if (addInfo2 != null)
                {
                    addInfo = new object[2];
                    addInfo[1] = new MultiLanguageString(addInfo2);
                }
                else
                {
                    addInfo = new object[1];
                }

                addInfo[0] = new MultiLanguageString(addInfo1);
            }

            // UserSBreak event has no FeedbackContext set ...
            if (FeedbackContext != null)
            {
                var parameters = new MessageCellParameters(navi, addInfo);

                FeedbackContext.Log("FeedbackFCompiler", messTxt, DisplayStrategy.None, parameters, null, m_ParentMessageCell);
            }
        }

        /// <summary>
        /// Reads BgInfos first so the IDB index exists; returns false with a null module when the
        /// number is no driver IDB.
        /// </summary>
        public bool IsDriverIdb(int dbNr, out IFailsafeModuledataInfo module)
        {
            module = null;
            _ = BgInfos; // Force creation of the module info
            return m_DriverIdb2LogAdr != null && m_DriverIdb2LogAdr.TryGetValue(dbNr, out module);
        }

        public void AddAlgInfo(IFailsafeAlgInfo algInfo)
        {
            m_AlgInfos.Add(algInfo);
        }

        /// <summary>
        /// Adds the module to the IDB index only if its number is new, but always appends it to
        /// BgInfos, so the list can hold several modules with one IDB number.
        /// </summary>
        public void AddBgInfo(IFailsafeModuledataInfo bgInfo)
        {
            _ = BgInfos; // Force creation of the module info
            if (m_DriverIdb2LogAdr == null)
            {
                m_DriverIdb2LogAdr = new Dictionary<int, IFailsafeModuledataInfo>();
            }

            if (!m_DriverIdb2LogAdr.ContainsKey(bgInfo.IDBNr))
            {
                m_DriverIdb2LogAdr.Add(bgInfo.IDBNr, bgInfo);
            }

            if (BgInfos != null)
            {
                BgInfos.Add(bgInfo);
            }
        }

        /// <summary>
        /// Built on demand by a recursive walk of the program folder. Subfolders are walked before
        /// the folder's own blocks, so for duplicate names the block in the outer folder wins.
        /// Returns null when there is no program folder.
        /// </summary>
        public Dictionary<string, IOfflineBlockBase> GetBlockList()
        {
            if (m_BlockList == null && m_ProgFolder != null)
            {
                m_BlockList = new Dictionary<string, IOfflineBlockBase>(100);
                AddBlocks2List(m_ProgFolder);
            }

            return m_BlockList;
        }

        /// <summary>
        /// Several blocks can share a number; the first match returned by the block finder is used.
        /// </summary>
        public IOfflineBlockBase GetBlock(BlockClass type, int nr)
        {
            return CompileFactory.BlockFinder.FindBlockByAdress(FCpu, type, nr).FirstOrDefault();
        }

        public IOfflineBlockBase GetBlock(BlockClass type, string name)
        {
            return CompileFactory.BlockFinder.FindBlockByName(FCpu, type, name);
        }

        /// <summary>
        /// Keyed by name, so a later block with the same name replaces the earlier one. Each block
        /// is also registered with the make artifacts resetter.
        /// </summary>
        public void AddUsedBlock(IOfflineBlockBase block)
        {
            if (m_UsedBlockList == null)
            {
                m_UsedBlockList = new Dictionary<string, IOfflineBlockBase>();
            }

            var name = block.Name;
            m_UsedBlockList[name] = block;

            MakeArtifactsResetter.AddBlock(block);
        }

        public bool IsBlockUsed(IOfflineBlockBase block)
        {
            if (m_UsedBlockList != null)
            {
                var name = block.Name;
                return m_UsedBlockList.ContainsKey(name);
            }

            return false;
        }

        /// <summary>
        /// Maps each category to a folder of the CPU's program block folder: SystemFolder is the
        /// parent of the safety resources folder, and any other category falls back to the program
        /// folder.
        /// </summary>
        public IFolder GetAndCreateFFolder(FailsafeFolderCategory whichFolder)
        {
            switch (whichFolder)
            {
                case FailsafeFolderCategory.SystemFolder:
                    return FCpu.ProgamBlockFolder.SafetyResourcesFolder.ParentFolder;
                case FailsafeFolderCategory.SystemSafetyCompilerFolder:
                    return FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder;
                case FailsafeFolderCategory.SystemSafetyFolder:
                    return FCpu.ProgamBlockFolder.SafetyResourcesFolder;
                default:
                    return m_ProgFolder;
            }
        }

        /// <summary>
        /// Opens the block itself, so no FailsafeLeaf argument is added; a null editObject throws.
        /// </summary>
        public ICommand CreateEditCommand(IOfflineBlockBase editObject, NameObjectCollection additionalArgs)
        {
            if (editObject == null)
            {
                throw new ArgumentNullException("editObject");
            }

            return this.CreateEditCommand(editObject.ExtractEncapsulatedCoreObject(), additionalArgs, FailsafeLeaf.Block, null);
        }

        /// <summary>
        /// Builds an Application.EditObject command that browses in the project navigator. It
        /// returns null when no command processor exists or the command cannot be created.
        /// </summary>
        public ICommand CreateEditCommand(ICoreObject editObject, NameObjectCollection additionalArgs, FailsafeLeaf leafInSAE, IFObject runtimegroupInfo)
        {
            ICommand command = null;
            if (CommandProcessor != null)
            {
                command = CommandProcessor.CreateCommand("Application.EditObject");
                if (command != null)
                {
                    command.CommandObjects = new ArrayList { editObject };
                    command.ContextObject = editObject;
                    command.WorkingContext = null;
                    command.Arguments = new NameObjectCollection { { "GenericBrowser.ID", "ProjectNavigator" } };

                    if (editObject != null && editObject.Context != null)
                    {
                        command.Arguments.Add("GenericBrowser.RootObjects", editObject.Context.RootObjects);
                    }

                    // Add additional command attributes
                    if (leafInSAE != FailsafeLeaf.Block)
                    {
                        command.Arguments.Add(typeof(FailsafeLeaf).Name, leafInSAE);
                    }

                    if (runtimegroupInfo != null)
                    {
                        command.Arguments.Add("RuntimegroupInfoObject", runtimegroupInfo.ExtractEncapsulatedCoreObject());
                    }

                    if (additionalArgs != null)
                    {
                        // Copies only the extra arguments that have non-null values.
                        for (var i = 0; i < additionalArgs.Count; i++)
                        {
                            string key = additionalArgs.AllKeys[i];
                            object value = additionalArgs[key];
                            if (value != null)
                            {
                                command.Arguments.Add(key, value);
                            }
                        }
                    }
                }
            }

            return command;
        }

        /// <summary>
        /// Refreshes FCpu from the program folder; the result is null when the folder's CPU is no
        /// IFCpu, and the old value is kept when there is no folder.
        /// </summary>
        public IFCpu GetControllerTarget()
        {
            if (m_ProgFolder != null)
            {
                FCpu = m_ProgFolder.Cpu as IFCpu;
            }

            return FCpu;
        }

        /// <summary>
        /// Gets the runtimegroup for a specific ALG_COMM. The target runtimegroup lies the given number of positions after the source runtimegroup.
        /// </summary>
        /// <param name="sourceAlg">The source safety run time group introducing the ALG_COMM.</param>
        /// <param name="index">The index of the ALG_COMM.</param>
        /// <returns>The safety run time group which fits for the ALG_COMM.</returns>
        public IFailsafeRuntimegroup GetAlg4AlgComm(IFailsafeRuntimegroup sourceAlg, int index)
        {
            var sourceIndex = 0;
            IFailsafeRuntimegroup fAlg = null;

            // IsTheSame reads this field, so the FindIndex below matches groups by proxy number
            // and proxy type.
            m_SearchAlg = sourceAlg;
            var algCount = Algs.Count;

            if (sourceAlg != null)
            {
                Predicate<IFailsafeRuntimegroup> algDelegate = IsTheSame;
                sourceIndex = Algs.FindIndex(algDelegate);
            }

            if (sourceIndex < algCount)
            {
                var targetIndex = (sourceIndex + index) % algCount;
                fAlg = Algs[targetIndex];
            }

            return fAlg;
        }

        /// <summary>
        /// Reads m_BlockList directly, so GetBlockList must have filled it since the last
        /// ResetBlockList. It returns the first library block whose original part name and version
        /// GUID both match.
        /// </summary>
        public bool TryGetCalledLibraryBlock(Guid versionId, string blockName, out IFBlock calledBlock)
        {
            calledBlock = null;
            var found = from t in m_BlockList.Values.OfType<IFBlock>() where t.HasBlockExtension && t.FBlockExtension is IFLibraryBlock where ((IFLibraryBlock)t.FBlockExtension).OriginalPartName.Equals(blockName) select t;
            foreach (var block in found)
            {
                if (((IFLibraryBlock)block.FBlockExtension).VersionGuid.Equals(versionId))
                {
                    calledBlock = block;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only with more than one runtime group and at least one group with communication
        /// entries.
        /// </summary>
        public bool RtgComUsed()
        {
            bool hasSynchronisationElements = false;
            if (Algs.Count > 1)
            {
                foreach (var element in Algs)
                {
                    if (element != null && element.AlgInfo != null && element.AlgInfo.AlgComms != null && element.AlgInfo.AlgComms.Count > 0)
                    {
                        hasSynchronisationElements = true;
                        break;
                    }
                }
            }

            return hasSynchronisationElements;
        }

        /// <summary>
        /// The F_FENGDB read result is ignored, so only the F_GLOBDB read decides the return value.
        /// Runtime group objects are created afterwards from the AlgInfo list.
        /// </summary>
        public bool ReadGlobDB(bool createPersistence, bool online)
        {
            var result = ReadFGlobDb(createPersistence, online);

            ReadFEngDb(createPersistence, online);

            ReadAlgInfos();

            return result;
        }

        /// <summary>
        /// Creates one runtime group per AlgInfo entry and appends it; the list is not cleared
        /// first.
        /// </summary>
        private void ReadAlgInfos()
        {
            foreach (var item in AlgInfo)
            {
                var failsafeRuntimeGroup = new FailsafeRuntimegroup(m_ProgFolder, item, CompileFactory);
                m_Algs.Add(failsafeRuntimeGroup);
            }
        }

        /// <summary>
        /// A missing block counts as unique. An existing one must be a fail-safe block that came
        /// from the system data block origin, and the cast runs only after IsFailsafe is true.
        /// </summary>
        private static bool IsFSystemInfoDbUnique(IOfflineBlockBase globdb)
        {
            return globdb == null || globdb.IsFailsafe && ((IFBlock)globdb).FBlockExtension.Origin == BlockOrigin.FSystemDatablock;
        }

        /// <summary>
        /// Creates a new compiler part on every call. Offline, the block is read only if the system
        /// origin check passes; online, the check is skipped.
        /// </summary>
        private bool ReadFEngDb(bool createPersistence, bool online)
        {
            m_GlobDbCompilerPart = CompileFactory.CreateGlobDbCompilePart();
            IOfflineBlockBase globdb = GetBlockDbCore(online, "F_FENGDB");
            if (globdb != null && (online || IsFSystemInfoDbUnique(globdb)) && m_GlobDbCompilerPart != null)
            {
                using (globdb.RegisterIdentManager(false))
                {
                    m_GlobDbCompilerPart.Read(this, (IFDataBlock)globdb, createPersistence);
                }

                return true;
            }

            return false;
        }

        private bool ReadFGlobDb(bool createPersistence, bool online)
        {
            var result = false;

            // m_GlobDb is replaced even when no F_GLOBDB exists, so GlobDB then holds an unread
            // object.
            m_GlobDb = CompileFactory.CreateGlobDb();
            IOfflineBlockBase globdb = GetBlockDbCore(online, "F_GLOBDB");

            if (globdb != null)
            {
                if (online || IsFSystemInfoDbUnique(globdb))
                {
                    if (m_GlobDb != null)
                    {
                        using (globdb.RegisterIdentManager(false))
                        {
                            m_GlobDb.Read(this, (IFDataBlock)globdb, createPersistence);
                        }

                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// F_FENGDB is written before F_GLOBDB, as WriteFEngineDB's own comment requires.
        /// </summary>
        public void WriteGlobDB(IDomainServiceProcessState progressbar)
        {
            if (progressbar != null)
            {
                progressbar.ActionInfo = "F_GLOBDB";
            }

            WriteFEngineDB();
            WriteFGlobDB();
        }

        /// <summary>
        /// Returns false when F_GLOBDB or F_FENGDB exists but is not the system data block; each
        /// offending name gets a message with a link to edit the block.
        /// </summary>
        public bool AreSystemNamesUnique(out List<MessageCellParameters> msgCells)
        {
            msgCells = new List<MessageCellParameters>();

            foreach (string name in new[] { "F_GLOBDB", "F_FENGDB" })
            {
                var blk = CompileFactory.BlockFinder.FindBlockByName(m_ProgFolder, BlockClass.None, name);
                if (!IsFSystemInfoDbUnique(blk))
                {
                    var command = CreateEditCommand(blk, null);
                    msgCells.Add(new MessageCellParameters(new CommandLocationNavigator(command), new object[] { name }));
                }
            }

            return msgCells.Count == 0;
        }

        /// <summary>
        /// A nonzero overall signature from the fail-safe data counts as a consistent program.
        /// </summary>
        private bool CheckIfProgramIsConsistent()
        {
            var isConsistent = false;
            var data = FailsafeData;
            if (data != null)
            {
                long signature;
                data.GetOverallSignature(FCpu, out signature);
                isConsistent = (signature != 0);
            }

            return isConsistent;
        }

        private void WriteFEngineDB()
        {
            // First create free block number. This is really important.
            // We did not find a solution to recognize that FGlobDB si free but FEngineDB is not
            // available. In this case we really want to create FGlobDB at last.

            var folder = GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);
            // The free number is taken before the old block is deleted, so it cannot collide with
            // the existing F_FENGDB's number.
            var fbNr = GetFreeBlockNr(BlockClass.Datablock);

            var db = CompileFactory.BlockFinder.FindBlockByName(m_ProgFolder.Cpu, BlockClass.Datablock, "F_FENGDB") as IFBlock;
            if (db != null)
            {
                // The old block number is reused only for a consistent program; otherwise the
                // freshly reserved number is used.
                if (CheckIfProgramIsConsistent() == true)
                {
                    fbNr = db.BlockNumber;
                }

                // The old block is always deleted and recreated so its content follows the current
                // data.
                db.Delete();
            }

            var dbInfo = new DbCreationInformation(folder, "F_FENGDB", fbNr, null, "F_FENGDB", "Safety11", null);
            var fEngDb = FailsafeBlockManager.CreateSharedDB(dbInfo);
            using (fEngDb.RegisterIdentManager(false))
            {
                CompileFactory.CreateClassicBlockHelper().CompileBlock(fEngDb, MakeArtifactsResetter);
                // Compiles the new DB and marks its loadable binary with the fail-safe protection
                // bit.
                CompileFactory.CreateClassicBlockHelper().SetFailsafeInLoadableBinary(fEngDb, CompileFactory.CreateClassicBlockHelper().GetFaisafeProtectionBit(true));
            }

            AddFBlockInfo(fEngDb);
        }

        public IFDataBlock CreateGlobDB()
        {
            var folder = GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyFolder);
            var fbNr = GetFreeBlockNr(BlockClass.Datablock);
            return CreateGlobDB(fbNr, folder);
        }

        private IFDataBlock CreateGlobDB(int dbNumber, IFolder folder)
        {
            var dbInfo = new DbCreationInformation(folder, "F_GLOBDB", dbNumber, null, "F_GLOBDB", "Safety11", null);
            return FailsafeBlockManager.CreateSharedDB(dbInfo);
        }

        /// <summary>
        /// Reuses the block number and interface timestamp of an existing F_GLOBDB, deletes it, and
        /// creates a new one in the safety resources folder. The signature and timestamp are then
        /// updated before the DB is written.
        /// </summary>
        private void WriteFGlobDB()
        {
            var hasGlobDB = false;
            var timeStamp = DateTime.UtcNow;
            var folder = GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyFolder);
            int fbNr;

            var db = CompileFactory.BlockFinder.FindBlockByName(m_ProgFolder.Cpu, BlockClass.Datablock, "F_GLOBDB") as IFBlock;
            if (db == null)
            {
                fbNr = GetFreeBlockNr(BlockClass.Datablock);
            }
            else
            {
                fbNr = db.BlockNumber;
                timeStamp = db.TimeStamps.InterfaceModificationTime;
                hasGlobDB = true;

                db.Delete();
            }

            // we really should use an existing GlobDB if there is any yet. Actually due to changed interface
            // name issues a new global db was generated.
            var fGlobDb = CreateGlobDB(fbNr, folder);
            // Registers the new DB as the system info DB of the CPU's fail-safe program control
            // blocks.
            SetSystemInfoDb(fGlobDb);

            // Update program status
            UpdateProgramInformation();

            // Update glob db
            m_GlobDb.InitSignature = CalcInitSig();
            m_GlobDb.CanSafetyModeDisabled = FCpu.FProgramSettings.SafetyModeCanBeDisabled;
            m_GlobDb.Write(this, fGlobDb);

            // Write Attributes
            if (hasGlobDB)
            {
                // A regenerated F_GLOBDB keeps the interface modification time of the DB it
                // replaces.
                fGlobDb.TimeStamps.InterfaceModificationTime = timeStamp;
            }

            AddFBlockInfo(fGlobDb);
        }

        private void SetSystemInfoDb(IFDataBlock db)
        {
            FCpu.FailsafeProgram.ControlBlocks.FSystemInfoDb = db.GetFBlockExtension<IFSystemInfoDb>();
        }

        /// <summary>
        /// Updates the signature and timestamp in the compilation data, then writes them into the
        /// existing system DBs without recreating them.
        /// </summary>
        public void Update(IDomainServiceProcessState progressbar)
        {
            UpdateProgramInformation();
            UpdateGlobDB(progressbar);
        }

        private void UpdateProgramInformation()
        {
            UpdateOverallSignature();
            UpdateLastCompileTimestamp();
        }

        /// <summary>
        /// Update the overall signature of the safety program.
        /// </summary>
        /// <remarks>
        /// - when progam was compiled without errors, the signature is recalculated
        /// - when program was compiled with errors, the signature is deleted
        /// </remarks>
        private void UpdateOverallSignature()
        {
            if (IsCompiled)
            {
                if (IsCompileWithoutErrors)
                {
                    CalcFProgSignature();
                }
                else
                {
                    // A compile with errors, or one without a parent message cell, stores 0, which
                    // CheckIfProgramIsConsistent treats as inconsistent.
                    FProgSignature = 0; //compile with error delete the signature
                }
            }
        }

        /// <summary>
        /// Update the global data block timestamp with last compile time.
        /// </summary>
        /// <remarks>
        /// - generation time is updated to current time stamp
        /// - when the compile time simulation is active, the generation timestamp is moved 15 years ahead
        /// </remarks>
        private void UpdateLastCompileTimestamp()
        {
            if (IsCompiled)
            {
                LastGenTime = DateTime.UtcNow;

                // Moves the date 15 years ahead; day 29 of month 2 becomes day 28, because the
                // target year may have no such day.
                if (IsCompileTimeSimulated)
                {
                    var day = LastGenTime.Day == 29 && LastGenTime.Month == 2 ? 28 : LastGenTime.Day;
                    LastGenTime = new DateTime(LastGenTime.Year + 15, LastGenTime.Month, day);
                }

                var failsafeCompilation = CompilationInfo.ActiveFailsafeCompilation;
                if (failsafeCompilation != null)
                {
                    // Stores the time as ticks in the active compilation; it is skipped when there
                    // is no active compilation.
                    failsafeCompilation.TimeLastGen = LastGenTime.Ticks;
                }
            }
        }

        private void UpdateGlobDB(IDomainServiceProcessState progressbar)
        {
            if (progressbar != null)
            {
                progressbar.ActionInfo = "F_GLOBDB";
            }

            // Rewrites, recompiles and protects F_FENGDB only when the compiler part read a block
            // that is still valid.
            if (m_GlobDbCompilerPart != null)
            {
                var blockFExtendedValue = m_GlobDbCompilerPart.Block;
                if (blockFExtendedValue != null && blockFExtendedValue.IsValid)
                {
                    var block = blockFExtendedValue;
                    using (block.RegisterIdentManager(false))
                    {
                        m_GlobDbCompilerPart.Write(this, (IFDataBlock)block);
                        CompileFactory.CreateClassicBlockHelper().CompileBlock(block, MakeArtifactsResetter);
                        CompileFactory.CreateClassicBlockHelper().SetFailsafeInLoadableBinary(block, CompileFactory.CreateClassicBlockHelper().GetFaisafeProtectionBit(true));
                        AddFBlockInfo(block);
                    }
                }
            }

            // Update glob db
            m_GlobDb.FProgSignature = FProgSignature;
            m_GlobDb.LastGenTime = LastGenTime;
            m_GlobDb.InitSignature = CalcInitSig();
            m_GlobDb.CanSafetyModeDisabled = FCpu.FProgramSettings.SafetyModeCanBeDisabled;
            // Pushes the signature, time, init signature and safety mode flag into the existing
            // F_GLOBDB instead of recreating it.
            m_GlobDb.UpdateValues(this);
            AddFBlockInfo(m_GlobDb.Block);
        }

        /// <summary>
        /// Counts errors under the parent message cell; without a cell the compile is treated as
        /// having errors.
        /// </summary>
        private bool IsCompileWithoutErrors
        {
            get
            {
                if (m_ParentMessageCell != null)
                {
                    var errorHelper = new FailsafeErrorInformation(m_ParentMessageCell);

                    return errorHelper.ErrorCount == 0;
                }

                return false;
            }
        }

        /// <summary>
        /// The first use of a standard parameter creates its tag. A later partly qualified DB
        /// access to the same parameter is recorded as a used member instead. In both cases the
        /// runtime group is added to the tag when the tag is a signal.
        /// </summary>
        public void AddTag(IFailsafeParam param, IFailsafeRuntimegroup alg)
        {
            IFailsafeTag tag;
            if (!m_UsedTags.TryGetValue(param.StdParam, out tag))
            {
                tag = new FailsafeTag();
                tag.Init(param, alg);
                m_UsedTags.Add(param.StdParam, tag);
            }
            else if (param.IsPartlyQualifiedDBAccess())
            {
                var queryItem = param.GetAssociatedBlockInterfaceItem(alg.Program);
                if (queryItem != null)
                {
                    AddUsedVarsItem(queryItem, alg);
                }
            }

            if (tag != null)
            {
                var signal = tag as IFailsafeSignal;
                if (signal != null)
                {
                    signal.AddGroup(alg);
                }
            }
        }

        /// <summary>
        /// Creates one entry per member on first use and adds the group each time; the entry
        /// collects groups only if it is a signal.
        /// </summary>
        public void AddUsedVarsItem(IMember item, IFailsafeRuntimegroup group)
        {
            IFailsafeUsedVarsItem varsitem;
            if (!m_UsedVarsItems.TryGetValue(item, out varsitem))
            {
                varsitem = new FailsafeUsedVarsItem();
                m_UsedVarsItems.Add(item, varsitem);
            }

            if (varsitem != null)
            {
                var signal = varsitem as IFailsafeSignal;
                if (signal != null)
                {
                    signal.AddGroup(group);
                }
            }
        }

        /// <summary>
        /// Builds the overall signature as a CRC32 over the sorted keys "absolute name/decimal
        /// checksum" of every used fail-safe block other than GlobDB or Macro DBs. The block cache
        /// is refreshed first so newly generated blocks are included.
        /// </summary>
        private void CalcFProgSignature()
        {
            var fBlkSum = 0;
            var fBlkSumString = string.Empty;
            var sortedBlocks = new SortedList<string, int>();

            ResetBlockList();
            foreach (var block in GetBlockList().Values.OfType<IFBlock>())
            {
                if (CompileFactory.CreateClassicBlockHelper().GetFailsafeInLoadableBinary(block, false) && IsBlockUsed(block) && IsGlobDB(block) == false)
                {
                    var lb = block.LoadableBlockBinary as ILoadableBinary;
                    if (lb != null)
                    {
                        var fBlkSumMass = String.Empty;
                        uint fBlkSumTemp;
                        // Drops the first two characters of the checksum text before the hex
                        // parse. If the parse fails, the key ends with "/" and no number.
                        if (uint.TryParse(lb.Checksum.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out fBlkSumTemp))
                        {
                            fBlkSumMass = String.Format("{0:d}", fBlkSumTemp);
                        }
                        var uniquename = block.AbsoluteName + '/' + fBlkSumMass;    // unique key
                        // Duplicate keys get the first free suffix: a second "B/123" becomes
                        // "B/123_0" and a third "B/123_1". Only the keys feed the CRC, because
                        // every stored value is 0.
                        if (!sortedBlocks.ContainsKey(uniquename))          // not yet added
                        {
                            sortedBlocks.Add(uniquename, fBlkSum);
                        }
                        else
                        {
                            var i = 0;
                            string suffixedName;
                            do
                            {
                                suffixedName = uniquename + "_" + i;
                                i++;
                            } while (sortedBlocks.ContainsKey(suffixedName));        // is key there?
                            sortedBlocks.Add(suffixedName, fBlkSum);                 // add new
                        }
                    }
                }
            }

            // SortedList yields its keys in order, so the signature does not depend on the order
            // of the block cache.
            foreach (var key in sortedBlocks.Keys)
            {
                fBlkSumString += key;
            }

            fBlkSum = (int)Crc32.Calc(fBlkSumString.ToCharArray());
            FProgSignature = fBlkSum;
        }

        /// <summary>
        /// XORs the recalculated 16-bit checksums of all fail-safe DBs, FCs and FBs other than the
        /// GlobDB, then swaps the two bytes. For example, 0x1234 becomes 0x12 + 0x34 * 256 =
        /// 0x3412.
        /// </summary>
        private int CalcInitSig()
        {
            ushort initSig = 0;

            foreach (var block in GetBlockList().Values.OfType<IFBlock>())
            {
                if (block != null)
                {
                    var fsIn = CompileFactory.CreateClassicBlockHelper().GetFailsafeInLoadableBinary(block, false);
                    var fbType = KnowHow.GetS7FBlkType(block);
                    if (fsIn && fbType != FailsafeBlockType.GlobDB)
                    {
                        // Only data blocks, FCs and FBs count; any other block class is skipped.
                        switch (block.BlockType)
                        {
                            case BlockClass.Datablock:
                            case BlockClass.FC:
                            case BlockClass.FB:
                                break;
                            default:
                                continue;
                        }

                        ushort cseby = 0;
                        var loadableBlock = block.LoadableBlockBinary as ILoadableBinary;
                        if (loadableBlock != null)
                        {
                            cseby = (ushort)loadableBlock.RecalculateChecksum(false);
                        }

                        initSig = (ushort)(initSig ^ cseby);
                    }
                }
            }

            initSig &= 0xffff;
            byte msbyte = (byte)(initSig / 256);
            byte lsbyte = (byte)(initSig % 256);
            initSig = (ushort)(msbyte + (lsbyte * 256));

            return initSig;
        }

        public void CreateCompilationInfo()
        {
            GetCompilationInfo(false);
        }

        public void ReadCompilationInfo()
        {
            GetCompilationInfo(true);
        }

        /// <summary>
        /// Creates a fresh compilation object for FCpu each time and then reads existing data or
        /// creates new data; from then on IsCompiled is true.
        /// </summary>
        private void GetCompilationInfo(bool exists)
        {
            m_CompilationInfo = CompileFactory.CreateFailsafeCompilation(FCpu);

            if (exists)
            {
                m_CompilationInfo.Read();
            }
            else
            {
                m_CompilationInfo.Create();
            }
        }

        /// <summary>
        /// Adds the group of every runtime group that uses the block; a null list is ignored.
        /// </summary>
        public void GetRuntimegroupsForBlock(IOfflineBlockBase block, List<IFRuntimegroup> runtimegroups)
        {
            if (runtimegroups != null)
            {
                foreach (var runtimegroup in Algs)
                {
                    if (runtimegroup.IsBlockUsed(block))
                    {
                        runtimegroups.Add(runtimegroup.AlgInfo.Group);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the coded block for a call in three steps. First the node's own coded block,
        /// shadow blocks included. Then the library code block for a fail-safe engine instruction.
        /// Last the block found by GetCodeblock4Node, through its proxy or its imported image.
        /// </summary>
        public IFBlock GetCodedBlock(IFailsafeNode node)
        {
            var done = false;
            var codeblock = (IFBlock)null;
            var instructionIdent = null as IInstruction;
            var newBlockNr = 987;

            if (node != null)
            {
                instructionIdent = node.InstructionIdent;

                bool isShadowBlock;
                codeblock = node.GetCalledBlockCoded(null, out isShadowBlock);         // also shadow blocks
                if (codeblock != null)
                {
                    done = true;
                }
            }

            if (!done && instructionIdent != null)
            {
                // Looks the instruction up in the fail-safe engine library; if no code block is
                // found, the InvalidOperationException stops the compile.
                var fClLib = CompileFactory.CreateClassicBlockHelper().GetCodeblockOfInstruction(instructionIdent, "Siemens.Welrator.FPlus.FEngine", node);
                if (fClLib == null)
                {
                    throw new InvalidOperationException(string.Format("No coded block found for library instruction with version id {0} and CPU Target Family {1}", instructionIdent.VersionId, node.Block.Block.FCpu.TypeInformation.TargetFamily));
                }

                if (fClLib != null)
                {
                    var name = fClLib.Name;
                    var blkFound = GetBlock(fClLib.BlockType, name);

                    if (blkFound == null)
                    {
                        // A library block not yet in the CPU is imported as an FB under the next
                        // free number, then added to the block cache and the used set.
                        FailsafeData.GetNextFailsafeBlockNumber(FCpu, fClLib.BlockType, out newBlockNr);
                        var assFb2 = FailsafeBlockManager.GetOrImportBlock(FCpu, FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder, name, BlockClass.FB, newBlockNr, null) as IFBlock;
                        if (assFb2 != null)
                        {
                            // Import code block into the safety compiler blocks folder
                            codeblock = assFb2;
                            m_BlockList.Add(name, codeblock);
                            AddUsedBlock(codeblock);
                        }

                        done = true;
                    }
                    else
                    {
                        codeblock = blkFound as IFBlock;
                        AddUsedBlock(blkFound);
                        done = true;
                    }
                }
            }

            if (!done)
            {
                IOfflineBlockBase codeBlock;
                BlockClass blkType;
                int blkNr;
                codeBlock = GetCodeblock4Node(node, out blkType, out blkNr);

                // A proxy of the calling group takes precedence: its block without shadow becomes
                // the used block, and its coded FB number replaces the image import.
                IFailsafeProxyBlock proxy = node?.Block.Group.GetProxy(blkType, blkNr);
                if (proxy != null)
                {
                    codeBlock = proxy.BlockWithoutShadow;
                }

                if (codeBlock != null)
                {
                    AddUsedBlock(codeBlock);
                }

                if (proxy != null)
                {
                    newBlockNr = proxy.CodedFBNr;
                }
                else if (codeBlock != null)
                {
                    codeblock = ImportImageBlock((IFBlock)codeBlock, out newBlockNr); // for standard call
                }

                // Falls back to a lookup by number when no image was imported; newBlockNr then
                // holds the proxy's coded number or the number from ImportImageBlock.
                if (codeblock == null)
                {
                    codeblock = GetBlock(BlockClass.FB, newBlockNr) as IFBlock;
                }
            }

            return codeblock;
        }

        /// <summary>
        /// Creates or updates the compiled IDB, but only when a coded block exists and the call
        /// targets an FC or already has an IDB. The name ends with "_C". For an FC called "%FC5" in
        /// runtime group 1, the name is "F__FC5IDB1_C".
        /// </summary>
        public IFInstanceDataBlock CreateIdb(IFailsafeNode node, IFailsafeIdentManager failsafeIdentManager)
        {
            bool isShadowBlock;
            var calledBlock = node.GetCalledBlock(out isShadowBlock);
            var codeBlock = GetCodedBlock(node) as IFCodeBlock;
            var calledIDB = node.GetIDB() as IFInstanceDataBlock;

            var idbStd = (IFInstanceDataBlock)null;
            if (codeBlock != null)
            {
                if ((calledBlock != null && calledBlock.BlockType == BlockClass.FC) ||
                   (calledIDB != null))
                {
                    var name3 = "";
                    if (calledIDB != null)  // old style
                    {
                        name3 = calledIDB.Name;
                    }
                    else                 // new style and image block -> new name
                    {
                        name3 = "F_" + calledBlock?.AbsoluteName;
                        name3 = name3.Replace('%', '_');
                        name3 += string.Format("IDB{0}", node.Block.Group.AlgInfo.RuntimegroupID);
                    }

                    var nameEx = name3 + "_C";
                    idbStd = CompileFactory.CreateCompileUnitfactory(failsafeIdentManager).CreateOrUpdateIdb(node, node.Block.Group, 
                        FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder, nameEx, codeBlock, false, CompileFactory.LoadGlobalHwcnInfo(), CompileFactory.LoadSyntaxCheck());

                    // For a user IDB with an FB, the IDB gets fresh library parameter values and
                    // is recompiled and flagged as fail-safe; the runtime group then maps the user
                    // DB number to the new IDB number.
                    if (calledIDB != null && calledIDB.HasFunctionBlock)
                    {
                        var fb = calledIDB.FunctionBlock;
                        AddUsedBlock(calledIDB);
                        CompileFactory.CreateClassicBlockHelper().ResetActualValues(calledIDB, this);
                        CompileFactory.CreateClassicDataBlockHelper().ProvideFLibBlkParamValues(
                            (IFCodeBlock)fb,
                            calledIDB,
                            node.Block.Group.Program,
                            node.Block.Group,
                            null,   // dBlk
                            null,   // DriverInfo
                            node,
                            CompileFactory.LoadGlobalHwcnInfo(),
                            CompileFactory.LoadSyntaxCheck());

                        CompileFactory.CreateClassicBlockHelper().CompileBlock(calledIDB, MakeArtifactsResetter);
                        CompileFactory.CreateClassicBlockHelper().SetFailsafeInLoadableBinary(calledIDB, true);

                        AddFBlockInfo2Idbs(calledIDB, idbStd);

                        if (idbStd != null)
                        {
                            var userDB = calledIDB.BlockNumber;
                            var newDB = idbStd.BlockNumber;

                            // add usedDb and newDb to created Runtimegroup object
                            node.Block.Group.AddUserdbNr2ImagedbNr(userDB, newDB);
                        }
                    }
                }
            }

            return idbStd;
        }

        /// <summary>
        /// Returns null for a null block or before the compilation info exists; otherwise the block
        /// is recorded in the compilation info.
        /// </summary>
        public IFailsafeBlockInfo AddFBlockInfo(IOfflineBlockBase block)
        {
            IFailsafeBlockInfo info = null;

            if (block != null && IsCompiled)
            {
                info = CompilationInfo.AddBlockInfo(block);
            }

            return info;
        }

        public bool IsDBUsedAsCommunicationDB(IFDataBlock block)
        {
            var found = false;

            if (m_NameOfCommunicationDBs != null && block != null)
            {
                var name = block.Name;
                if (m_NameOfCommunicationDBs.ContainsKey(name))
                {
                    found = true;
                }
            }

            return found;
        }

        public void AddCommunicationDB(IFDataBlock block)
        {
            if (m_NameOfCommunicationDBs == null)
            {
                m_NameOfCommunicationDBs = new Dictionary<string, IFDataBlock>();
            }

            if (block != null)
            {
                var name = block.Name;
                if (!m_NameOfCommunicationDBs.ContainsKey(name))
                {
                    m_NameOfCommunicationDBs.Add(name, block);
                }
            }
        }

        /// <summary>
        /// Resolves each driver address of each runtime group by logical address and adds the
        /// match, or null when no module matches.
        /// </summary>
        public void GetUsedModules(List<IFailsafeModuledataInfo> usedModules)
        {
            foreach (var runtimeGroup in Algs)
            {
                var addrs = runtimeGroup.DriverAdresses;
                if (addrs != null)
                {
                    foreach (var idb in addrs)
                    {
                        var bg_info = GetBgInfo(idb);
                        usedModules.Add(bg_info);
                    }
                }
            }
        }

        /// <summary>
        /// Lazy; a UDT used by several runtime groups is yielded once per group.
        /// </summary>
        public IEnumerable<IUdt> GetUsedUdts()
        {
            foreach (var runtimegroup in Algs)
            {
                foreach (var udt in runtimegroup.GetUsedUdts())
                {
                    yield return udt;
                }
            }
        }

        /// <summary>
        /// Imports an image block only when the library found through the block's header author
        /// maps its header name to an image name. It returns the image and its real FB number, or
        /// null with fbNrCoded 0 when there is no mapping.
        /// </summary>
        public IFBlock ImportImageBlock(IFBlock blk, out int fbNrCoded)
        {
            IFBlock image = null;
            fbNrCoded = 0;

            var name = blk.Name;
            var headername = blk.HeaderName;
            var author = blk.HeaderAuthor;
            var libDescr = GetFLibDescrByAuthor(author);

            string imageBlockName;
            if (libDescr != null && libDescr.GetFImageBlkName(headername, out imageBlockName))
            {
                if (imageBlockName != null)
                {
                    var cpu = GetControllerTarget();
                    var imageBlockFolder = FailsafeBlockManager.GetFolderForCompilerBlocks(cpu);

                    Guid guid; blk.TryGetVersionGuidOfLibraryBlock(out guid);

                    // Reserves the next free FB number for the import; if the import fails,
                    // fbNrCoded keeps that reserved number and only the image name is marked as
                    // used.
                    FailsafeData.GetNextFailsafeBlockNumber(cpu, BlockClass.FB, out fbNrCoded);
                    image = FailsafeBlockManager.GetOrImportImageBlock(cpu, imageBlockFolder, imageBlockName, BlockClass.FB, fbNrCoded, guid.ToString()) as IFBlock;
                    if (image != null)
                    {
                        AddUsedBlock(image);
                        fbNrCoded = image.BlockNumber;
                    }
                    else
                    {
                        AddUsedBlock(imageBlockName);
                    }

                    // Registers the image under the original block's name even when the import
                    // failed, so GetImageBlock then returns null for it.
                    AddImageBlock(name, image);
                }
            }

            return image;
        }

        public void AddImageBlock(string name, IFBlock image)
        {
            if (!m_ImageBlocks.ContainsKey(name))
            {
                m_ImageBlocks.Add(name, image);
            }
        }

        /// <summary>
        /// Adds 288 for the header and compares against limits multiplied by 8. For example, 524000
        /// + 288 = 524288 exceeds 0xffff * 8 = 524280 and returns S7FCO_ERR_DB_64K. Returns null
        /// when the size fits.
        /// </summary>
        public string CheckDBSize(int sizeDB)
        {
            // check for max blocksize
            var maxBlockSize = (int)GetMaxBlockSize(BlockClass.Datablock);
            sizeDB += 288;      // Header

            if (sizeDB > 0xffff * 8)
            {
                return "S7FCO_ERR_DB_64K";
            }

            if (sizeDB > maxBlockSize * 8)
            {
                return "S7FCO_ERR_DB_TOO_BIG";
            }

            return null;
        }

        public void ResetBlockList()
        {
            m_BlockList = null;
        }

        internal void SetControllerTarget(IFCpu fcpu)
        {
            FCpu = fcpu;
        }

        /// <summary>
        /// Sets FCpu, reads the runtime group data and then the system DBs offline; ReadOFData
        /// currently always succeeds, so the DBs are always read.
        /// </summary>
        internal bool ReadFailsafeInfo(bool createPersistence)
        {
            FCpu = GetControllerTarget();
            var readOFDataResult = ReadOFData();
            if (readOFDataResult == true)
            {
                ReadGlobDB(createPersistence, false);
            }

            return readOFDataResult;
        }

        private bool ReadOFData()
        {
            return ReadAlgInfos(FCpu);
        }

        private bool IsGlobDB(IOfflineBlockBase block)
        {
            if (block.BlockType == BlockClass.Datablock)
            {
                var knowhowType = GetS7FBlkType(block);
                if (knowhowType == FailsafeBlockType.GlobDB || knowhowType == FailsafeBlockType.Macro)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the macro collection once and initializes it only when it is not yet initialized
        /// for FCpu; the return value reports the initialization result.
        /// </summary>
        private bool InitMacros()
        {
            // Lazy create the makros
            if (m_Makros == null)
            {
                m_Makros = CompileFactory.CreateMacroCollection();
            }

            // Lazy initialize the makros
            if (m_Makros.IsInitialized(FCpu))
            {
                return true;
            }

            {
                return m_Makros.Init(KnowHow, BlockService, m_FeedbackContext, FCpu);
            }
        }

        private IBulkService BulkService
        {
            get
            {
                if (m_BulkService == null)
                {
                    m_BulkService = CompileFactory.LoadBulkService();
                }

                return m_BulkService;
            }
        }

        /// <summary>
        /// Starts a bulk operation only if none is running, and remembers that this object owns it.
        /// </summary>
        private void StartBulkEventOperation()
        {
            if (BulkService != null)
            {
                if (!BulkService.BulkOperationStarted)
                {
                    BulkService.StartBulkOperation();
                    m_BulkStartedByFailsafe = true;
                }
            }
        }

        private void StopBulkEventOperation()
        {
            if (BulkService != null)
            {
                if (BulkService.BulkOperationStarted && m_BulkStartedByFailsafe)
                {
                    BulkService.StopBulkOperation();
                }
            }

            m_BulkStartedByFailsafe = false;
        }

        /// <summary>
        /// Clears the fail-safe flag of every cached block and deletes the previously generated
        /// types, then drops the cache because it still holds the deleted blocks.
        /// </summary>
        private void DeleteAndUpdateFailsafeBlocksAtStartOfCompile()
        {
            foreach (var v in GetBlockList().Values)
            {
                CompileFactory.CreateClassicBlockHelper().SetFailsafeInLoadableBinary(v, false);
                if (IsBlockToDeleteAtSart(v))
                {
                    v.Delete();
                }
            }

            ResetBlockList();
        }

        /// <summary>
        /// The start-of-compile set of types to delete includes DIDB and System blocks, but not FDB
        /// or CtrlDB, which the end-of-compile cleanup deletes.
        /// </summary>
        private bool IsBlockToDeleteAtSart(IOfflineBlockBase block)
        {
            if (block != null)
            {
                // blocks that are generated for the failsafe program
                var fsBlkType = GetS7FBlkType(block);
                switch (fsBlkType)
                {
                    case FailsafeBlockType.FC:
                    case FailsafeBlockType.CtrlFC:
                    case FailsafeBlockType.CtrlIDB:
                    case FailsafeBlockType.CtrlFgv:
                    case FailsafeBlockType.CtrlTFC:
                    case FailsafeBlockType.CtrlCEF:
                    case FailsafeBlockType.FIDB:
                    case FailsafeBlockType.CIDB:
                    case FailsafeBlockType.DIDB:
                    case FailsafeBlockType.CVT:
                    case FailsafeBlockType.DVT:
                    case FailsafeBlockType.SEF:
                    case FailsafeBlockType.System:
                        return true;
                    default:
                        if (IsMakroBlock(block, fsBlkType))
                        {
                            return true;
                        }

                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// The make context cache is active for the whole block creation. On success the end
        /// cleanup is left to WriteFCalls; on failure it runs here at once.
        /// </summary>
        private bool CompileInternal(ICompile compiler, IDomainServiceProcessState progressbar)
        {
            ClearPrintInfos();
            using (MakeUtilities.ActivateFolderServiceMakeContextCacheFor(FCpu.ExtractEncapsulatedCoreObject()))
            {
                if (CreateFailsafeBlocks(compiler, progressbar))
                {
                    return true;
                }

                DeleteAndUpdateFailsafeBlocksAtEndOfCompile();
            }

            return false;
        }

        /// <summary>
        /// Rescans the folder, then deletes unused generated blocks and macro FCs, keeps unused
        /// GlobDB and Macro DBs silently, and reports every other unused fail-safe block except FF,
        /// SFF and LE types. Proxy shadows are never touched.
        /// </summary>
        private void DeleteAndUpdateFailsafeBlocksAtEndOfCompile()
        {
            ResetBlockList();
            foreach (var v in GetBlockList().Values)
            {
                var blockName = v.Name;
                if (!IsBlockUsed(v) && !IsProxyShadow(v))
                {
                    var fsBlkType = GetS7FBlkType(v);
                    switch (fsBlkType)
                    {
                        case FailsafeBlockType.FC:
                        case FailsafeBlockType.FDB:
                        case FailsafeBlockType.CtrlFC:
                        case FailsafeBlockType.CtrlIDB:
                        case FailsafeBlockType.CtrlFgv:
                        case FailsafeBlockType.CtrlTFC:
                        case FailsafeBlockType.CtrlCEF:
                        case FailsafeBlockType.FIDB:
                        case FailsafeBlockType.CIDB:
                        case FailsafeBlockType.CtrlDB:
                        case FailsafeBlockType.CVT:
                        case FailsafeBlockType.DVT:
                        case FailsafeBlockType.SEF:
                            v.Delete();
                            break;
                        default:
                            if (IsMakroBlock(v, fsBlkType))
                            {
                                v.Delete();
                                break;
                            }

                            switch (fsBlkType)
                            {
                                case FailsafeBlockType.GlobDB:
                                case FailsafeBlockType.Macro:
                                    continue;
                            }

                            if (fsBlkType != FailsafeBlockType.FF &&
                                fsBlkType != FailsafeBlockType.SFF &&
                                fsBlkType != FailsafeBlockType.LE &&
                                FCpu.CpuModel.HasFailsafeInfoCore)
                            {
                                var location = new CommandLocationNavigator(CreateEditCommand(FCpu.CpuModel.FailsafeInfoCore, null, FailsafeLeaf.FDataBlocks, null));
                                LogErrorMessage("S7FCO_F_BLOCK_NOT_USED_IN_FPROGRAM", blockName, null, location);
                            }

                            break;
                    }
                }
            }

            ResetBlockList();
        }

        /// <summary>
        /// detect the code block connected with a FB/FC call command preferable by checking the calling node for a proxy block.
        /// If there is a coded block for a proxy call, the code block is never modified. The proxy call only consists of a proper
        /// FB/FC call and local data connections. A proxy shadow block can't be used as a called object.
        /// </summary>
        /// <param name="node"> calling node</param>
        /// <param name="blkType"> detected block type</param>
        /// <param name="blkNr"> detected block number</param>
        /// <returns> detected block object</returns>
        internal IOfflineBlockBase GetCodeblock4Node(IFailsafeNode node, out BlockClass blkType, out int blkNr)
        {
            // Returns null with BlockClass.None and -1 when the node's ident matches none of the
            // cases below.
            IOfflineBlockBase codeBL = null;

            blkType = BlockClass.None;
            blkNr = -1;

            var ident = node.Node.Ident as IFBBlock;
            if (ident != null)
            {
                blkType = BlockClass.FB;
                var fbIdent = ident;
                blkNr = fbIdent.Number;
                codeBL = node.Block.Group.Program.GetBlock(blkType, blkNr);
            }
            else
            {
                var cIdent = node.Node.Ident as IFCBlock;
                if (cIdent != null)
                {
                    var fcIdent = cIdent;
                    blkNr = fcIdent.Number;
                    blkType = BlockClass.FC;
                    codeBL = node.Block.Group.Program.GetBlock(blkType, blkNr);
                }
                else
                {
                    var accIdent = node.Node.Ident as IInterfaceAccess;
                    if (accIdent != null)
                    {
                        blkType = BlockClass.FB;
                        // The low 16 bits of the interface type's Rid give the FB number; for
                        // example, 0x00010005 gives 5.
                        blkNr = (int)accIdent.Type.Rid & 0xffff;
                        codeBL = node.Block.Group.Program.GetBlock(blkType, blkNr);
                    }
                    else
                    {                          // special IEC instruction block call -> get corresponding block from library
                        var instIdent = node.Node.Ident as IInstruction;
                        if (instIdent == null)
                        {
                            // An instruction can also sit in the first operand, so its standard
                            // parameter is tried when the ident itself is no instruction.
                            var numInVColum = node.GetOpParam(0);
                            if (numInVColum != null)
                            {
                                instIdent = numInVColum.StdParam as IInstruction;
                            }
                        }

                        if (instIdent != null)
                        {
                            var cloldBlk = CompileFactory.CreateClassicBlockHelper().GetCodeblockOfInstruction(instIdent, "Siemens.Welrator.IECPL", node);
                            if (cloldBlk == null)
                            {
                                var undefPdts = new List<String>();
                                var undefMembers = new List<ISplSwType>();
                                // When the library lookup finds nothing, a code block is built
                                // from the instruction's library element services; the undefined
                                // lists collect what it reports and are not read here.
                                cloldBlk = FailsafeObjectFactory.Create<IFBlock>(instIdent.LibraryElementServices.GetCodeBlock(undefPdts, undefMembers, undefPdts, undefPdts, "Siemens.Welrator.IECPL", false));
                            }

                            if (cloldBlk != null)
                            {
                                blkNr = cloldBlk.BlockNumber;
                                blkType = cloldBlk.BlockType;
                                codeBL = cloldBlk;
                            }
                        }
                    }
                }
            }

            return codeBL;
        }

        /// <summary>
        /// Returns false without updating anything when the macros cannot be initialized.
        /// </summary>
        public bool UpdateSystemBlocks()
        {
            if (!InitMacros())
            {
                return false;
            }

            return UpdateControlBlocks();
        }

        private bool UpdateControlBlocks()
        {
            var systemBlocksFolder = GetAndCreateFFolder(FailsafeFolderCategory.SystemSafetyCompilerFolder);

            UpdateSystemBlock("F_CTRL_1", "F_CTRL1", systemBlocksFolder);
            UpdateSystemBlock("F_CTRL_2", "F_CTRL2", systemBlocksFolder);

            return true;
        }

        /// <summary>
        /// Refreshes an existing system FB from its library version under the same number and
        /// recreates its instance DBs against it. When the FB did not exist, the imported copy is
        /// deleted again, so only blocks already in use are kept.
        /// </summary>
        private void UpdateSystemBlock(string name, string nameInLib, IFolder systemBlocksFolder)
        {
            bool isCreated = false;
            int nr;

            IEnumerable<IFInstanceDataBlock> idbs = new List<IFInstanceDataBlock>();

            var block = CompileFactory.BlockFinder.FindBlockByName(systemBlocksFolder, BlockClass.FB, name);
            if (block != null)
            {
                isCreated = true;

                // reuse the block number if block exists
                nr = block.BlockNumber;
                var funBlock = block as IFFunctionBlock;
                if (funBlock != null)
                {
                    idbs = funBlock.InstanceDataBlocks.ToList();
                }

                block.Delete();             // delete block
            }
            else
            {
                nr = GetFreeBlockNr(BlockClass.FB);
            }

            // import block
            var useBlock = FailsafeBlockManager.GetOrImportBlock((object)systemBlocksFolder.Cpu as IFCpu, systemBlocksFolder, nameInLib, BlockClass.FB, nr);
            if (useBlock != null)
            {
                foreach (var item in idbs)
                {
                    UpdateIdb(systemBlocksFolder, item, useBlock);
                }

                if (isCreated == false)         // revert if not used before
                {
                    useBlock.Delete();
                }
            }
        }

        /// <summary>
        /// Captures the number, name and header fields before deleting the IDB, because they are
        /// needed to recreate it for the new FB.
        /// </summary>
        private void UpdateIdb(IFolder systemBlocksFolder, IFInstanceDataBlock idb, IOfflineBlockBase block2Update)
        {
            var nr = idb.BlockNumber;
            var name = idb.Name;
            var headerName = idb.HeaderName;
            var headerFamily = idb.HeaderFamily;
            var headerAuthor = idb.HeaderAuthor;

            idb.Delete();

            FailsafeBlockManager.CreateIDB(systemBlocksFolder, block2Update as IFFunctionBlock, nr, name, headerName, headerFamily, headerAuthor);
        }

        /// <summary>
        /// Checks for a user cancel before each major step, initializes the macros, creates the
        /// compilation info, clears the old generated blocks and compiles the runtime groups in
        /// order. The first group that fails stops the rest.
        /// </summary>
        private bool CreateFailsafeBlocks(ICompile compiler, IDomainServiceProcessState progressbar)
        {
            var result = false;

            try
            {
                if (progressbar != null)
                {
                    progressbar.ActionInfo = FeedbackMessageMap.Default.GetFeedbackMessage(FeedbackMessage.FormulateFailsafeProgram).ToString();

                    if (progressbar.ActualProcessState == ProcessState.Canceled)
                    {
                        LogErrorMessage("S7FCO_ERR_USER_BREAK", null, null, null);
                        return false;
                    }

                    progressbar.IncreaseProgressValue(compiler, 100);
                }

                if (InitMacros())
                {
                    if (progressbar != null)
                    {
                        progressbar.ActionInfo = FeedbackMessageMap.Default.GetFeedbackMessage(FeedbackMessage.FormulateFailsafeProgram).ToString();

                        if (progressbar.ActualProcessState == ProcessState.Canceled)
                        {
                            LogErrorMessage("S7FCO_ERR_USER_BREAK", null, null, null);
                            return result;
                        }

                        progressbar.IncreaseProgressValue(compiler, 100);
                    }

                    CreateCompilationInfo();
                    DeleteAndUpdateFailsafeBlocksAtStartOfCompile();

                    if (progressbar != null)
                    {
                        if (progressbar.ActualProcessState == ProcessState.Canceled)
                        {
                            LogErrorMessage("S7FCO_ERR_USER_BREAK", null, null, null);
                            return result;
                        }

                        progressbar.IncreaseProgressValue(compiler, 100);
                    }

                    result = true;
                    foreach (var runtimegroup in Algs.OfType<FailsafeRuntimegroup>())
                    {
                        if (runtimegroup != null && result == true)
                        {
                            var algDesc = string.Empty;
                            // Builds a progress label such as "FB 12" from the proxy type and
                            // number of the group.
                            if (runtimegroup.AlgInfo.ProxyType == (int)BlockClass.FC)
                            {
                                algDesc += "FC ";
                            }
                            else
                            {
                                algDesc += "FB ";
                            }

                            algDesc += runtimegroup.AlgInfo.ProxyNr.ToString();

                            if (progressbar != null)
                            {
                                progressbar.ActionInfo = FeedbackMessageMap.Default.GetFeedbackMessage(FeedbackMessage.FormulateRuntimeGroup, new object[] { algDesc }).ToString();
                            }

                            result = runtimegroup.Compile(this.FailsafeBlockManager, progressbar);
                        }
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                m_FeedbackContext.LogDirect(MessageClass.Error, 45054, 45054, ex.Message, null);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Collects the print parameters of every block with block info, but only when the CPU's
        /// fail-safe program has compilation info.
        /// </summary>
        internal void GetPrintParameter(List<IFailsafePrintDataParameter> list)
        {
            FCpu = GetControllerTarget();
            if (FCpu != null)
            {
                if (FCpu.FailsafeProgram.HasCompilationInfo)
                {
                    foreach (var bi in FCpu.GetAllBlocks().Where(t => t.HasBlockInfo).Select(t => t.BlockInfo))
                    {
                        foreach (var printInfo in bi.PrintParameter)
                        {
                            GetPrintInfoFromBlockInfo(bi, printInfo, list);
                        }
                    }
                }
            }
        }

        #region Private helper

        private void AddBlocks2List(IFolder parent)
        {
            if (parent != null)
            {
                foreach (var folder in parent.Folders)
                {
                    AddBlocks2List(folder);
                }

                foreach (var block in parent.AllBlocks)
                {
                    AddOneBlockToList(block);
                }
            }
        }
        /// <summary>
        /// Appends one AlgInfo per runtime group info of the CPU; it returns true even when no data
        /// or no groups exist.
        /// </summary>
        private bool ReadAlgInfos(IFCpu fCpu)
        {
            var failsafeData = FailsafeData;
            if (failsafeData != null && fCpu != null)
            {
                var rtgrs = failsafeData.GetRuntimegroupInfos(fCpu);
                if (rtgrs != null && rtgrs.Any<IFRuntimegroup>())
                {
                    foreach (var rtInfo in rtgrs)
                    {
                        var algInfo = CompileFactory.CreateAlgInfo(rtInfo);
                        AddAlgInfo(algInfo);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Marks a name as used without a block object; an existing entry for the name is kept.
        /// </summary>
        private void AddUsedBlock(string name)
        {
            if (m_UsedBlockList == null)
            {
                m_UsedBlockList = new Dictionary<string, IOfflineBlockBase>();
            }

            if (!m_UsedBlockList.ContainsKey(name))
            {
                m_UsedBlockList.Add(name, null);
            }
        }

        public void AddProxyWithSpecialAccesses(IFailsafeProxyBlock proxy)
        {
            if (m_SpecialAccessProxies == null)
            {
                m_SpecialAccessProxies = new List<IFailsafeProxyBlock>();
            }

            m_SpecialAccessProxies.Add(proxy);
        }

        /// <summary>
        /// Forces recompilation of the block without shadow and of the coded block of every proxy
        /// registered with special accesses.
        /// </summary>
        public void HandleProxiesWithSpecialAccesses()
        {
            if (m_SpecialAccessProxies != null)
            {
                foreach (var proxy in m_SpecialAccessProxies)
                {
                    var imb = proxy.BlockWithoutShadow;
                    if (imb != null)
                    {
                        imb.CompileState = ChangeState.Recompile;
                    }

                    var cb = proxy.CodedBlock;
                    if (cb != null)
                    {
                        cb.CompileState = ChangeState.Recompile;
                    }
                }
            }
        }

        private void AddOneBlockToList(IOfflineBlockBase block)
        {
            if (block != null)
            {
                var name = block.Name;
                m_BlockList[name] = block;
            }
        }

        /// <summary>
        /// Two groups count as the same when their proxies have equal number and type; there is no
        /// match while m_SearchAlg is null.
        /// </summary>
        private bool IsTheSame(IFailsafeRuntimegroup cmpAlg)
        {
            if (m_SearchAlg != null)
            {
                var sAlgAI = m_SearchAlg.AlgInfo;
                var cAlgAI = cmpAlg.AlgInfo;

                if (sAlgAI.ProxyNr == cAlgAI.ProxyNr &&
                    sAlgAI.ProxyType == cAlgAI.ProxyType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Online lookups search the whole CPU; offline lookups search only the program folder.
        /// </summary>
        private IOfflineBlockBase GetBlockDbCore(bool online, string name)
        {
            return online
                ? CompileFactory.BlockFinder.FindBlockByName(FCpu, BlockClass.Datablock, name)
                : CompileFactory.BlockFinder.FindBlockByName(m_ProgFolder, BlockClass.Datablock, name);
        }

        /// <summary>
        /// Treats know-how protected IFBlocks whose names start with "FC" and whose type is
        /// UserAsUsed as macro blocks.
        /// </summary>
        private bool IsMakroBlock(IOfflineBlockBase block, FailsafeBlockType blkType)
        {
            var ret = false;

            // hack for Makro FC
            var blkName = block.Name;
            if (block is IFBlock && blkName.StartsWith("FC") && ((IFBlock)block).IsKnowHowProtected && blkType == FailsafeBlockType.UserAsUsed)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// CreateIdb passes the user's called IDB as idbStd, which gets a block info entry, and the
        /// generated IDB as idb, whose info is only fetched.
        /// </summary>
        private void AddFBlockInfo2Idbs(IOfflineBlockBase idbStd, IOfflineBlockBase idb)
        {
            if (IsCompiled)
            {
                if (idbStd != null)
                {
                    AddFBlockInfo(idbStd);
                }

                CompilationInfo.GetFBlockInfo(idb);
            }
        }

        private void GetPrintInfoFromBlockInfo(IFailsafeBlockInfo blockInfo, IFailsafePrintParameterData printInfo, List<IFailsafePrintDataParameter> printParameters)
        {
            if (printInfo != null)
            {
                var paramName = printInfo.ParameterName;
                var paramValue = printInfo.ParameterValue;
                var useInstance = printInfo.UsedInstanceData;
                var usedInNetwork = printInfo.UsedInNetworkNumber;
                var instructionName = printInfo.InstructionName;   // usedIn: CodePart, IBlock, IStep
                var calleeInstruction = printInfo.CalleeInstruction;   // only present on IstSteps
                var usedInRuntimegroup = string.Empty;

                if (printInfo.HasUsedInRuntimegroupForPrint)
                {
                    usedInRuntimegroup = printInfo.UsedInRuntimegroupForPrint;
                }

                NameOfCalledBlockData call;

                if (printInfo.HasInstructionName)
                {
                    call = new NameOfCalledBlockData(useInstance, calleeInstruction);
                }
                else
                {
                    call = new NameOfCalledBlockData(useInstance);
                }

                // The print DB is found by the name that CreateMyBlkName extracts from the
                // instance text.
                var type = (FailsafePrintParameterTypeKey)printInfo.TypeKey;
                var usedblk = GetBlock(BlockClass.Datablock, CreateMyBlkName(useInstance));
                var printParameter = new FailsafePrintDataParameter(call, instructionName, usedInNetwork, usedInRuntimegroup, paramName, paramValue, type, blockInfo.Block, usedblk);

                printParameters.Add(printParameter);
            }
        }

        /// <summary>
        /// Takes the text after the first "] / " and cuts it at the last "["; for example, "A[x] /
        /// B[y]" gives "B". Text without "] / " is returned unchanged.
        /// </summary>
        private string CreateMyBlkName(string calledBlock)
        {
            string ret = calledBlock;
            int idx = ret.IndexOf("] / ");
            if (idx != -1)
            {
                ret = ret.Substring(idx + "] / ".Length);
                idx = ret.LastIndexOf("[");
                if (idx != -1)
                {
                    ret = ret.Substring(0, idx);
                }
            }

            return ret;
        }

        private bool IsProxyShadow(IOfflineBlockBase block)
        {
            if (m_ProxyShadowBlocks != null && block != null)
            {
                var name = block.Name;
                if (m_ProxyShadowBlocks.ContainsKey(name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads all three limits from the CPU whenever any of them is still zero, with a default
        /// of 0xffff; block classes other than DB, FB and FC yield 0.
        /// </summary>
        private long GetMaxBlockSize(BlockClass type)
        {
            long size = 0;

            // read max blocksize for first time since module settings could be modified
            if (m_MaxSizeDB == 0 || m_MaxSizeFB == 0 || m_MaxSizeFC == 0)
            {
                var cpuInfo = CompileFactory.LoadCpuInfo();
                var suc = SuccessCode.Ok;
                var fCoreObject = FCpu.ExtractEncapsulatedCoreObject();

                m_MaxSizeDB = cpuInfo.GetInt64Attribute("DBBlockSizeMaximum", fCoreObject, ref suc, 0xffff);
                m_MaxSizeFB = cpuInfo.GetInt64Attribute("FBBlockSizeMaximum", fCoreObject, ref suc, 0xffff);
                m_MaxSizeFC = cpuInfo.GetInt64Attribute("FCBlockSizeMaximum", fCoreObject, ref suc, 0xffff);
            }

            switch (type)
            {
                case BlockClass.Datablock:
                    size = m_MaxSizeDB;
                    break;
                case BlockClass.FB:
                    size = m_MaxSizeFB;
                    break;
                case BlockClass.FC:
                    size = m_MaxSizeFC;
                    break;
            }

            return size;
        }
        #endregion

        #region IServiceProvider Members

        /// <summary>
        /// Only the know-how service is offered; every other type yields null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IFailsafeKnowHow))
            {
                return KnowHow;
            }

            return null;
        }

        #endregion IServiceProvider Members

        #region private properties

        /// <summary>
        /// Proxies the overall signature of the active compilation; it reads 0 and ignores writes
        /// before compilation info exists or when no compilation is active.
        /// </summary>
        private int FProgSignature
        {
            get
            {
                if (IsCompiled)
                {
                    var failsafeCompilation = CompilationInfo.ActiveFailsafeCompilation;
                    if (failsafeCompilation != null)
                    {
                        return failsafeCompilation.OverallSignature;
                    }
                }

                return 0;
            }

            set
            {
                if (IsCompiled)
                {
                    var failsafeCompilation = CompilationInfo.ActiveFailsafeCompilation;
                    if (failsafeCompilation != null)
                    {
                        failsafeCompilation.OverallSignature = value;
                    }
                }
            }
        }

        /// <summary>
        /// Held only in memory and set by UpdateLastCompileTimestamp; UpdateGlobDB copies it into
        /// F_GLOBDB.
        /// </summary>
        private DateTime LastGenTime
        {
            get;
            set;
        }

        private bool IsCompiled
        {
            get
            {
                return CompilationInfo != null;
            }
        }

        private bool IsCompileTimeSimulated
        {
            get
            {
                return CompileFactory.LoadFailsafeDevSetting().IsDeveloperSettingActive(DevelopmentSettings.FourteenYearUpdateSimulation);
            }
        }
        #endregion
    }
}
