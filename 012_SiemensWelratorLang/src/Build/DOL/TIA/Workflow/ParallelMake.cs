/*
 * Runs one phase of a PLC block compile as an ICompile participant whose state is shared with
 * other phases through the compile common data arguments. Init records the shared data and a
 * progress tracker. When a previous full Init has flagged the shared data and the stored
 * controller is single-phase, it stops there. Otherwise it resolves the target's PLC info, makes
 * sure a compile controller is stored, derives the selection and build parameters, and creates the
 * logger and block info factory. Compile asks the controller whether to run, feeds the blocks that
 * earlier phases found relevant into a ParallelMakeWorkflow, and keeps its result for later
 * phases. It then reports the outcome to every IStep7CompileResult in the shared arguments and
 * tells the controller that the phase is over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Build.DI.TIA;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Compile;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Dependencies;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Notification;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Selection;
using Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Config;
using Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow
{
  internal class ParallelMake : ICompile
  {
    /// <summary>
    /// Same text as the string literals used for the controller and relevant-ID keys in Init,
    /// Compile and GetOrCreateCompileController; the two must match for phases to find each other's
    /// data.
    /// </summary>
    private const string COMPILE_COMMON_DATA_KEY_COMPILE_CONTROLLER = "STEP7CompileFilter";
    private const string COMPILE_COMMON_DATA_KEY_PHASE1_RELEVANT_IDS = "Phase1RelevantIDs";
    private ICoreObject m_Target;
    private IParallelMakeSelection m_Selection;
    private VELVOTROInfo m_PlcInfo;
    private IMessagePathFactory m_MessagePathFactory;
    private ICompileCommonData m_CompileCommonData;
    private IParallelMakeLogger m_ParallelMakeLogger;
    private IBlockInfoFactory m_BlockInfoFactory;
    private Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress.IProgress m_Progress;
    private BuildParameter m_BuildParameter;

    void ICompile.Init(
      int id,
      ICommand command,
      IMessagePathFactory messagePathFactory,
      IDomainServiceProcessState domainServiceProcessState,
      ICompileData compileData,
      ICompileCommonData compileCommonData)
    {
      m_CompileCommonData = compileCommonData ?? throw new ArgumentNullException(nameof (compileCommonData));
      m_MessagePathFactory = messagePathFactory ?? throw new ArgumentNullException(nameof (messagePathFactory));
      m_Progress = (Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress.IProgress) new Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Progress.Progress(domainServiceProcessState);
      // The flag is written only at the end of a full Init, so it marks shared data that an
      // earlier Init has already prepared.
      if (Siemens.Welrator.PlcLanguages.Utilities.Toolbox.EnumerableExtensions.Contains((IEnumerable) compileCommonData.Arguments, (object) "FirstInitExecute"))
      {
        // The cast relies on a controller stored under this key; a full Init stores one through
        // GetOrCreateCompileController before setting the flag.
        Siemens.Welrator.Lang.Make.CompileController compileController = (Siemens.Welrator.Lang.Make.CompileController) compileCommonData.Arguments["STEP7CompileFilter"];
        // On this early return only the shared data, message path factory and progress are set;
        // target, selection, build parameters and logger are not.
        if (compileController.SinglePhaseCompile)
          return;
      }
      // Returns false when the target has no PLC info; Init then stops without setting
      // FirstInitExecute.
      if (!this.SetTargetInfo(compileData.CompileBase))
        return;
      // Called only to store a controller in the shared arguments; the returned instance is not
      // kept.
      this.GetOrCreateCompileController();
      // Must follow SetTargetInfo, because both the build level and the selection are taken from
      // m_PlcInfo.
      this.CreateBuildParameters(command, compileData);
      this.m_ParallelMakeLogger = (IParallelMakeLogger) new Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging.ParallelMakeLogger(this.m_PlcInfo, this.m_MessagePathFactory, Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade.Instance);
      this.m_BlockInfoFactory = (IBlockInfoFactory) new Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.BlockInfoFactory((ICompileEntityFactory) new CompileEntityFactory(CoreObjectAccess.Instance));
      // Indexer set, not Add, so a second full Init on the same shared data overwrites the key
      // already present.
      this.m_CompileCommonData.Arguments["FirstInitExecute"] = (object) true;
    }

    bool ICompile.CanCalculateTotalCompileSize(int id) => true;

    long ICompile.CalculateTotalCompileSize(int id) => -1;

    /// <summary>
    /// Returns Success without running, reporting or calling PhaseFinished when the controller says
    /// to stop processing.
    /// </summary>
    CompileReturnValue ICompile.Compile(int id)
    {
      Siemens.Welrator.Lang.Make.CompileController compileController = this.GetOrCreateCompileController();
      // Only the first phase adds the feature information, so the root message gets it once per
      // compile; the cast requires the logger created in Init.
      if (compileController.FirstPhase)
        ((Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Logging.ParallelMakeLogger) this.m_ParallelMakeLogger).RootMessage.Text.Append(FeatureBuildParallelCompile.GetFeatureInformation(this.m_Selection.Scope.ToString(), this.m_BuildParameter.ToString()) ?? "");
      CompileReturnValue compileReturnValue = CompileReturnValue.Success;
      if (!compileController.StopProcessing)
      {
        // Falls back to an empty list when the key is absent or holds another type, as it does
        // before any phase has stored results.
        IReadOnlyCollection<IBlockInfo> ieOrNull = this.m_CompileCommonData.Arguments["Phase1RelevantIDs"] as IReadOnlyCollection<IBlockInfo> ?? (IReadOnlyCollection<IBlockInfo>) new List<IBlockInfo>().AsReadOnly();
        ISplSwTarget splSwTarget = DomainEntityAccess.Instance.GetSplSwTarget(this.m_Target);
        INotifyOnMake notifyOnMake = this.GetNotifyOnMake();
        IWorkingContext workingContext = this.m_Target.GetWorkingContext();
        IBlockInterfaceCompileSupport commonService = new Siemens.Welrator.Lang.Toolbox.DlcLocater(workingContext).GetCommonService<IBlockInterfaceCompileSupport>();
        // Make levels are set on the scoped objects before the workflow is built, so the workflow
        // sees them.
        if (this.m_BuildParameter.ResetExtensionMemory)
          this.SetMakeLevelOnBlocksAffectedByResetExtensionMemory();
        bool success;
        IReadOnlyCollection<IBlockInfo> readOnlyCollection;
        // Both the context and the detector factory are disposed before the result is stored or
        // reported.
        using (MakeContext makeContext = new MakeContext(this.m_ParallelMakeLogger, this.m_Selection, this.m_BuildParameter, splSwTarget, commonService, this.m_Progress, notifyOnMake))
        {
          using (Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection.BlockChangedDetectorFactory detectorFactory = new Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection.BlockChangedDetectorFactory(this.m_Target, this.m_BlockInfoFactory))
          {
            IParallelMakeConfiguration parallelMakeConfiguration = this.CreateParallelMakeConfiguration(compileController, makeContext);
            ParallelMakeWorkflow parallelMakeWorkflow = new ParallelMakeWorkflow(this.m_PlcInfo, makeContext, (IBlockChangedDetectorFactory) detectorFactory, (IParallelMakePhaseFactory) new Siemens.Welrator.Lang.Build.DOL.TIA.Workflow.Phases.ParallelMakePhaseFactory(detectorFactory, this.m_BlockInfoFactory, (IBlockDependencyProvider) new BlockDependencyProvider(this.m_BlockInfoFactory), workingContext), commonService);
            (success, readOnlyCollection) = parallelMakeWorkflow.CompileInternal(parallelMakeConfiguration, ieOrNull);
          }
        }
        // The result is kept for the next phase only when this phase is not the final one and the
        // workflow returned a collection; it is stored with Add, unlike the indexer writes
        // elsewhere in this class.
        if (!compileController.FinalPhase && readOnlyCollection != null)
          this.m_CompileCommonData.Arguments.Add("Phase1RelevantIDs", (object) readOnlyCollection);
        // A failed run counts as Canceled when the user canceled through the progress tracker, and
        // as Failed otherwise.
        if (!success)
          compileReturnValue = this.m_Progress.UserCanceledCompile ? CompileReturnValue.Canceled : CompileReturnValue.Failed;
        // Listeners get the result before PhaseFinished advances the controller.
        this.ReportCompileResult(compileReturnValue);
        compileController.PhaseFinished();
      }
      return compileReturnValue;
    }

    /// <summary>
    /// Clears only the target, the shared data and the selection; the logger, PLC info and build
    /// parameters stay referenced.
    /// </summary>
    void ICompile.Dispose(int id)
    {
      this.m_Target = (ICoreObject) null;
      this.m_CompileCommonData = (ICompileCommonData) null;
      this.m_Selection = (IParallelMakeSelection) null;
    }

    private bool SetTargetInfo(ICoreObject target)
    {
      this.m_Target = target ?? throw new ArgumentNullException(nameof (target));
      this.m_PlcInfo = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetTargetInfo(target);
      // The cast to object makes this a plain reference comparison, bypassing any overloaded
      // equality operator on the PLC info type.
      return (object) this.m_PlcInfo != null;
    }

    /// <summary>
    /// The first caller that finds no controller stores a SinglePhaseCompileController under
    /// STEP7CompileFilter, so later calls and later phases get the same instance.
    /// </summary>
    private Siemens.Welrator.Lang.Make.CompileController GetOrCreateCompileController()
    {
      Siemens.Welrator.Lang.Make.CompileController compileController = Siemens.Welrator.Lang.Make.CompileController.TryGetInstance(this.m_CompileCommonData);
      if ((object) compileController == null)
      {
        compileController = (Siemens.Welrator.Lang.Make.CompileController) new SinglePhaseCompileController(this.m_Target, false);
        this.m_CompileCommonData.Arguments["STEP7CompileFilter"] = (object) compileController;
      }
      return compileController;
    }

    private IParallelMakeConfiguration CreateParallelMakeConfiguration(
      Siemens.Welrator.Lang.Make.CompileController compileController,
      Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.IMakeContext makeContext)
    {
      // A block passes the filter only if the controller accepts its underlying core object; the
      // lambda captures the controller given to this call.
      CompileFilter compileFilter = new CompileFilter(makeContext, (Func<IBlockInfo, bool>) (info => compileController.CanCompileObject(((IBusinessLogicObject) info.IECPLObject).CoreObject)));
      // The first-phase and final-phase flags are copied from the controller at this moment, and
      // the workflow runs with them.
      ParallelMakeConfiguration makeConfiguration = new ParallelMakeConfiguration(compileFilter, new ParallelMakeTaskDIContainer(this.m_PlcInfo, this.m_BlockInfoFactory, this.m_MessagePathFactory), compileController.FirstPhase, compileController.FinalPhase);
      return (IParallelMakeConfiguration) makeConfiguration;
    }

    private void ReportCompileResult(CompileReturnValue compileResult)
    {
      // Every IStep7CompileResult among the shared argument values gets the result; when there are
      // none, nothing is reported.
      foreach (IStep7CompileResult roMultiValue in this.m_CompileCommonData.Arguments.AllValues.OfType<IStep7CompileResult>())
        roMultiValue.Report(compileResult);
    }

    private INotifyOnMake GetNotifyOnMake()
    {
      // The resolver is read and its results copied into a list each time a notifier is built,
      // which happens once per Compile call.
      IReadOnlyList<INotifyOnCompile> all = this.m_Target.GetWorkingContext().DlcResolver.GetAll<INotifyOnCompile>().ToList();
      return (INotifyOnMake) new Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.NotifyOnMake(all, this.m_PlcInfo, this.m_Selection, this.m_ParallelMakeLogger);
    }

    private void SetMakeLevelOnBlocksAffectedByResetExtensionMemory()
    {
      ResetExtensionMemoryPreparer extensionMemoryPreparer = new ResetExtensionMemoryPreparer();
      // Applies to every object in the current selection's scope, which CreateBuildParameters sets
      // during Init.
      extensionMemoryPreparer.SetMakeLevelInterfaceAndStartMakeLevelPropagation(this.m_Selection.ObjectsInScope);
    }

    private void CreateBuildParameters(ICommand command, ICompileData compileData)
    {
      NextBuildLevel nextBuildLevel = this.m_PlcInfo.GetNextBuildLevel();
      // A full rebuild is forced either by the PLC's next build level or by the command. For
      // example, with a level below BUILD and AdditionalCompileInfo equal to "REBUILD_ALL",
      // fullRebuild is true. With a missing argument the default null makes that comparison false.
      bool rebuildAll = nextBuildLevel >= NextBuildLevel.BUILD;
      // Retain initialization is forced only when the next build level is exactly DOWNLOAD,
      // independent of the rebuild decision.
      bool forceInitializeRetain = nextBuildLevel == NextBuildLevel.DOWNLOAD;
      bool commandRequestsRebuildAll = command.Arguments.GetValueOrDefault<string>("AdditionalCompileInfo", (string) null) == "REBUILD_ALL";
      bool fullRebuild = rebuildAll || commandRequestsRebuildAll;
      this.m_Selection = (IParallelMakeSelection) new ParallelMakeSelection(compileData.SelectedObjectsToCompile, command, this.m_PlcInfo, fullRebuild);
      // The comparison is exact and case-sensitive, so only "TRUE" enables consolidation; "true"
      // or a missing argument leave it off.
      bool consolidateExtensionMemory = command.Arguments.GetValueOrDefault<string>("ConsolidateExtensionMemory", (string) null) == "TRUE";
      this.m_BuildParameter = new BuildParameter(fullRebuild, consolidateExtensionMemory, forceInitializeRetain);
    }
  }
}
