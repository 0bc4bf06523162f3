/*
 * Gathers what parallel make tasks depend on into one interface. It supplies the program blocks
 * folder and controller target, the PLC scope, a virtual PLC flag, and services for block infos,
 * compilation, library access, cross references, fingerprints, settings, global search and
 * consistency checks. It also offers a few operations: creating a duplicate resolver for a logger,
 * getting the folder of a SplFolder, and listing unreferenced IDBs of library elements. The others
 * are looking up a name for a uint in the system constants, resetting the next build level,
 * building a CompileScope from a selection, and running the check on make with a logger.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Compatibility;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DuplicateResolving;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.Build.DOLInternal.PrepareWorkAreaMakeTask;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.Model.ForwardLogic;
using Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.Model.ForwardLogic.BlockcommunicationResource;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Infrastructure.Interfacing.DotNet;
using Siemens.Welrator.Lang.Infrastructure.Interfacing.DotNet.OsViewSupport;
using Siemens.Welrator.Lang.IPI.DOLInternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Compiler;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.Workspace.Common.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Common.DOLInternal;
using Siemens.Welrator.PlcLanguages.Common.DOLInternal.HistoryAccess;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.GlobalSearch;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.PLInternal;
using IUpdateFingerprints = Siemens.Welrator.PlcLanguages.Fingerprints.IUpdateFingerprints;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks
{
    internal interface IParallelMakeTaskServices
    {
        ICoreObject ProgramBlocksFolder { get; }

        ICoreObject ControllerTarget { get; }

        PlcScope PlcScope { get; }

        bool IsVPlc { get; }

        IMDDService MDD { get; }

        /// <summary>
        /// The same factory type that turns one IIECPLObject into an IBlockInfo for the block
        /// containers.
        /// </summary>
        IBlockInfoFactory BlockInfoFactory { get; }

        IProgramInformationSourceData ProgramInformationSourceData { get; }

        /// <summary>
        /// Will need the core object or block info to query attributes
        /// </summary>
        IGenericAttributeSet IECPLExpandoData { get; }

        PlcLibrary.DOLExternal.VelvoTroLibTargetAccess LibAccess { get; }

        VELVOTROLibraryServiceInternal PLCLibraryService { get; }

        IIdentManagerProgramXRef IdentManagerProgramXRef { get; }

        IMessagePathFactory MessagePathFactory { get; }

        ISplSwUnitManager SplSwUnitManager { get; }

        IMakeSystem MakeSystem { get; }

        IAmbiguityDetector AmbiguityDetector { get; }

        ICompilationServiceFactory CompilationServiceFactory { get; }

        IGlobalSearchCompileNotifier GlobalSearchCompileNotifier { get; }
        IUpdateFingerprints UpdateFingerprintBl { get; }
        IFingerprintContainer FingerprintContainer { get; }
        
        IBlockCompileSupportForward BlockCompileSupportForward { get; }
        IResourceInformations ResourceInformation { get; }
        
        Automation.CommonServices.SettingsService.ISettingsService SettingsService { get; }
        
        IXRefConsistencyService XRefConsistencyService { get; }
        
        IProDiagTargetPostCompileStep ProDiagTargetPostCompileStep { get; }
        
        IGraphTextListManagerFactory GraphTextListManagerFactory { get; }
        
        IDelayedSemanticTreeConsistencyValidator DelayedSemanticTreeConsistencyValidator { get; }

        /// <summary>
        /// Each call yields a resolver bound to the logger passed in, so conflicts it reports go to
        /// that logger's output.
        /// </summary>
        IDuplicateResolver CreateDuplicateResolver(IParallelMakeLogger logger);

        ICoreObject GetFolder(SplFolder splFolder);

        /// <summary>
        /// Returns an array of core objects, giving the caller a fixed result rather than a lazily
        /// evaluated sequence.
        /// </summary>
        ICoreObject[] GetAllUnreferencedIDBOfLibElements();

        /// <summary>
        /// Takes the value as a uint and returns the matching name looked up in the system
        /// constants.
        /// </summary>
        string GetPipNameFromSystemConstants(uint pip);

        /// <summary>
        /// Takes no arguments and returns nothing, so it changes state held behind these services.
        /// </summary>
        void ResetNextBuildLevel();

        /// <summary>
        /// Takes the same IParallelMakeSelection type that IMakeContext exposes as Selection, so a
        /// context's selection can be passed straight in.
        /// </summary>
        CompileScope CreateCompileScope(Selection.IParallelMakeSelection selection);

        /// <summary>
        /// The logger is passed per call instead of being held by these services.
        /// </summary>
        void ExecuteCheckOnMake(IParallelMakeLogger logger);
    }
}
