using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.Offline;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.NamedValueTypes.DOLExternal.Model.Value;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.IECPLGenerateBlock;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.BlockLogic;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Runtime.Library;
using Siemens.Welrator.Safety.Tia;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Lang.Common.DOLExternal.Model.ProgramLanguageBase;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Factory methods for all compile information
    /// </summary>
    internal interface IClassicCompileFactory
    {
        /// <summary>
        /// Create a new failsafe program
        /// </summary>
        /// <param name="cpu">Cpu of the program</param>
        /// <returns>Program</returns>
        IFailsafeProgram CreateFailsafeProgram(Siemens.Welrator.Safety.Interface.FOM.IProgrammableDevice cpu);

        /// <summary>
        /// Create a new failsafe program
        /// </summary>
        /// <param name="programblocksFolder">Blocksfolder of the program</param>
        /// <returns>Program</returns>
        IFailsafeProgram CreateFailsafeProgram(IFolder programblocksFolder);

        /// <summary>
        /// Create a new failsafe makro collection
        /// </summary>
        /// <returns>Collection</returns>
        IFailsafeCompileMakroCollection CreateMacroCollection();

        /// <summary>
        /// Create a new failsafe compilation 
        /// </summary>
        /// <returns>Compilation</returns>
        IFailsafeCompilationClassic CreateFailsafeCompilation(IFCpu fCpu);

        /// <summary>
        /// Create a classic F-Block
        /// </summary>
        /// <returns>Block</returns>
        F_Block CreateClassicBlockHelper();

        /// <summary>
        /// Create a classic F-DataBlock
        /// </summary>
        /// <returns>Block</returns>
        F_DataBlock CreateClassicDataBlockHelper();

        /// <summary>
        ///Create a classic F-GlobDb 
        /// </summary>
        /// <returns>classic F-GlobDb</returns>
        IFailsafeGlobDB CreateGlobDb();

        /// <summary>
        ///Create a classic F-GlobDb compiler part
        /// </summary>
        /// <returns>classic F-GlobDb compiler part</returns>
        FGlobDBCompilerPart CreateGlobDbCompilePart();

        /// <summary>
        /// Create the proxyblock of a code block
        /// </summary>
        /// <returns>Proxyblock</returns>
        IFailsafeProxyBlock CreateProxyBlock(IFailsafeProgram program, IFCodeBlock codeBlock);

        /// <summary>
        /// Create the call for the given proxyblock
        /// </summary>
        FCallBlock CreateCallBlock();

        // Create the CDV block
        FailsafeCodedDriverValuesDataBlock CreateCdvDb();

        /// <summary>
        /// Create a classic F-AlgDB 
        /// </summary>
        FAlgDB CreateAlgDb(IFailsafeRuntimegroup alg);

        /// <summary>
        /// Create an FailsafeAlgInfo 
        /// </summary>
        /// <returns>Representation of FAlg</returns>
        IFailsafeAlgInfo CreateAlgInfo(IFRuntimegroup rtg = null);

        /// <summary>
        /// Create a F-Param 
        /// </summary>
        /// <param name="zwergNr"></param>
        /// <returns>classic F-Param</returns>
        F_Param CreateParam(int zwergNr);

        /// <summary>
        /// Create a classic F-Node 
        /// </summary>
        FNode CreateFNode(FNet net, IClassicNode node, FNode parentNode, int teilpfadNr, int teilpfadInput, int tpnLeftOfTab);

        /// <summary>
        /// Create a compile unit factory 
        /// </summary>
        /// <param name="failsafeIdentManager"> IFailsafeIdentManager</param>
        /// <returns>a compile unit factory </returns>
        IFailsafeCompileUnitFactory CreateCompileUnitfactory(IFailsafeIdentManager failsafeIdentManager);

        /// <summary>
        /// Create a FInterfaceGenerator  
        /// </summary>
        /// <returns>Interface Generator  </returns>
        FInterfaceGenerator CreateInterfaceGenerator();

        /// <summary>
        /// Shared block finder, used by compile steps for block lookups.
        /// </summary>
        IBlockFinder BlockFinder { get; }

        /// <summary>
        /// Object factory used for the objects the compiler creates.
        /// </summary>
        IFailsafeObjectFactory FailsafeObjectFactory { get; }

        /// <summary>
        /// Library service that gives access to the failsafe library blocks.
        /// </summary>
        IFailsafeLibraryService FailsafeLibraryService { get; }

        /// <summary>
        /// Load blockmanager
        /// </summary>
        /// <returns>failsafe block manager</returns>
        IFailsafeBlockManager LoadFailsafeBlockManager();

        /// <summary>
        /// Load knowhow factory
        /// </summary>
        /// <returns>knowhow factory</returns>
        IFailsafeKnowHowFactory LoadKnowHowFactory();

        /// <summary>
        /// Load systemfolder service
        /// </summary>
        /// <returns>systemfolder service</returns>
        IIECPLSystemfolderService LoadSystemFolderService();

        /// <summary>
        /// Load the global hwcn
        /// </summary>
        /// <returns>Global hwcninfo</returns>
        IHwcnInfo LoadGlobalHwcnInfo();

        /// <summary>
        /// Load knowhow protection service
        /// </summary>
        /// <returns>Knowhow protection</returns>
        IFailsafeKnowHowProtection LoadKnowHowProtectionService();

        /// <summary>
        /// Load failsafe data service
        /// </summary>
        /// <returns>Failsafe data service</returns>
        IFailsafeData LoadFailsafeData();

        /// <summary>
        /// Load the syntax check service
        /// </summary>
        /// <returns>syntax check service</returns>
        ISyntaxCheck LoadSyntaxCheck();

        /// <summary>
        /// Load the classifier service
        /// </summary>
        /// <returns>classifier service</returns>
        IClassifier LoadClassifier();

        /// <summary>
        /// Load the bulk service
        /// </summary>
        /// <returns>bulk service</returns>
        IBulkService LoadBulkService();

        /// <summary>
        /// Load IRuntimegroupChangeConsumer Service
        /// </summary>
        /// <returns>IRuntimegroupChangeConsumer service</returns>
        IRuntimegroupChangeConsumer LoadRuntimegroupChangeConsumer();

        /// <summary>
        /// Load FailsafeDevsettingService service
        /// </summary>
        /// <returns>FailsafeDevsettingService Service</returns>
        IFailsafeDevSetting LoadFailsafeDevSetting();

        /// <summary>
        /// Load PassworldService
        /// </summary>
        /// <returns>IFailsafePassword Service</returns>
        IFailsafePassword LoadPasswordService();

        /// <summary>
        /// Load CpuInfo Service
        /// </summary>
        /// <returns>ICpuInfo service</returns>
        IFCpuInfo LoadCpuInfo();

        /// <summary>
        /// Get Safetyclient Service
        /// </summary>
        /// <returns>SafetyClientService</returns>
        ISafetyClientService GetSafetyClientService();

        /// <summary>
        /// Load BlockPatcher
        /// </summary>
        /// <returns>BlockPatcher</returns>
        IBlockPatcherCheck LoadBlockPatcher();

        /// <summary>
        /// creates a new postspl compiler object
        /// </summary>
        /// <returns>postspl compiler</returns>
        IPostSplCompiler CreatePostSplCompiler(IFeedbackContext feedback);
        

        /// <summary>
        /// creates a new signaturefactory
        /// </summary>
        /// <returns>signaturefactory</returns>
        IFailsafeSignatureFactory CreateFailsafeSignatureFactory();

        /// <summary>
        /// Creates the helper that resets build artifacts.
        /// </summary>
        IMakeArtifactsResetter CreateMakeArtifactsResetter();

        /// <summary>
        /// Creates an updater for the system library blocks of the given program.
        /// </summary>
        ISysLibUpdater CreateSysLibUpdater(IFailsafeProgram program);

        /// <summary>
        /// Creates a service that supplies information about the libraries in use.
        /// </summary>
        ILibraryInformationService CreateLibraryInformationService();
    }
}
