/*
 * Drives one compile request for a PLC target through the ICompile protocol: Init checks its
 * arguments and builds the selection, Compile picks a phase through a CompileController shared via
 * the common compile data, and Dispose clears the per-request references so Init may run again. A
 * single-block scope compiles the first selected item directly. Any wider scope runs a preparation
 * pass that compiles block interfaces in sequence order and gathers the bodies to make, compiles
 * those bodies, repeats the pass once when a body compile changed an interface, and then runs
 * post-compile checks on block counts, OB instances, memory, tags and library versions. The
 * interface and body steps share the make context, the logger and several working collections that
 * live only for the current pass, while MakeLevel flags on the core objects record which blocks
 * still need an interface or body compile.
 */
namespace Siemens.Welrator.Lang.Make.DOL
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Globalization;
  using System.Linq;
  using System.Reflection;
  using System.Resources;
  using System.Runtime.CompilerServices;
  using System.Text;
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.BusinessLogic;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Welrator.Lang.Blocks.DOLExternal;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.Lang.Build.DOLExternal;
  using Siemens.Welrator.Lang.Build.DOLInternal;
  using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
  using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
  using Siemens.Welrator.Lang.Compiler.DOLInternal;
  using Siemens.Welrator.Lang.CrossReference.DOLExternal;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using Siemens.Welrator.Lang.Make.DOL.DataCollection;
  using Siemens.Welrator.Lang.Make.DOL.DataCollection.Tasks;
  using Siemens.Welrator.Lang.Make.DOL.Logging;
  using Siemens.Welrator.Lang.Make.Telemetry;
  using Siemens.Welrator.Lang.Model.Blocks;
  using Siemens.Welrator.Lang.Model.ProDiag;
  using Siemens.Welrator.Lang.Model.Structures;
  using Siemens.Welrator.Lang.PLInternal.BlockInterface;
  using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
  using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Compiler;
  using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
  using Siemens.Welrator.Lang.Symbols;
  using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
  using Siemens.Welrator.Lang.Telemetry.DOLInternal;
  using Siemens.Welrator.Lang.Toolbox;
  using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
  using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.Logging;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.GraphBlockLogic;
  using Siemens.Welrator.PlcLanguages.LibraryTypes;
  using Siemens.Welrator.PlcLanguages.PLCrossRef;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.PLInternal;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using Siemens.Welrator.PlcLanguages.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using Siemens.Welrator.Safety.Interfaces;

  using CompileScopeImpl = Siemens.Welrator.Lang.Build.DOL.TIA.MakeScope.CompileScopeImpl;
  using VELVOTROInfo = Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROInfo;
  using ITargetInfoContainer = Siemens.Welrator.PlcLanguages.BlockLogic.ITargetInfoContainer;
  using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;
  using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
  using TimestampType = Siemens.Welrator.PlcLanguages.BlockLogic.TimestampType;
  using MakeReason = Siemens.Welrator.Lang.Build.DOLExternal.MakeReason;

  /// <summary>
  /// Has the ability to compile a block, a FB group, a whole PLC program
  /// Also knows where to persist attributes which is dependent on the PLC type and tools.
  /// </summary>
  internal sealed class PhaseMake
    : ICompile,
      SplCompileTelemetry.IServices
  {
    /// <summary>
    /// Held from Init until Dispose; its Arguments feed ReportCompileResult, and it is the store in
    /// which GetOrCreateCompileController keeps the controller shared between phases.
    /// </summary>
    ICompileCommonData compileCommonData;
    /// <summary>
    /// Built in Init and disposed at the end of every Compile call or in Dispose; SelectedObjects,
    /// Selection and PLC all read through it, so they cannot be used once it has been cleared.
    /// </summary>
    MakeSelection selection;
    public System.Collections.Generic.IList<ICoreObject> SelectedObjects
    {
      get
      {
        return this.selection.SelectedObjects;
      }
    }
    MakeSelection Selection
    {
      get
      {
        return this.selection;
      }
    }
    VELVOTROInfo PLC
    {
      get
      {
        return this.selection.PLC;
      }
    }
    /// <summary>
    /// The compile base taken from the compile data; Init rejects a null one, and
    /// MarkDependentBlocksForMake sets it from a block's own target instead.
    /// </summary>
    ICoreObject target;
    IMessagePathFactory messagePathFactory;
    IDomainServiceProcessState domainServiceProcessState;
    IMakeLoggingInternal makeLogger;
    MakeContext makeContext;
    /// <summary>
    /// Created per MakeBlocks run from the preparation's item count; MakeBlockInEditor does not
    /// create one, so MakeSingleItem then passes a null progress text.
    /// </summary>
    ProgressCounter progressCounter;
    /// <summary>
    /// Core objects whose bodies went through a compile in the current run, successful or not; it
    /// feeds telemetry, the finished event and several post-compile checks, and CompileInternal
    /// clears it on every exit.
    /// </summary>
    readonly PEHashSet<ICoreObject> compiledObjects;
    DlcLocater dlcLocater;
    DlcLocater DlcLocater
    {
      get
      {
        return this.dlcLocater;
      }
    }
    /// <summary>
    /// Format string read once in the constructor with the culture current at that moment;
    /// assigning Culture afterwards changes later resource lookups but not this string.
    /// </summary>
    readonly string actionInfoBlock;
    IBlockCompileSupport blockCompileSupport;
    IBlockCompileSupport BlockCompileSupport
    {
      get
      {
        // Resolved from the PLC services on first use and then cached for the lifetime of the
        // instance, across Init and Dispose, so a later PLC would still get the first support
        // object.
        return this.blockCompileSupport ?? (this.blockCompileSupport = this.PLC.Services.Get<IBlockCompileSupport>());
      }
    }
    CultureInfo resourceCulture;
    SplCompileTelemetry splCompileTelemetry;

    IMakeLoggingInternal Log
    {
      // Created on first use and closed and dropped at the end of each CompileInternal, so each
      // run logs through a fresh logger bound to the current PLC.
      [DebuggerStepThrough] get { return this.makeLogger ?? (this.makeLogger = MakeLogger.Create(this.PLC, this.messagePathFactory, this.BlockCompileSupport)); }
    }

    bool UserCanceledCompile
    {
      get
      {
        // Polled between steps of the preparation and the body loop; only the cancel-requested
        // state counts, every other process state lets the compile continue.
        return this.domainServiceProcessState.ActualProcessState == ProcessState.ProcessStateCancelRequested;
      }
    }

    internal CultureInfo Culture
    {
      get
      {
        // Falls back to the thread's current culture while no culture is set, or after null is
        // assigned.
        return this.resourceCulture ?? CultureInfo.CurrentCulture;
      }
      set
      {
        this.resourceCulture = value;
      }
    }

    void SetActionInfo(string resourceId)
    {
      this.SetActionInfoString(this.FeedbackResourceManager.GetString(resourceId, this.Culture));
    }

    void SetActionInfoString(string info)
    {
      this.domainServiceProcessState.ActionInfo = info;
    }

    void SetActionInfo(IIECPLObject item, string currentProgress)
    {
      // For an item named Motor of block type FB with number 12 this gives "Motor (FB12)", which
      // is inserted into the resource format and prefixed with the progress text.
      string name = item.Name + " (" + item.Blocktype.ToString() + item.Number.ToString() + ")";
      this.SetActionInfoString(currentProgress + string.Format(this.actionInfoBlock, name));
    }

    ResourceManager FeedbackResourceManager
    {
      get;
    }
    public PhaseMake()
    {
      this.compiledObjects = new PEHashSet<ICoreObject>(32);
      this.FeedbackResourceManager = new ResourceManager("Siemens.Simatic.Lang._Resources.FeedbackMake", Assembly.GetExecutingAssembly());
      this.actionInfoBlock = this.FeedbackResourceManager.GetString("BL_COMPILING_BLOCK", this.Culture);
    }

    public override string ToString()
    {
      // Before Init and after Dispose the target is null, so only the class name is returned.
      if (this.target == null)
      {
        return nameof(PhaseMake);
      }

      StringBuilder sb = new StringBuilder("Compile=");
      sb.Append(this.target.GetName());
      sb.Append("  mode=");
      sb.Append(this.Selection.Scope);
      if (this.Selection.Rebuild)
      {
        sb.Append("/Rebuild");
      }

      // The selected count is appended only when the selection is not exactly the target itself; a
      // rebuild of three objects of a project gives "Compile=X  mode=Project/Rebuild  selected=3".
      if (this.SelectedObjects.Count != 1 || this.SelectedObjects[0] != this.target)
      {
        sb.Append("  selected=");
        sb.Append(this.SelectedObjects.Count);
      }

      return sb.ToString();
    }

    #region implement ICompile
    /// <summary>
    /// int.MinValue marks the instance as not initialized; Init refuses to run while any other
    /// value is held, and Dispose restores it.
    /// </summary>
    int compileId = int.MinValue;

    public ICommonSplTelemetryEventSource SplEventSource
    {
      get
      {
        // Resolved on each access through the working context of dlcLocater, which is set only
        // after Init found target info.
        return this.dlcLocater.WorkingContext.DlcResolver.Get<ICommonSplTelemetryEventSource>();
      }
    }

    private SplCompileTelemetry Telemetry
    {
      get
      {
        // Created on first use with this instance as its services provider; it stays for the life
        // of the instance.
        return this.splCompileTelemetry ?? (this.splCompileTelemetry = new SplCompileTelemetry(this));
      }
    }

    void ICompile.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, IDomainServiceProcessState domainServiceProcessState, ICompileData compileData, ICompileCommonData compileCommonData)
    {
      if (command == null)
      {
        throw new ArgumentNullException(nameof(command));
      }

      if (messagePathFactory == null)
      {
        throw new ArgumentNullException(nameof(messagePathFactory));
      }

      if (domainServiceProcessState == null)
      {
        throw new ArgumentNullException(nameof(domainServiceProcessState));
      }

      if (compileData == null)
      {
        throw new ArgumentNullException(nameof(compileData));
      }

      if (compileCommonData == null)
      {
        throw new ArgumentNullException(nameof(compileCommonData));
      }

      // This guard runs after the null checks, so a repeated Init with a null argument reports the
      // argument rather than the repeated call.
      if (this.compileId != int.MinValue)
      {
        throw new System.InvalidOperationException(string.Format("Init already called for compileId={0}  newId={1}", this.compileId, id));
      }

      // The fields are assigned before the target is checked, so when the ArgumentException below
      // is thrown they remain set and compileId already blocks a second Init until Dispose.
      this.compileId = id;
      this.compileCommonData = compileCommonData;
      this.target = compileData.CompileBase;
      this.messagePathFactory = messagePathFactory;
      this.domainServiceProcessState = domainServiceProcessState;
      if (this.target == null)
      {
        throw new ArgumentException("Missing target", nameof(compileData));
      }

      ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(this.target);
      // Without target info Init returns quietly, leaving dlcLocater and the selection unset.
      if (targetInfo == null)
      {
        return;
      }

      this.dlcLocater = this.target.DlcLocater();

      this.selection = new MakeSelection(targetInfo, compileData.SelectedObjectsToCompile, compileCommonData, command, compileData.CompileType);

      // Runs once per Init on the freshly built selection, before any Compile call.
      MakeUtil.WarmUpCompile(this.selection);
    }

    bool ICompile.CanCalculateTotalCompileSize(int id)
    {
      return true;
    }

    long ICompile.CalculateTotalCompileSize(int id)
    {
      // A fixed estimate of 100 units per selected object, e.g. 7 selected objects report 700; no
      // block sizes are measured.
      return this.SelectedObjects.Count * 100;
    }

    CompileReturnValue ICompile.Compile(int id)
    {
      // An empty selection returns Nothing before any controller is looked up or stored.
      if (this.SelectedObjects.Count == 0)
      {
        return CompileReturnValue.Nothing;
      }

      try
      {
        // The controller is kept in compileCommonData, so successive Compile calls that share that
        // data see the same phase and filter state.
        CompileController compileController = this.GetOrCreateCompileController();

        if (compileController.StopProcessing)
        {
          return CompileReturnValue.Nothing;
        }

        MakeState state;

        // The first phase runs the pre-checks of CanCompile before compiling; later phases go
        // straight to CompileInternal.
        if (compileController.FirstPhase)
        {
          state = this.CompilePhase1(compileController);
        }
        else
        {
          state = this.CompilePhase2(compileController);
        }

        CompileReturnValue compileResult = state.ToCompileResult();
        this.ReportCompileResult(compileResult);

        // Relies on the ordinal order of MakeState values: only states up to BlocksAdapted, and
        // only in the finalizing phase, update the global software checksum.
        if (state <= MakeState.BlocksAdapted && compileController.FinalizeCompilation)
        {
          this.BlockCompileSupport.UpdateGlobalSWChecksum(this.Selection);
        }

        // The phase is marked finished before the selection and filter are released, so the
        // selection-based properties are unusable on this instance after each Compile call.
        compileController.PhaseFinished();
        this.selection?.Dispose();
        this.selection = null;
        this.SelectionFilter = null;
        this.SetActionInfoString("");
        return compileResult;
      }
      catch (Exception ex)
      {
        // Under unit tests the original exception propagates; otherwise it is wrapped with the PLC
        // name and controller target id, the original kept as inner exception.
        if (UnitTestContext.IsRunning)
        {
          throw;
        }

        VELVOTROInfo pLC = this.selection?.PLC;
        throw new MakeException(string.Format("Crash while compiling {0} [{1}]\n{2}", pLC?.Name, pLC?.ControllerTarget?.Id, ex.Message), ex);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private MakeState CompilePhase1(CompileController compileController)
    {
      // Any state other than Nothing ends phase 1 without compiling, including Succeeded for an
      // empty selection and whatever the block compile support reports from its checks.
      MakeState result = this.CanCompile(compileController);
      if (result != MakeState.Nothing)
      {
        return result;
      }

      result = this.CompileInternal(compileController);
      return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private MakeState CompilePhase2(CompileController compileController)
    {
      return this.CompileInternal(compileController);
    }

    private void ReportCompileResult(CompileReturnValue compileResult)
    {
      // Every argument value that implements IStep7CompileResult gets the same result; arguments
      // of other types are ignored.
      foreach (IStep7CompileResult step7CompileResult in this.compileCommonData.Arguments.AllValues.OfType<IStep7CompileResult>())
      {
        step7CompileResult.Report(compileResult);
      }
    }

    void ICompile.Dispose(int id)
    {
      // Only the references set by Init are dropped and compileId is reset so Init can run again;
      // the cached block compile support, telemetry and dlcLocater stay.
      this.target = null;
      this.compileCommonData = null;

      if (this.selection != null)
      {
        this.selection.Dispose();
        this.selection = null;
      }

      this.messagePathFactory = null;
      this.domainServiceProcessState = null;
      this.compileId = int.MinValue;
    }
    #endregion

    /// <summary>
    /// Gets the make context.
    /// </summary>
    internal MakeContext MakeContext
    {
      get
      {
        return this.makeContext;
      }
    }

    private MakeState CompileInternal(CompileController compileController)
    {
      // Check4Compile is handed to the context as a delegate, so code working through the context
      // applies the same needs-compile decision as MakeSingleItem.
      this.makeContext = MakeContext.Create(this.selection, this.Log, compileController.CompilePhase, this.Check4Compile);

      try
      {
        MakeState makeState;
        // The single-block scope compiles one item with no preparation pass and no post-compile
        // checks; every other scope runs the full multi-block sequence.
        if (this.Selection.Scope == MakeScope.SingleBlock)
        {
          makeState = this.MakeBlockInEditor();
        }
        else
        {
          // The bulk logging gate spans the whole multi-block run and is closed by the using block
          // even when an exception escapes.
          using (this.Log.CreateBulkLoggingGate())
          {
            makeState = this.MakeMultipleBlocks(compileController);
          }
        }

        // Telemetry is written before the finally block clears compiledObjects, so it still sees
        // which objects were compiled.
        this.Telemetry.LogCompileEvent(makeState, this.Selection, this.compiledObjects);

        return makeState;
      }
      finally
      {
        // Runs on every exit including exceptions; the compiled set, the make context and the
        // logger are all per-run state and are created again by the next CompileInternal.
        this.compiledObjects.Clear();
        this.makeContext.Dispose();
        this.makeContext = null;
        this.makeLogger.Close();
        this.makeLogger = null;
      }
    }

    private MakeState MakeMultipleBlocks(CompileController compileController)
    {
      // The consistency-check action text is shown while the preparation pass compiles interfaces
      // and gathers bodies.
      this.SetActionInfo("ConsistencyCheck");
      this.MakeContext.SendCompileStartedEvent();

      PreparationResult preparationResult = this.PreparationPhase(compileController);
      MakeState compileResult = preparationResult.MakeState;
      // The body compile runs only when preparation returned Nothing; any other state, such as an
      // abort or a collector failure, becomes the run result.
      if (compileResult == MakeState.Nothing)
      {
        // The monitor watches library element creation during the body compile; its result and the
        // final compile step are merged into the body compile result with |=.
        using (MonitorLibElementCreation monitor = new MonitorLibElementCreation(this.PLC))
        {
          compileResult = this.MakeBlocks(preparationResult);
          compileResult |= monitor.Result();
          // FinalCompileStep asks for another sequence when the collector reported blocks in
          // BlocksUsingPDiagFBinInterface, which leads to the second run below.
          compileResult |= preparationResult.FinalCompileStep();
        }
      }

      // The test is for equality, so the second run happens only when the merged state is exactly
      // AdditionalSequenceNecessary, and it happens at most once per call.
      if (compileResult == MakeState.AdditionalSequenceNecessary)
      {
        compileResult = this.CompileDeltaRun2(compileController);
      }

      // A user abort, or a second run that again asks for another sequence, skips the build level
      // reset, the library cleanup, the post-compile checks and the up-to-date message.
      if (compileResult != MakeState.AbortedByUser && compileResult != MakeState.AdditionalSequenceNecessary)
      {
        if (this.Selection.Scope == MakeScope.Project)
        {
          // Only a project-wide compile resets the next build level of the PLC.
          ProgramInformation.ResetNextBuildLevel(this.PLC);
        }

        bool compileHasToBeRunAgain = false;
        // Library cleanup and the post-compile checks run only in the finalizing phase and never
        // for the ScsImport reason.
        if (compileController.FinalizeCompilation && this.Selection.Reason != MakeReason.ScsImport)
        {
          bool isSuccess = compileResult.IsSuccess();
          // The first flag requires success and a consistent compile, the second success alone;
          // the collector of disallowed library elements is reported later inside PostCompileStep.
          DisallowedLibElementCollector disallowedLibElements =
            LibraryBlocksUpdater.RemoveUnusedLibraryElements(
              this.PLC,
              isSuccess && this.Selection.IsConsistentCompile,
              isSuccess,
              this.Selection.Scope);
          compileResult = this.PostCompileStep(compileResult, preparationResult, disallowedLibElements);
          // A classic PLC whose compile support requires a make compile before download sets
          // compileHasToBeRunAgain, which the check below uses to soften a Fail.
          if (this.PLC.IsClassicPLC && this.BlockCompileSupport.DoMakeCompileBeforeDownload)
          {
            compileHasToBeRunAgain = true;
          }
        }

        // The up-to-date message is merged into the result for every run that reached this point,
        // finalizing or not.
        compileResult |= this.Log.LogAllBlocksAreUpToDate(this.Selection, compileController.FinalizeCompilation);

        // no PLC code is generated for classic know-how protection, otherwise the download would be skipped later
        if (compileResult == MakeState.Fail && compileHasToBeRunAgain)
        {
          compileResult = MakeState.BlocksAdapted;
        }
      }

      // The finished event is sent on every path, including aborts and a second request for
      // another sequence, and carries the compiled objects and whether this is the final phase.
      this.MakeContext.SendCompileFinishedEvent(compileResult, this.compiledObjects, compileController.FinalPhase);
      return compileResult;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private MakeState CompileDeltaRun2(CompileController compileController)
    {
      this.SetActionInfo("ConsistencyCheck");
      // The context is prepared for a second make loop before preparation repeats; unlike the
      // first run, there is no library creation monitor and no final compile step here.
      this.makeContext.PrepareDeltaCompileForSecondMakeLoop();
      PreparationResult preparationResult = this.PreparationPhase(compileController);
      MakeState makeState = preparationResult.MakeState;
      if (makeState == MakeState.Nothing)
      {
        makeState = this.MakeBlocks(preparationResult);
      }

      return makeState;
    }

    private MakeState PostCompileStep(MakeState result, PreparationResult preparationResult, DisallowedLibElementCollector disallowedLibElements)
    {
      // Mocked unit tests skip every post-compile step and return the body compile result
      // unchanged.
      if (MockedUnitTestContext.IsRunning)
      {
        return result;
      }

      BlockTypeCounter blockTypeCounter = preparationResult.BlockTypeCounter;
      // Without a block type counter obInstances stays null, and null is what the general and
      // consistency checks below receive.
      IList<ICodeBlock> obInstances = blockTypeCounter?.OBs.ToList();

      // The ProDiag step is loaded with TryLoadDlc and skipped when absent, the graph step is
      // loaded with LoadDlc and called unconditionally, and the symbol step only queues a
      // validation.
      this.DoRunProDiagTargetPostCompileStep();
      this.DoRunGraphTargetPostCompileStep();
      this.DoRunSymbolTargetPostCompileStep();

      if (blockTypeCounter != null)
      {
        // The block count, OB instance and OB consistency checks need the counter from preparation
        // and are skipped without it.
        result |= this.CheckNumberOfBlockInstances(blockTypeCounter);
        result |= this.CheckPlusOBTypeInstances(obInstances);
        result |= this.BlockCompileSupport.CheckObConsistency(this.MakeContext, obInstances);
      }

      // Each check runs and logs regardless of the results of earlier ones; their states are
      // merged into result with |=.
      result |= DuplicateNumbersResolver.ReportDoubledBlockNumbers(this.makeContext, preparationResult.UnresolvedDuplicates);

      // Without a disallowed-element collector this contributes Succeeded.
      result |= disallowedLibElements?.Report(this.Log) ?? MakeState.Succeeded;

      result |= this.makeContext.RunGeneralPostCompileChecks(result, this.compiledObjects, obInstances);
      result |= this.makeContext.RunConsistencyPostCompileChecks(result, this.compiledObjects, obInstances);

      result |= this.CheckUsedMemory();
      result |= this.CheckTagAssignment();

      result |= this.LogWarningForNonDefaultInstanceObject(this.compiledObjects);

      if (result.IsSuccess() && this.Selection.IsConsistentCompile)
      {
        // The interface version check runs only after a successful consistent compile, since it
        // flags callers for a new make when outdated interface versions are still in use.
        result |= this.AreAllBlockInterfacesUpToDateAfterCompile();
      }

      LibraryBlocksUpdater.HasLibVersionChangedSinceLastCompile(this.PLC, true);
      return result;
    }

    private MakeState LogWarningForNonDefaultInstanceObject(PEHashSet<ICoreObject> blockCoreObjects)
    {
      MakeState result = MakeState.Succeeded;
      foreach (ICoreObject blockCoreObject in blockCoreObjects)
      {
        // Two independent checks per compiled object; either warning sets the result to
        // BlocksAdapted, and nothing in the loop sets it back to Succeeded.
        if (!IecplLibraryTypeHelperInternal.IsDefaultVersion(blockCoreObject))
        {
          this.makeContext.Log.LogWarning("BL_LIBRARY_OUTOFSYNC", this.makeContext.Log.GotoPNV(blockCoreObject.GetIECPLObject()), blockCoreObject.GetName());
          result = MakeState.BlocksAdapted;
        }

        // A non-null value lists the names of dependencies that are not at their default version
        // and is inserted into the warning text.
        string nonDefaultDependenciesNames = IecplLibraryTypeHelperInternal.GetNonDefaultDependenciesNames(blockCoreObject);
        if (nonDefaultDependenciesNames != null)
        {
          this.makeContext.Log.LogWarning("BL_LIBRARY_WRONGDEPENDENCIES", this.makeContext.Log.GotoPNV(blockCoreObject.GetIECPLObject()), blockCoreObject.GetName(), nonDefaultDependenciesNames);
          result = MakeState.BlocksAdapted;
        }
      }

      return result;
    }

    private MakeState MakeBlocks(PreparationResult preparationResult)
    {
      // Progress runs from 0 up to the item count the preparation reported for the bodies.
      this.progressCounter = new ProgressCounter(preparationResult.MakeItemCount, 0);

      bool userCancel = false;
      MakeState result = MakeState.Succeeded;
      foreach (Compilable makeItem in preparationResult.BodiesToMake)
      {
        // Once a cancel is seen, userCancel stays true on a rebuild because it is set from
        // Rebuild, so every remaining item takes this branch.
        if (userCancel || this.UserCanceledCompile)
        {
          userCancel = this.Selection.Rebuild;
          if (!userCancel)
          {
            // Outside a rebuild, a cancel ends the loop at once and skips the flush and the merge
            // of the context result below.
            return MakeState.AbortedByUser;
          }
          else
          {
            // On a rebuild each remaining item is marked for make instead of being compiled, and
            // the loop finishes with AbortedByUser as the result.
            MakeUtilities.SetMakeBlock(makeItem.CoreObject, true);
            result = MakeState.AbortedByUser;
          }
        }
        else
        {
          // Items without an IECPL object are passed over without a result.
          var iecplObject = makeItem.GetIECPLObject();
          if (iecplObject != null)
          {
            // A true result of the library type check counts as a failure and the item's body is
            // not compiled.
            if (this.BlockCompileSupport.CheckLibraryTypeForUserBlockCalls(iecplObject, this.MakeContext))
            {
              result |= MakeState.Fail;
            }
            else
            {
              result |= this.MakeSingleItem(iecplObject);
            }
          }
        }
      }

      // Messages recorded while compiling, such as those from RecordAdditionalBinaryMessageKhp,
      // are written out once after the loop.
      this.Log.FlushAdditionalMessages(this.selection);

      // Clearing the current item keeps later messages from being attributed to the last compiled
      // block.
      this.MakeContext.SetCurrentItem(null);

      // States reported into the make context during the loop are merged into the loop's own
      // result.
      result |= this.MakeContext.Result.ToMakeState();
      return result;
    }

    private void DoRunProDiagTargetPostCompileStep()
    {
      this.SetActionInfo("BL_PRODIAG_TEXTLIST_GENERATION");
      IProDiagTargetPostCompileStep proDiagTargetPostCompileStep = this.DlcLocater.TryLoadDlc<IProDiagTargetPostCompileStep>("SPL.ProDiag.TargetPostCompileStep");

      proDiagTargetPostCompileStep?.DoPostCompileActions(this.target, this.SelectedObjects, this.messagePathFactory);
    }

    private void DoRunGraphTargetPostCompileStep()
    {
      IGraphTargetPostCompileStep graphTargetPostCompileSte = this.DlcLocater.LoadDlc<IGraphTargetPostCompileStep>("GraphBlockLogic.GraphTargetPostCompileStep");
      graphTargetPostCompileSte.DoPostCompileActions(this.target, this.SelectedObjects, this.messagePathFactory);
    }

    private void DoRunSymbolTargetPostCompileStep()
    {
      // The semantic tree of the target is only queued for validation here; nothing is checked
      // synchronously.
      IDelayedSemanticTreeConsistencyValidator symValidator = this.dlcLocater.WorkingContext.DlcResolver.Get<IDelayedSemanticTreeConsistencyValidator>();
      symValidator.QueueSemanticTreeValidation(this.target);
    }

    private MakeState CheckNumberOfBlockInstances(BlockTypeCounter blockTypeCounter)
    {
      MakeState result = MakeState.Succeeded;
      MakeServiceCounter counter = blockTypeCounter.Counter;
      // The maximum counts come from the edit attributes of the PLC's MDD service.
      IMDDService mdd = this.MakeContext.PLC.MDD;

      result |= CheckBlockNumberLimit(counter.GetNumberOfBlocks(), mdd.EditAttributes.MaxNumberOfBlocks);
      // Each count is reported with its own block type.
      result |= CheckBlockNumberLimit(BlockClass.OB, counter.OBs, mdd.EditAttributes.MaxOBCount);
      result |= CheckBlockNumberLimit(BlockClass.FB, counter.FBs, mdd.EditAttributes.MaxFBCount);
      result |= CheckBlockNumberLimit(BlockClass.FC, counter.FCs, mdd.EditAttributes.MaxFCCount);
      result |= CheckBlockNumberLimit(BlockClass.DB, counter.DBs, mdd.EditAttributes.MaxDBCount);

      return result;
    }

    private MakeState CheckBlockNumberLimit(int count, int limit)
    {
      // A limit of -1 means unlimited; with a limit of 1000, a count of 1001 logs an error and
      // 1000 passes.
      if (count > limit && limit != -1)
      {
        return this.Log.LogError("BL_BLOCK_INSTANCES_EXCEEDED", null, limit);
      }

      // Within the limit the check returns Nothing, which leaves the state merged by the caller
      // unchanged.
      return MakeState.Nothing;
    }

    private MakeState CheckBlockNumberLimit(BlockClass bt, int count, int limit)
    {
      if (count > limit && limit != -1)
      {
        return this.Log.LogError("BL_BLOCKTYPE_INSTANCES_EXCEEDED", null, bt, limit);
      }

      return MakeState.Nothing;
    }

    private MakeState CheckPlusOBTypeInstances(IEnumerable<ICodeBlock> obInstances)
    {
      // Classic PLCs skip the per-OB-type limits entirely.
      if (this.PLC.IsClassicPLC)
      {
        return MakeState.Succeeded;
      }

      PEDictionary<string, int> obTypes = new PEDictionary<string, int>();
      MakeState result = MakeState.Succeeded;

      foreach (ICodeBlock codeBlock in obInstances)
      {
        // The subtype is cut after its first dot; for "OB.A.B" the key is "A", while "OB.SMC.C"
        // keeps "SMC.C" whole, and a subtype without a dot is not counted.
        string subtype = codeBlock.Subtype;
        int index = subtype.IndexOf('.');
        if (index >= 0)
        {
          subtype = subtype.Substring(index + 1);
          if (!subtype.StartsWith("SMC.")) // only include the name till the next '.' for not SMC
          {
            index = subtype.IndexOf('.');
            if (index > 0)
            {
              subtype = subtype.Substring(0, index);
            }
          }

          if (!obTypes.ContainsKey(subtype))
          {
            obTypes.Add(subtype, 1);
          }
          else
          {
            obTypes[subtype]++;
          }
        }
      }

      IMDDService mdd = this.MakeContext.PLC.MDD;
      var obTypesHandled = new List<string>();
      // Each OB type found is counted with all types listed in its MaxInstRefs that also occur,
      // and the sum is compared with that type's maximum.
      foreach (string obType in obTypes.Keys)
      {
        if (!obTypesHandled.Contains(obType))
        {
          // Types that the MDD does not know are skipped and never checked against a limit.
          IOBType obTypeMdd = mdd.OBTypes[obType];
          if (obTypeMdd != null)
          {
            int count = obTypes[obType];
            if (obTypeMdd.MaxInstRefs.Count > 0)
            {
              // Add linked OBTypes to count where maximum instances the same OBType
              foreach (string obTypeRef in obTypeMdd.MaxInstRefs)
              {
                int maxInstRefCount = 0;
                if (obTypes.TryGetValue(obTypeRef, out maxInstRefCount))
                {
                  count += maxInstRefCount;
                  // A linked type counted here is marked handled so it is not checked again as its
                  // own group if it comes later in key order; one that came earlier was already
                  // checked alone.
                  obTypesHandled.Add(obTypeRef);
                }
              }
            }

            // For example, with type A having 2 instances and B having 3, A listing B in
            // MaxInstRefs and a maximum of 4, the count is 5, so an error names "A / B" with the
            // limit 4.
            if (count > obTypeMdd.MaximumInstances)
            {
              // Concat OB type names of linked group for error message.
              string obTypeMddDisplayName = obTypeMdd.DisplayName.StartsWith("MC-") ? obTypeMdd.DisplayName.Replace("MC-", "MC_") : obTypeMdd.DisplayName;
              if (obTypeMdd.MaxInstRefs.Count > 0)
              {
                foreach (string obTypeRef in obTypeMdd.MaxInstRefs)
                {
                  IOBType obTypeRefMdd = mdd.OBTypes[obTypeRef];
                  string obTypeRefMddDisplayName = obTypeRefMdd.DisplayName.StartsWith("MC-") ? obTypeRefMdd.DisplayName.Replace("MC-", "MC_") : obTypeRefMdd.DisplayName;
                  obTypeMddDisplayName += " / " + obTypeRefMddDisplayName;
                }
              }

              // The message gets the maximum instance count and the joined display names of the
              // group.
              var messageCellParameters = new MessageCellParameters(null, obTypeMdd.MaximumInstances, obTypeMddDisplayName);
              this.makeContext.Log.LogError("BL_INSTANCES_EXCEEDED", messageCellParameters);
              result = MakeState.Fail;
            }
          }
        }
      }

      return result;
    }

    private MakeState CheckUsedMemory()
    {
      MakeState result = MakeState.Succeeded;
      // Plus PLCs first persist the load memory size of all tags, before program memory is
      // checked.
      if (this.PLC.IsPlusPLC)
      {
        this.SetActionInfo("BL_CALCULATE_TAGMEMORY");
        ITagMemorySize tagMemorySize = this.DlcLocater.LoadDlc<ITagMemorySize>("Siemens.Simatic.PlcLanguages.BlockLogic.TagMemorySize");
        tagMemorySize.PersistTagLoadMemorySize(this.PLC, TagType.All);
      }

      this.SetActionInfo("BL_CHECKING_PROGRAMMEMORY");
      IResourceInformations resourceInformations = this.DlcLocater.LoadDlc<IResourceInformations>("Siemens.Simatic.PlcLanguages.PLCrossRef.ResourcesFactory");
      MemoryNotInRange memoryIsNotInRange = resourceInformations.CheckIfUsedMemoryInRange(this.target);
      // The returned value is a set of flags; each of the five memory kinds is tested separately,
      // so LoadMemory together with DataMemory yields two warnings.
      if (memoryIsNotInRange > MemoryNotInRange.InRange)
      {
        result |= this.CheckMemInRange(memoryIsNotInRange, MemoryNotInRange.LoadMemory, "BL_LOAD_DIM");
        result |= this.CheckMemInRange(memoryIsNotInRange, MemoryNotInRange.WorkMemory, "BL_WORK_DIM");
        result |= this.CheckMemInRange(memoryIsNotInRange, MemoryNotInRange.CodeMemory, "BL_CODE_DIM");
        result |= this.CheckMemInRange(memoryIsNotInRange, MemoryNotInRange.DataMemory, "BL_DATA_DIM");
        result |= this.CheckMemInRange(memoryIsNotInRange, MemoryNotInRange.RetentiveMemory, "BL_REM_DIM");
      }

      return result;
    }

    private MakeState CheckMemInRange(MemoryNotInRange memoryIsNotInRange, MemoryNotInRange flagToCheck, string msgID)
    {
      // An unset flag contributes Succeeded, leaving the merged state unchanged.
      if ((memoryIsNotInRange & flagToCheck) == 0)
      {
        return MakeState.Succeeded;
      }

      // The warning links to the resources command for the target, so the user can open the memory
      // overview from the message.
      ILocationNavigator title = this.Log.RunCommand("IECPL.ResourcesCommand", null, this.target);
      return this.Log.LogWarning(msgID, title);
    }

    private MakeState CheckTagAssignment()
    {
      IXRefConsistencyService tagAssignment = this.DlcLocater.LoadDlc<IXRefConsistencyService>(PlcLanguages.Utilities.DlcIds.Iecpl.CrossRef.ConsistencyService);
      // A true result from CheckTagAddresses logs a warning linked to the cross-reference
      // assignment list filtered to used addresses.
      if (tagAssignment.CheckTagAddresses(this.target))
      {
        NameObjectCollection parameter = new NameObjectCollection
        {
          {
            "Filter", "UsedAddresses"
          }
        };
        ILocationNavigator xrefListCommand = this.Log.RunCommand("IECPL.XRefAssignmentListCommand", null, this.target, parameter);
        return this.Log.LogWarning("BL_NOTASSIGNED_TAG", xrefListCommand);
      }

      return MakeState.Succeeded;
    }

    private MakeState MakeBlockInEditor()
    {
      // Only the first selected object is compiled; one without an IECPL object returns Succeeded
      // without sending the started or finished events.
      IIECPLObject item = this.SelectedObjects[0].GetIECPLObject();
      if (item == null)
      {
        return MakeState.Succeeded;
      }

      this.MakeContext.SendCompileStartedEvent();

      // The editor compile goes through the same per-item path as the bulk compile, with no
      // preparation pass and no post-compile checks.
      MakeState compileResult = this.MakeSingleItem(item);

      // The finished event is sent as the final phase, since a single-block compile runs no
      // further phases.
      this.MakeContext.SendCompileFinishedEvent(compileResult, this.compiledObjects, true);

      return compileResult;
    }

    private MakeState MakeSingleItem(IIECPLObject item)
    {
      this.SetActionInfo(item, this.progressCounter?.GetProgress());
      this.MakeContext.SetCurrentItem(item);
      IIdentManager im = (IIdentManager)item.IdentManager;

      // The ident manager stays registered, ignoring registration errors, for the whole item and
      // is released when the method returns.
      using (im.Register(IdentManagerRegisterMode.IgnoreErrors))
      {
        MakeState makeState = MakeState.Succeeded;

        bool needsCompile = this.Check4Compile(item, im);
        if (needsCompile)
        {
          // The interface timestamp and offset state are captured before compiling so a change
          // made by the body compile itself can be detected afterwards.
          var timeStamps = item.TimeStamps;
          DateTime interfaceModified = timeStamps.InterfaceModified;
          Boolean offsetsValid = timeStamps.OffsetsValid;
          IBlockInternal compileBlock = item as IBlockInternal;
          if (compileBlock == null)
          {
            // Anything that is not an IBlockInternal goes through the user data type compile of
            // the block compile support.
            makeState = this.BlockCompileSupport.CompileUDT((IUserDataType)item, this.MakeContext);
          }
          else
          {
            makeState = this.MakeBlock(compileBlock, im);
          }

          // The item counts as compiled whether or not the compile succeeded.
          this.compiledObjects.Add(item.CoreObject);

          // Outside a single-block compile, a changed interface timestamp, or changed offsets on a
          // non-OB block, means the body compile altered the interface, so dependents must be
          // marked and another sequence run.
          if (this.Selection.Scope != MakeScope.SingleBlock && (interfaceModified != timeStamps.InterfaceModified || (offsetsValid != timeStamps.OffsetsValid && item.Blocktype != BlockClass.OB)))
          {
            this.RestartCompileWhenInterfaceModifiedByBodyCompile(item);
            if (makeState.IsSuccess())
            {
              // Only a successful state is turned into AdditionalSequenceNecessary; a failure
              // keeps its state.
              makeState = MakeState.AdditionalSequenceNecessary;
            }
          }
        }
        else if (!item.BuildInfo.ValidateOnCompile(null))
        {
          item.BuildInfo.ValidateOnCompile(this.Log.GetIecplFeedbackContext());
          makeState = MakeState.Fail;
        }

        // The make level is reset from the final state for every item, compiled or not.
        this.MakeContext.ResetMakeLevel(makeState);

        if (makeState != MakeState.Fail && needsCompile)
        {
          // Fingerprints are calculated only for items that were compiled without failing, passing
          // whether the state counts as success.
          MakeUtil.CalculateFingerprints(item, makeState.IsSuccess());
        }

        return makeState;
      }
    }

    /// <summary>
    /// Sets needs make flags on referencing objects
    /// PLC tags, OBs referencing an DB, etc.
    /// </summary>
    private void RestartCompileWhenInterfaceModifiedByBodyCompile(IIECPLObject item)
    {
      // An OB reaching this point means its interface timestamp changed during the body compile,
      // which is rejected with an exception.
      if (item.Blocktype == BlockClass.OB)
      {
        throw new System.NotSupportedException("InterfaceModified of OB must never be changed during compile: " + item.Name);
      }

      IBuildInfo buildInfo = item.BuildInfo;
      // The make-interface flag is cleared first; dependents of an up-to-date block and of every
      // instance DB are then marked with markAlways set, which skips the referencing-sequence
      // handling.
      buildInfo.SetMakeInterface(false);
      if (buildInfo.IsUpToDate)
      {
        this.AddDependentBodiesToMake(item.CoreObject, true);
      }

      // Each instance DB gets its interface recompiled in the current make mode before its
      // dependents are marked.
      foreach (IDataBlock idb in item.InstanceDBs)
      {
        ((IBlockInterfaceCompile)idb.BlockInterface).CompileInterface(this.Selection.MakeMode, false);
        this.AddDependentBodiesToMake(idb.CoreObject, true);
      }
    }

    /// <summary>
    /// Checks whether compiling needs to be executed:
    /// - No UpToDate flag got lost (RC, ...)
    /// - No ident check is necessary
    /// </summary>
    private bool Check4Compile(IIECPLObject item, IIdentManager im)
    {
      // The checks run in this order and the first reason found returns true; a rebuild or a
      // single-block compile always compiles.
      if (this.Selection.Rebuild || this.Selection.Scope == MakeScope.SingleBlock)
      {
        return true;
      }

      // Any block other than a program-kind one compiles when it has unsaved or pending changes.
      if (item.Kind != BlockKind.PLC_Program && item.CurrentChangeState != ChangeState.Unmodified)
      {
        return true;
      }

      IBLBlockInterfaceInternal blockInterface = (IBLBlockInterfaceInternal)item.BlockInterface;
      // An inconsistent interface found by VerifyInterface forces a compile.
      if (!blockInterface.VerifyInterface(false, false, false))
      {
        // interface inconsistency found
        return true;
      }

      MakeLevel needsMake = item.CoreObject.GetMakeLevel();
      // A forced compile flag or the binaries flag in the make level forces a compile.
      if (needsMake.HasAny(MakeLevel.ForceCompile | MakeLevel.AreBinariesUpToDate))
      {
        return true;
      }

      if (MakeUtil.CheckIDB4Compile(item as IDataBlock))
      {
        return true;
      }

      IIecplObjectProtection protectedBlock = InternalUtilities.GetLanguageService<IIecplObjectProtection>(item);
      // A know-how protected block compiles when it is unlocked and fails the security validation,
      // or when its KHP_OutOfDate expando flag is set.
      if ((protectedBlock != null) && (protectedBlock.Protection == ProtectionMode.KnowHowProtection))
      {
        if (protectedBlock.IsUnlocked && !UserKHPPlusBlockCompiler.ValidateBlockSecurity(item))
        {
          return true;
        }

        if (item.GetExpandoDataRaw<bool>("KHP_OutOfDate", false))
        {
          return true;
        }
      }

      IPlusCodeBlock plusBlock = item as IPlusCodeBlock;
      // Plus code blocks are checked for stale callee bindings, version-specific binaries, OB
      // event lists and missing simulation or virtual PLC binaries.
      if (plusBlock != null)
      {
        // check callee list for binding changes caused by the previous compile cycle
        if (!this.BlockCompileSupport.CheckCalleeList(plusBlock))
        {
          return true;
        }

        // check if version specific binary is up to date
        if (this.BlockCompileSupport.NeedCompileDueToBinding(plusBlock))
        {
          return true;
        }

        // check the event lists of the OB instances also during delta compile
        IPlusOBDataInternal obData = (IPlusOBDataInternal)plusBlock.OBData;
        if (obData != null && obData.NeedCompileDueToEvents())
        {
          return true;
        }

        if (this.Compile4SimulationBinary(plusBlock))
        {
          return true;
        }

        if (this.Compile4VPlcBinary(plusBlock))
        {
          return true;
        }
      }

      // Program-kind blocks stop after the plus-block checks and are not compiled for code page or
      // ident reasons.
      if (item.Kind == BlockKind.PLC_Program)
      {
        return false;
      }

      // A code block whose code page differs from the current code page compiles again.
      if (this.Compile4CodePage(item))
      {
        return true;
      }

      IMessageCell notSupportet;
      // A block that is not supported never compiles through this path.
      if (!item.IsSupported(out notSupportet, true))
      {
        return false; // do not handle blocks not supported
      }

      // An empty ident check result means no referenced ident changed; the block is not compiled,
      // but an adapted message is logged when it was load-relevantly modified during this compile
      // and is not an instance DB.
      IList<IdentCheckResult> checkedIdents = im.CheckIdentsForMake(this.NeedIdentManagerDeepCheck(item));
      if (checkedIdents.Count == 0)
      {
        if (item.TimeStamps.LoadRelevantModified >= this.makeContext.StartTimeOfCompile && !item.CoreObject.IsInstanceDB())
        {
          this.Log.LogBlockAdaptedMessage(this.MakeContext.IsSecondMakeLoop);
        }

        // The cross-target copy flag is reset only on this no-change path; the paths that compile
        // leave it to the compile.
        im.ResetCrossTargetCopyFlagAfterCompile();
        return false;
      }

      int changes;
      // A true result means all idents were checked and at least one differs, so the body
      // compiles.
      if (item.CheckIdents4Compile(im, checkedIdents, out changes))
      {
        // all idents were checked and some of them different
        return true;
      }

      if (MakeUtilities.HasAnyUnresolvedAbsoluteAccesses(im, checkedIdents))
      {
        // need to compile after adding new/changed ident absolute accesses
        // as the corresponding absolute access variable must be reintroduced
        return true;
      }

      // perform adaption after compiling decision was made
      this.AdaptBlock(item, im, checkedIdents);

      // Reaching this point means the ident changes could be handled by adaptation alone, so the
      // body is not compiled.
      return false;
    }

    /// <summary>
    /// perform block adaption handling, especially message generation.
    /// </summary>
    private void AdaptBlock(IIECPLObject item, IIdentManager identManager, IList<IdentCheckResult> checkedIdents)
    {
      // The ident manager adapts the changed idents and returns the updates grouped by reference
      // id; any group, or a load-relevant change during this compile, makes the block adapted.
      Dictionary<int, List<OperandUpdateInfo>> refIdsWithChanges = identManager.AdaptIdents(checkedIdents);
      bool needsAdaption = (refIdsWithChanges.Count > 0 || item.TimeStamps.LoadRelevantModified >= this.MakeContext.StartTimeOfCompile);
      bool hasChangesFromEnvironment = false;

      if (AdaptKHPofIDB(item.CoreObject))
      {
        // An instance DB whose know-how protection had to be copied from its source counts both as
        // adapted and as changed by its environment.
        needsAdaption = hasChangesFromEnvironment = true;
      }

      if (needsAdaption)
      {
        if (!hasChangesFromEnvironment)
        {
          // Any checked ident whose state is not Changed counts as a change coming from the
          // environment.
          hasChangesFromEnvironment = checkedIdents.Any(identResult => identResult.IdentState != IdentStates.Changed);
        }

        if (hasChangesFromEnvironment)
        {
          // Only environment changes reset the load-relevant timestamp, to the default DateTime
          // value.
          item.TimeStamps.Set(Timestamps.LoadRelevantModified, new DateTime());
        }

        this.Log.LogSingleMessage("BL_ADAPTED_TYPE_TO_TARGET");
      }
    }

    private static bool AdaptKHPofIDB(ICoreObject block)
    {
      // An instance DB takes over the know-how protection of its source code block when the two
      // differ; a missing source or a source that is not a code block leaves it alone.
      var sourceObject = block.GetSourceOfIDB();
      if (sourceObject == null || !sourceObject.IsCodeBlockData())
      {
        return false;
      }

      bool isSourceKHP = sourceObject.IsKnowHowProtected();
      if (block.IsKnowHowProtected() == isSourceKHP)
      {
        // Equal protection on both sides needs no adaptation and reports false.
        return false;
      }

      IDataBlock idb = block.TryGetBlockBL<IDataBlock>();
      InstanceDBUtil.CopyKnowHowProtection(idb, sourceObject, DatablockType.InstanceDatablock);
      return true;
    }

    private bool Compile4CodePage(IIECPLObject block)
    {
      // Only code blocks carry a code page that can force a compile.
      if ((block as ICodeBlock) == null)
      {
        return false;
      }

      string blockCodePage = block.CodePage;
      // An empty or null code page never forces a compile; otherwise any difference from the
      // current code page does.
      return blockCodePage.IsNotNullOrEmpty() && blockCodePage != this.makeContext.CurrentCodePage;
    }

    private bool Compile4SimulationBinary(IPlusCodeBlock block)
    {
      // Simulation binaries matter only when the context supports simulation and the block is
      // relevant for it.
      if (!this.makeContext.SimulationSupported)
      {
        return false;
      }

      if (!block.IsSimulationRelevant())
      {
        return false;
      }

      // object is readonly, so force the update (result == ok, if sim. binary is present)
      if (block.ObjectState.IsUserReadOnly)
      {
        return true;
      }

      // Writable blocks compile only when their simulation support binary needs an update.
      return block.CoreObject.NeedToUpdateAdditionalBinary(PlusBinaryType.SimulationSupportBinary);
    }

    private bool Compile4VPlcBinary(IPlusCodeBlock block)
    {
      // Virtual PLC binaries matter only when the context supports them; a block already recoded
      // for the PLC's target seed needs no compile for them.
      if (!this.makeContext.VPlcSupported)
      {
        return false;
      }

      VelvoTroVersionInfo version = block.PLC.VersionInfo;
      if (RecodeUtility.IsRecoded(block, version.TargetSeed))
      {
        return false;
      }

      // object is readonly, so force the update (result == ok, if vplc binary is present)
      if (block.ObjectState.IsUserReadOnly)
      {
        return true;
      }

      // Writable blocks compile only when their virtual PLC support binary needs an update.
      return block.CoreObject.NeedToUpdateAdditionalBinary(PlusBinaryType.VPlcSupportBinary);
    }

    private MakeState MakeBlock(IBlockInternal compileBlock, IIdentManager im)
    {
      // CPU data blocks are reported up to date and not compiled.
      if (compileBlock is IDataBlock && compileBlock.Language == ProgrammingLanguage.CPU_DB)
      {
        this.Log.LogSingleMessage("BL_CPU_DB_UPTODATE");
        return MakeState.Succeeded;
      }

      // Referenced instance DBs are updated before any protection handling or compiling.
      this.UpdateReferencedIDBs(compileBlock, im);

      MakeState protectedBlockResult = this.CompileProtectedBlock(compileBlock);
      // Nothing means the protection handling did not take over the block; any other state ends
      // the block here, caching the load memory size according to success.
      if (protectedBlockResult != MakeState.Nothing)
      {
        compileBlock.CacheLoadMemorySize(protectedBlockResult.IsSuccess());
        // Protection handling counts as done only when it succeeded and the block has no pending
        // changes; otherwise the block is logged and returned as failed.
        if (protectedBlockResult.IsSuccess() && compileBlock.CurrentChangeState == ChangeState.Unmodified)
        {
          // protection handling successful - continue with next block
          return protectedBlockResult;
        }

        this.Log.LogBlockCompileResult(MakeState.Fail, false);

        return MakeState.Fail;
      }

      // The variable is reused for the skip check; Nothing again means the block must be compiled
      // normally.
      protectedBlockResult = this.SkipDuringMake(compileBlock);
      if (protectedBlockResult == MakeState.Nothing)
      {
        protectedBlockResult = this.CompileBlock(compileBlock, im);
      }

      return protectedBlockResult;
    }

    private MakeState CompileBlock(IBlockInternal compileBlock, IIdentManager im)
    {
      // The block is flushed before compiling, and the logger's feedback context replaces the
      // block's own one for the duration of the compile.
      compileBlock.Flush();

      using (compileBlock.ReplaceFeedbackContext(this.Log.GetIecplFeedbackContext()))
      {
        this.MakeContext.SendEventCompilingBlock();

        compileBlock.BlockInterface.MakeMode = this.Selection.MakeMode;
        // Deep ident checking is enabled only while the block compiles and is switched off again
        // afterwards.
        im.DeepCheckForMake = this.NeedIdentManagerDeepCheck(compileBlock);

        this.SetCompileTimeStamps(compileBlock);
        // The second argument tells the compile support whether this is part of a multi-block
        // compile.
        bool blockIsCompiled = this.BlockCompileSupport.CompileBlock(compileBlock, this.Selection.Scope != MakeScope.SingleBlock);

        MakeUtilities.SetAbsoluteAccessMarker(compileBlock as ICodeBlock, im, false);
        im.DeepCheckForMake = false;

        // A block that still has pending changes after the compile counts as not compiled.
        if (blockIsCompiled && compileBlock.CurrentChangeState != ChangeState.Unmodified)
        {
          blockIsCompiled = false;
        }

        // A compiled block takes its state from the logged messages, so error messages turn it
        // into a failure; a block not compiled is a failure at once.
        MakeState result = blockIsCompiled ? this.Log.CheckMessagesForError() : MakeState.Fail;

        this.MakeContext.SendEventFinishedBlockCompile(result);

        // The compile result is logged with the second flag set only in the first make loop.
        result = this.Log.LogBlockCompileResult(result, !this.MakeContext.IsSecondMakeLoop);

        // The consistency check runs only for an exact Succeeded, not for adapted or other
        // non-failing states.
        if (result == MakeState.Succeeded)
        {
          this.BlockCompileSupport.CheckConsistencyOnCompile(compileBlock, this.Log);
        }

        return result;
      }
    }

    private bool NeedIdentManagerDeepCheck(IIECPLObject iecplObject)
    {
      // Deep ident checks are needed when the selection asks for them on all blocks, on a rebuild,
      // or when the block's make level requests an ident check.
      return this.Selection.DeepCheckAll || this.Selection.Rebuild || iecplObject.CoreObject.HasMakeLevel(MakeLevel.NeedsCheckIdent);
    }

    private MakeState CompileProtectedBlock(IBlock compileBlock)
    {
      IPlusCodeBlock plusCodeBlock = compileBlock as IPlusCodeBlock;
      IDataBlock dataBlock = compileBlock as IDataBlock;

      // use access information directly from db as knowhow buffer object contains inconsistent values
      ICoreAttributes attrInfo = compileBlock.CoreObject.GetCoreAttributes();

      // Know-how and access protection are handled here; any other protection mode falls through
      // to Nothing and the block compiles normally.
      switch (attrInfo.Protection)
      {
        case ProtectionMode.KnowHowProtection:
        {
          // A know-how protected block with an empty password goes to the migrated block compiler.
          if (string.IsNullOrEmpty(attrInfo.Password))
          {
            return this.CompileMigratedProtectedBlock(compileBlock);
          }

          // Protected instance DBs are left to normal handling instead of querying their source.
          if (dataBlock != null && dataBlock.IsIDB)
          {
            // don't start querying the IDB source here, as this might lead to endless loops
            // instead return nothing, as the block will be handled in plc code generation
            return MakeState.Nothing;
          }

          this.RecordAdditionalBinaryMessageKhp(plusCodeBlock);
          // On a virtual PLC, a read-only protected code block without its virtual PLC binary
          // fails here.
          if (this.CheckIfVPlcBinaryMissingOnVPlc(plusCodeBlock))
          {
            return MakeState.Fail;
          }

          return this.CompileProtectedUserBlock(compileBlock);
        }

        case ProtectionMode.AccessProtection:
        {
          // Access protection without active know-how protection leaves the block to the normal
          // compile.
          if (!compileBlock.IsKnowHowProtectionActive(false))
          {
            return MakeState.Nothing;
          }

          if (dataBlock != null)
          {
            // Protected instance DBs and SFB-kind data blocks are left to normal handling; other
            // protected data blocks use the user block compiler.
            if (dataBlock.IsIDB || dataBlock.Kind == BlockKind.SFB)
            {
              return MakeState.Nothing;
            }

            return this.CompileProtectedUserBlock(compileBlock);
          }

          // A protected OB whose subtype starts with OB.SMC, compared case-insensitively, and that
          // has a loadable binary is marked with know-how protection as its compile state without
          // compiling.
          if (plusCodeBlock?.LoadableBinary != null && plusCodeBlock.Subtype.StartsWith("OB.SMC", StringComparison.OrdinalIgnoreCase))
          {
            // protected system OB programs cannot be compiled, so just update the binary for multiple clocks
            this.RecordAdditionalBinaryMessageKhp(plusCodeBlock);

            IOBEventManager obEventManager = InternalUtilities.GetLanguageService<IOBEventManager>(plusCodeBlock);
            if (obEventManager != null)
            {
              obEventManager.CheckAndAdaptOBInstance(plusCodeBlock, true);
            }

            compileBlock.BuildInfo.CompileState = CompileArtefacts.KnowHowProtection;
            return MakeState.Succeeded;
          }

          // Remaining access-protected blocks go to the system block compiler, told whether the
          // password is empty.
          return this.CompileProtectedSystemBlock(compileBlock, string.IsNullOrEmpty(attrInfo.Password));
        }
      }

      // not protected
      return MakeState.Nothing;
    }

    private bool CheckIfVPlcBinaryMissingOnVPlc(IIECPLObject plusCodeBlock)
    {
      // Only code blocks are checked, and only read-only ones on a virtual PLC without a virtual
      // PLC support binary are reported as missing.
      if ((plusCodeBlock != null) && (plusCodeBlock as ICodeBlock != null))
      {
        if (plusCodeBlock.ObjectState.IsUserReadOnly)
        {
          if (this.PLC.IsVPlc && !plusCodeBlock.CoreObject.HasAdditionalBinary(PlusBinaryType.VPlcSupportBinary))
          {
            this.Log.Log("BL_MISSING_VPLC_BINARY", new MessageCellParameters(null));
            return true;
          }
        }
      }

      return false;
    }

    private void RecordAdditionalBinaryMessageKhp(IPlusCodeBlock plusCodeBlock)
    {
      // These messages are recorded only on a rebuild; the virtual PLC binary is requested only
      // for virtual-based PLCs, the simulation binary for every PLC.
      if ((plusCodeBlock != null) && this.Selection.Rebuild)
      {
        if (this.PLC.PlcScope == PlcScope.VirtualBasedPlc && !plusCodeBlock.MarkCodeBlockForAdditionalBinary(null, PlusBinaryType.VPlcSupportBinary))
        {
          this.Log.RecordAdditionalMessage(plusCodeBlock, "BL_VPLC_SUPPORT_BINARY_NOT_APPLIED");
        }

        if (!plusCodeBlock.MarkCodeBlockForAdditionalBinary(null, PlusBinaryType.SimulationSupportBinary))
        {
          this.Log.RecordAdditionalMessage(plusCodeBlock, "BL_SIMULATION_SUPPORT_BINARY_NOT_APPLIED");
        }
      }
    }

    private MakeState CompileMigratedProtectedBlock(IBlock compileBlock)
    {
      // Migrated protected data blocks fall back to normal handling.
      if (compileBlock is IDataBlock)
      {
        return MakeState.Nothing;
      }

      // In the second make loop a migrated protected block is reported as succeeded without
      // compiling again.
      if (this.makeContext.IsSecondMakeLoop)
      {
        return MakeState.Succeeded;
      }

      MigratedKHPClassicBlockCompiler compiler = new MigratedKHPClassicBlockCompiler(compileBlock, this.makeContext, compileCoreObject => this.Log.GetIecplFeedbackContext());
      return compiler.Compile().ToMakeState();
    }

    private MakeState CompileProtectedUserBlock(IBlock compileBlock)
    {
      // A writable protected block is compiled normally; in a single-block compile an out-of-date
      // protected block first has its offsets reset.
      if (!compileBlock.ObjectState.IsUserReadOnly)
      {
        if (MakeUtilities.IsS7ObjectProtectedOutOfDate((IExpandoAttributeAccess)compileBlock) && this.Selection.Scope == MakeScope.SingleBlock)
        {
          // ensure that the interface is properly updated, too
          ((IBLBlockInterfaceInternal)compileBlock.BlockInterface).ResetOffsets();
        }

        return MakeState.Nothing;
      }
      else if (this.makeContext.IsSecondMakeLoop)
      {
        return MakeState.Succeeded;
      }

      UserKHPPlusBlockCompiler compiler = new UserKHPPlusBlockCompiler(compileBlock, this.makeContext, compileCoreObject => this.Log.GetIecplFeedbackContext());
      return compiler.Compile().ToMakeState();
    }

    private MakeState CompileProtectedSystemBlock(IBlock compileBlock, bool emptyPassword)
    {
      // Writable system blocks fall back to the normal compile.
      if (!compileBlock.ObjectState.IsUserReadOnly)
      {
        return MakeState.Nothing;
      }

      // The compatible compiler is chosen for an empty password, for program-kind blocks, or on a
      // classic PLC for non-SFB blocks whose protection predates V14; the user compiler handles
      // the rest.
      bool useCompatibleCompiler =
        emptyPassword ||
          compileBlock.Kind == BlockKind.PLC_Program ||
          (this.PLC.IsClassicPLC && compileBlock.Kind != BlockKind.SFB && compileBlock.IsKhpBeforeV14());

      ProtectedBlockCompilerBase compiler =
        useCompatibleCompiler
          ? new SystemKHPPlusBlockCompiler(compileBlock, this.makeContext, compileCoreObject => this.Log.GetIecplFeedbackContext())
          : (ProtectedBlockCompilerBase)new UserKHPPlusBlockCompiler(compileBlock, this.makeContext, compileCoreObject => this.Log.GetIecplFeedbackContext());

      return compiler.Compile().ToMakeState();
    }

    private void SetCompileTimeStamps(IBlock compileBlock)
    {
      bool isPlusBlock = this.PLC.IsPlusPLC;
      bool rebuildOrSingleCompile = this.Selection.Rebuild || this.Selection.Scope == MakeScope.SingleBlock;
      TimestampType tsToSet = TimestampType.None;
      // Plus PLCs compile binaries when the binaries flag is set in the make level, classic PLCs
      // on a rebuild or single-block compile.
      bool compileBinariesAsWell = isPlusBlock
        ? compileBlock.CoreObject.HasMakeLevel(MakeLevel.AreBinariesUpToDate)
        : rebuildOrSingleCompile;
      // Compiling binaries resets LoadRelevantModified; a plus block on a rebuild or single-block
      // compile without that flag resets Modified; otherwise the type is None.
      if (compileBinariesAsWell)
      {
        tsToSet = TimestampType.LoadRelevantModified;
      }
      else if (isPlusBlock && rebuildOrSingleCompile)
      {
        tsToSet = TimestampType.Modified;
      }

      ((IIECPLObject)compileBlock).TimeStamps.Set(tsToSet, DateTime.MinValue);
    }

    /// <summary>
    /// Check if the block needs not to be compiled / processed any further.
    /// Implemented for CPU-Diagnostics.
    /// </summary>
    private MakeState SkipDuringMake(IBlock compileBlock)
    {
      IGeneralBlockSourceData data = compileBlock.CoreObject.GetAttributeSet<IGeneralBlockSourceData>();
      // Blocks without the skip flag return Nothing and are compiled normally.
      if (!data.SkipDuringMake)
      {
        return MakeState.Nothing;
      }

      // A skipped block passes only when it has no pending changes; otherwise a message is logged
      // directly and the block fails.
      if (((IIECPLObject)compileBlock).CurrentChangeState == ChangeState.Unmodified)
      {
        return MakeState.Succeeded;
      }
      else
      {
        // skip because of skip flag but blocks are not up to date
        this.makeLogger.FeedbackContext.LogDirect(MessageClass.Message, 0x25C, 0x1267, new MultiLanguageString("Marked to be skipped. But binaries are not up to date!!!"), null, false, null);
        return MakeState.Fail;
      }
    }

    /// <summary>
    /// Handles the instance idb specific update of referenced idbs
    /// as well as the a --> A case syntax check
    /// as the cross reference between block and referenced idb is made via idents.
    /// </summary>
    private void UpdateReferencedIDBs(IBlock compileBlock, IIdentManager im, bool checkIDbAlways = false)
    {
      // Without checkIDbAlways, referenced instance DBs are updated only for a selected-objects
      // compile of a non-data block whose first selected object is not of BaseUnitData type.
      if (!checkIDbAlways)
      {
        if (this.Selection.Scope != MakeScope.SelectedObjects)
        {
          return;
        }

        if (compileBlock is IDataBlock)
        {
          return;
        }

        if (this.SelectedObjects.Count != 0 && this.SelectedObjects[0].IsTypeOf(BaseUnitData.FullName))
        {
          return;
        }
      }

      this.BlockCompileSupport.UpdateReferencedIDBs(im);
    }

    /// <summary>
    /// Defines whether compiling is suitable.
    /// </summary>
    private MakeState CanCompile(CompileController compileController)
    {
      // When the controller skips the pre-checks, Nothing lets phase 1 continue to the compile.
      if (!compileController.RunPreChecks)
      {
        // no early check possible as number of blocks is unknown by now
        return MakeState.Nothing;
      }

      // An empty selection reports Succeeded, which ends phase 1 without compiling.
      if (this.SelectedObjects.Count == 0)
      {
        return MakeState.Succeeded;
      }

      ITargetInfoContainer taretInfo = IecplUtilities.GetTargetInfo(this.target);
      // Target info is fetched again here and passed with the logger to the block compile support
      // for its pre-checks.
      return this.BlockCompileSupport.CanCompile(taretInfo, this.Log);
    }

    private CompileController GetOrCreateCompileController()
    {
      // A controller already stored in the common data is reused; otherwise a single-phase
      // controller for the target is created and stored so later calls find it.
      CompileController compileController = CompileController.TryGetInstance(this.compileCommonData);
      if (compileController == null)
      {
        compileController = new SinglePhaseCompileController(this.target, this.Selection.IgnoreSafetyBlocks);
        compileController.Store(this.compileCommonData);
      }

      return compileController;
    }

    #region Sequence compile helper

    private MakeState AreAllBlockInterfacesUpToDateAfterCompile()
    {
      // The query returns interface version roots that are linked to neither a block nor snapshot
      // data but are still used by versions, which marks interfaces still referenced in an
      // outdated version.
      const string query =
        @"USING Siemens.Automation.ObjectFrame "
        + " USING Siemens.Simatic.Lang.Model.Blocks"
        + " USING Siemens.Simatic.Lang.Model.Idents"
        + " USING Siemens.Simatic.Lang.Model.Structures"
        + " USING Siemens.Simatic.Lang.Model.OOP"
        + " SELECT rootPart.OBJECTS FROM OBJECTS (TargetBlockInterfaceContainer) container, container->InterfaceParts<InterfaceVersionRootData> rootPart"
        + " WHERE NOT HASLINKS(rootPart, UsedByBlock)"
        + " AND NOT HASLINKS(rootPart, UsedBySnapshotData)"
        + " AND HASLINKS(rootPart, UsedByVersions)";
      ICoreObject container = this.target.GetPartContainer();

      StringBuilder blocksOutdated = new StringBuilder();
      string delimiter = null;
      foreach (ICoreObject rootPart in container.RunQuery(query))
      {
        ICoreObject outdatedBlock = rootPart.GetLinkedBlock();
        // Roots without a linked block, or linked to a type reference, are ignored.
        if (outdatedBlock == null || outdatedBlock.IsTRef)
        {
          continue;
        }

        IMakeData makeData = outdatedBlock.GetAttributeSet<IMakeData>();

        // Blocks whose responsible client is RSE are first handed to FixRseDB, and when that
        // succeeds their root is not reported.
        if (makeData.ResponsibleClient == "RSE")
        {
          // special treatment for codeblocks created by the RSEngine
          // these are always flagged OutdatedInterface as the create process
          // consists of instantiating the RSVisu plugin as a source db and then
          // putting the io variable list as interface parts in
          if (FixRseDB(rootPart))
          {
            continue;
          }
        }

        // Blocks outside the selection are not reported or marked.
        if (!this.Selection.InSelection(outdatedBlock))
        {
          continue;
        }

        bool changed = false;
        foreach (ICoreObject root in rootPart.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions, false))
        {
          ICoreObject user = root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
          if (user == null)
          {
            continue;
          }

          // Names of users of one outdated block are joined with commas and groups of different
          // blocks with semicolons, so outdated A used by X and Y and outdated B used by Z give
          // "X,Y;Z".
          blocksOutdated.Append(delimiter);
          blocksOutdated.Append(user.GetName());
          delimiter = ",";
          // Each user is marked to make its body and its interface, so the next compile picks it
          // up.
          user.SetMakeLevel(MakeLevel.NeedsMake | MakeLevel.NeedsCompileInterface, true);
          changed = true;
        }

        if (changed)
        {
          // The outdated block itself gets its make-interface flag set only when at least one user
          // was marked.
          outdatedBlock.SetMakeInterface(true);
          delimiter = ";";
        }
      }

      if (blocksOutdated.Length > 0)
      {
        // Any outdated name found turns the check into a logged error that lists them.
        return this.Log.LogError("BL_COMPILE_BLOCK_CALLEELIST_IS_INCONSISTENT", null, "interfaces of " + blocksOutdated);
      }

      return MakeState.Succeeded;
    }

    /// <summary>
    /// Special treatment for codeblocks created by the RSEngine.
    /// These are always flagged with UpToDateLoadable as the creation process
    /// consists of instantiating the RSVisu plugin as a source db and then
    /// putting the io variable list as interface parts in.
    /// </summary>
    private static bool FixRseDB(ICoreObject rootPart)
    {
      // Returns true only when every user of the root resolves to an up-to-date instance DB with
      // an up-to-date source that is not a global data block; any other user returns false.
      foreach (ICoreObject user in rootPart.EnumerateLinkedObjects(InterfaceVersionRootData.UsedByVersions, false))
      {
        ICoreObject block = user.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
        IDataBlock idb = block?.GetIECPLObject() as IDataBlock;
        if (idb == null || !idb.BuildInfo.IsUpToDate)
        {
          return false;
        }

        IIECPLObject source = idb.SourceObject;
        if (source == null || source.Kind == BlockKind.GlobalDataBlock || !source.BuildInfo.IsUpToDate)
        {
          return false;
        }

        IInterfaceVersionData rootData = rootPart.GetRootData();
        // The root's block name is set to the source name for each user before the interface is
        // checked.
        rootData.BlockName = source.Name;
        IBLBlockInterfaceInternal bi = (IBLBlockInterfaceInternal)idb.BlockInterface;
        // An instance DB interface that needs no compile is accepted as it is.
        if (!bi.NeedCompile(false, false))
        {
          continue;
        }

        // A differing interface timestamp between instance DB and source cannot be repaired here
        // and returns false; otherwise the instance DB takes over its source's interface.
        if (idb.TimeStamps.InterfaceModified != source.TimeStamps.InterfaceModified)
        {
          return false;
        }

        bi.UpdateSourceOfIDB();
      }

      return true;
    }

    private bool AddToBodiesToMake(ICoreObject block)
    {
      // Returns true when no body set is active or the block is outside the selection, so callers
      // then mark the block themselves; otherwise it returns whether the block was newly added.
      bool result = true;
      if (this.bodiesToMake != null)
      {
        if (this.IsInSelection(block))
        {
          result = this.bodiesToMake.Add(block);
        }
      }

      return result;
    }

    /// <summary>
    /// Active only while interfaces are compiled during a delta compile or while additional blocks
    /// are handled; it is null in between, including the whole rebuild-all path.
    /// </summary>
    private PEHashSet<ICoreObject> bodiesToMake;
    /// <summary>
    /// Protected blocks whose protection is ignored during the interface compile; each is checked
    /// for a missing virtual PLC binary after the bodies have been collected.
    /// </summary>
    private PEHashSet<ICoreObject> systemKhpToCheck;
    /// <summary>
    /// Protected blocks whose interface could be patched, paired with the action that finishes
    /// their adaptation; the action runs in PerformSecondStepOfAdaptingKhpBlocks.
    /// </summary>
    private PEDictionary<IIECPLObject, Func<bool>> khpToMake;
    /// <summary>
    /// The first user data type found by the collector or among the filtered bodies; when one
    /// exists a message cell for the data type folder is created.
    /// </summary>
    private ICoreObject generateMsgCellForUdtFolder;
    /// <summary>
    /// Instance DBs of blocks from sequence 0 whose interfaces were recompiled; they get their own
    /// interface compile once those blocks are done.
    /// </summary>
    private PEHashSet<ICoreObject> outOfDateIDBsSeq0;
    private SelectSequenceQuery seqQuery;
    private IIdentManagerProgramXRef xRefViaIdents;

    private IIdentManagerProgramXRef XRefViaIdents
    {
      get
      {
        return this.xRefViaIdents ?? (this.xRefViaIdents = this.target.GetCommonService<IIdentManagerProgramXRef>());
      }
    }

    /// <summary>
    /// Limits which blocks join the bodies to make; taken from the selection during a delta compile
    /// or a rebuild, and cleared after filtering and after each Compile call.
    /// </summary>
    private PEHashSet<ICoreObject> SelectionFilter
    {
      get;
      set;
    }

    /// <summary>
    /// Set only for the duration of PreparationPhase, so CompileInterface can apply the
    /// controller's compile filter.
    /// </summary>
    private CompileController compileController;
    /// <summary>
    /// Blocks whose interfaces reference a block compiled in the current sequence pass; drained by
    /// CompileReferencingInterfaces.
    /// </summary>
    private PEHashSet<ICoreObject> interfacesToUpdateReferences;
    /// <summary>
    /// Set by the interface generation of special languages and reset at the start of each
    /// special-block adaptation; an error keeps the block's interface flagged for another compile.
    /// </summary>
    private bool generatedInterfaceHasError;
    /// <summary>
    /// The selection widened by every block used in a selected block's interface, built on the
    /// first query of a narrower scope and dropped after the delta interface compile.
    /// </summary>
    private PEHashSet<ICoreObject> selectionFilterInterface;
    /// <summary>
    /// Blocks whose library check failed during the interface compile; each is logged, removed from
    /// the bodies and marked for a forced make.
    /// </summary>
    private readonly List<ICoreObject> blocksWithNonCompatibleChange = new List<ICoreObject>();
    /// <summary>
    /// Protected blocks rejected for renumbering; their interface flag is set and they are removed
    /// from the bodies.
    /// </summary>
    private readonly PEHashSet<ICoreObject> khpBlocksCheckedInvalid = new PEHashSet<ICoreObject>();

    private PreparationResult PreparationPhase(CompileController compileController)
    {
      // The protection collections are created fresh for each preparation, since the second make
      // loop runs the preparation again.
      this.khpToMake = new PEDictionary<IIECPLObject, Func<bool>>();
      this.systemKhpToCheck = new PEHashSet<ICoreObject>();
      this.compileController = compileController;
      if (this.UserCanceledCompile)
      {
        return new PreparationResult(MakeState.AbortedByUser);
      }

      // Every generator of the context is started before the make system and the data collector
      // run.
      this.makeContext.ForAllGenerators(g => g.StartProcessing());
      // Only the first phase runs the make system's build or rebuild; a missing make system is
      // reported as a user abort.
      if (compileController.FirstPhase)
      {
        IMakeSystem makeSystem = this.DlcLocater.WorkingContext.DlcResolver.Get<IMakeSystem>();
        if (makeSystem == null)
        {
          return new PreparationResult(MakeState.AbortedByUser);
        }

        ISwTarget swTarget = (ISwTarget)DomainEntityAccess.Instance.GetSplSwTarget(this.PLC.ControllerTarget);
        ILoggerProvider loggerProvider = new MakeDocumentLoggerProvider(this.MakeContext.Log.FeedbackContext, this.messagePathFactory, this.PLC.ControllerTarget);
        CompileScope compileScope = MakeUtilities.GetCompileScopeForMakeSelection(this.MakeContext.Selection);
        // The rebuild bit of the make mode decides between rebuild and build of the software
        // target.
        if ((this.MakeContext.Selection.MakeMode & MakeMode.Rebuild) != 0)
        {
          makeSystem.Rebuild(swTarget, loggerProvider, new CompileScopeImpl(compileScope));
        }
        else
        {
          makeSystem.Build(swTarget, loggerProvider, new CompileScopeImpl(compileScope));
        }
      }

      MakeDataCollector collector = new MakeDataCollector(this.MakeContext, compileController.FirstPhase);
      // Any state other than Nothing from the collector ends the preparation with that state.
      MakeState state = collector.Collect();
      if (state != MakeState.Nothing)
      {
        return new PreparationResult(state);
      }

      this.generateMsgCellForUdtFolder = collector.FirstUDT;

      this.MakeContext.SendEventPreparationDone();

      string blockCompilationProtocol = "|++ ==== Compile bodies ({1}): {0}";
      ICollection<Compilable> toDoNormalBlocksCoreObject;
      // Blocks created while interfaces compile are watched by the collector until the using block
      // ends.
      using (collector.MonitorBlocksCreation())
      {
        this.SetActionInfo("BL_UPDATE_INTERFACES");
        this.interfacesToUpdateReferences = new PEHashSet<ICoreObject>();
        // No delta collector means a rebuild of everything, so every interface is compiled;
        // otherwise only interfaces that need it are compiled.
        if (collector.DeltaCompileCollector == null)
        {
          // rebuild all - compile all interfaces
          toDoNormalBlocksCoreObject = this.RebuildAllInterfaces(collector);
          blockCompilationProtocol = "|++ ==== REBUILDALL bodies: {0}";
        }
        else
        {
          // compile only necessary interfaces
          toDoNormalBlocksCoreObject = this.DeltaCompileInterfaces(collector);
        }
      }

      // Blocks created during the interface compile get their interfaces compiled and join the
      // bodies.
      this.HandleAdditionalCreatedBlocks(collector, toDoNormalBlocksCoreObject);

      this.MakeContext.SetCurrentItem(null);

      if (compileController.HasCompileFilter)
      {
        // The controller's filter removes bodies it does not allow to compile in this phase.
        toDoNormalBlocksCoreObject = toDoNormalBlocksCoreObject.Where(mi => compileController.CanCompileObject(mi.CoreObject)).ToList();
      }

      toDoNormalBlocksCoreObject = this.PrepareBodyCollection(toDoNormalBlocksCoreObject, blockCompilationProtocol);

      int makeItemCount;
      // The interfaces-compiled event sets the item count used to size the progress counter.
      this.MakeContext.SendEventInterfacesCompiled(toDoNormalBlocksCoreObject, out makeItemCount);
      this.MakeContext.SendEventCallsUpdated();

      // These three steps run after the bodies are final, since each may remove bodies from the
      // collection and set the compile result to an error.
      this.PerformSecondStepOfAdaptingKhpBlocks(toDoNormalBlocksCoreObject);
      this.PerformAdaptionOfLibraryBlocks(toDoNormalBlocksCoreObject);
      this.PerformKhpBlocksCheckedInvalid(toDoNormalBlocksCoreObject);

      this.compileController = null;
      return new PreparationResult(collector, toDoNormalBlocksCoreObject, makeItemCount);
    }

    private ICollection<Compilable> RebuildAllInterfaces(MakeDataCollector collector)
    {
      ICollection<Compilable> toDoNormalBlocksCompilable = collector.GetNormalBlocksToRebuildAll();
      // Every normal block has its interface compiled before the bodies are resorted and generated
      // blocks are added, unless the user cancels in between.
      foreach (Compilable mi in toDoNormalBlocksCompilable)
      {
        this.CompileInterface(mi);
      }

      if (this.UserCanceledCompile)
      {
        return toDoNormalBlocksCompilable;
      }

      collector.ResortBodiesForRebuildAll();

      // Generated blocks found after resorting join the bodies and get their interfaces compiled
      // as well.
      foreach (Compilable mi in collector.CollectGeneratedBlocks())
      {
        toDoNormalBlocksCompilable.Add(mi);
        this.CompileInterface(mi);
      }

      return toDoNormalBlocksCompilable;
    }

    private ICollection<Compilable> DeltaCompileInterfaces(MakeDataCollector collector)
    {
      // The selection filter applies only while the delta interface compile runs and is cleared
      // after the body collection is prepared.
      this.SelectionFilter = this.makeContext.Selection.SelectionFilter;

      DeltaCompileCollector deltaCompileCollector = collector.DeltaCompileCollector;
      this.bodiesToMake = deltaCompileCollector.BodiesToMake;
      // The delta interface pass runs twice: once for the changes found by the collector, and
      // again after changed generated blocks were collected.
      this.DeltaCompileInterfaces(deltaCompileCollector);

      collector.CollectChangedGeneratedBlocks();

      // compile interfaces of additionally created blocks that are also selected
      this.DeltaCompileInterfaces(deltaCompileCollector);

      // Protected blocks with a pending adaptation action are taken out of the bodies, since the
      // second adaptation step handles them.
      foreach (IIECPLObject item in this.khpToMake.Keys)
      {
        this.bodiesToMake.Remove(item.CoreObject);
      }

      var result = collector.ResortBodiesForDeltaCompile();

      // These working sets end here so later steps see no active body set.
      this.bodiesToMake = null;
      this.outOfDateIDBsSeq0 = null;
      this.selectionFilterInterface = null;
      return result;
    }

    private void DeltaCompileInterfaces(DeltaCompileCollector deltaCompileCollector)
    {
      // Sequence interfaces compile first; only then are sequence 0 blocks, their referencing
      // interfaces and instance DBs handled, since each step can add work for the next.
      this.CompileInterfacesInSequences(deltaCompileCollector.FetchSeqMap());

      // compile also interfaces of IDBs
      this.outOfDateIDBsSeq0 = new PEHashSet<ICoreObject>();
      this.outOfDateIDBsSeq0.AddRange(deltaCompileCollector.FetchOutOfDateIDBsSeq0());

      IEnumerable<ICoreObject> seq0OutOfDateBlocks = deltaCompileCollector.FetchOutOfDateBlocksSeq0();

      // compile interfaces of blocks with seq == 0
      // this will fill outOfDateIDBsSeq0
      this.CompileInterfacesOfBlocksInSeq0(seq0OutOfDateBlocks);

      // compile referencing interfaces as a lot of them might been skipped during the prior compile run
      // this may again fill outOfDateIDBsSeq0
      this.CompileReferencingInterfaces();

      // handle interfaces of IDBs
      this.CompileInterfacesOfIDBsInSeq0();
    }

    private void HandleAdditionalCreatedBlocks(MakeDataCollector collector, ICollection<Compilable> bodiesToMake)
    {
      ICollection<ICoreObject> additionalCompileBlocks = collector.GetAdditionalCreatedBlocks();

      if (additionalCompileBlocks.Count <= 0)
      {
        return;
      }

      // A temporary body set collects what the sequence 0 interface compile adds, and the bodies
      // are then appended as compilables.
      this.bodiesToMake = new PEHashSet<ICoreObject>();

      // compile special interfaces of block in sequence 0 as blocks should have a correct block interface state
      this.CompileInterfacesOfBlocksInSeq0(additionalCompileBlocks, false);
      bodiesToMake.AddRange(this.bodiesToMake.Select(x => new Compilable(x)));
      this.bodiesToMake = null;
    }

    private void CompileInterfacesOfBlocksInSeq0(IEnumerable<ICoreObject> outOfDateBlocksSeq0, bool addLibDependencies = true)
    {
      foreach (ICoreObject seq0Block in outOfDateBlocksSeq0)
      {
        // Deleted blocks are skipped.
        if (seq0Block.IsDeleted)
        {
          continue;
        }

        // Library elements get no interface compile; non-code ones have their make level forced to
        // 0, while code ones with the binaries flag mark the blocks that depend on them.
        if (seq0Block.IsLibElement())
        {
          if (!seq0Block.IsCodeBlockData())
          {
            // SysVar Folder - normal interface make leveling will run into exception
            seq0Block.ForceMakeLevel(0);
            continue;
          }

          if (addLibDependencies && seq0Block.HasMakeLevel(MakeLevel.AreBinariesUpToDate))
          {
            // check NeedMake flag at blocks referencing user data types used by the library code block
            // linked to this lib element
            this.AddLibCodeBlockDependentBodiesToMake(seq0Block);
          }

          this.AddToBodiesToMake(seq0Block);
        }
        else
        {
          // Normal blocks have their interface compiled, queue their instance DBs and leave the
          // set of interfaces to update references.
          this.CompileInterface(seq0Block);

          this.outOfDateIDBsSeq0?.AddRange(seq0Block.EnumerateIDBs().Select(b => b.CoreObject));
          this.interfacesToUpdateReferences?.Remove(seq0Block);
        }
      }
    }

    /// <summary>
    /// Compiles interfaces of blocks possibly referencing blocks of the current sequence.
    /// </summary>
    private void CompileReferencingInterfaces()
    {
      // Repeats until no block is left; the set is swapped for a new one before iterating, so
      // blocks queued by these interface compiles land in the next round.
      while (this.interfacesToUpdateReferences != null && this.interfacesToUpdateReferences.Count != 0)
      {
        PEHashSet<ICoreObject> interfaceBlocks = this.interfacesToUpdateReferences;
        this.interfacesToUpdateReferences = new PEHashSet<ICoreObject>();
        foreach (var block in interfaceBlocks)
        {
          ITimestampData timestampData = block.GetAttributeSet<ITimestampData>();
          // A block modified load-relevantly during this compile first tries to patch its
          // references, and a successful patch needs no interface compile.
          if (timestampData.LoadRelevantModified >= this.MakeContext.StartTimeOfCompile)
          {
            // rename references in compiler
            if (((IBlockInterfaceCompile)block.GetBlockInterfaceInternal()).PatchReferences())
            {
              continue;
            }
          }

          this.CompileInterface(block);

          // Each recompiled interface also queues its instance DBs for the instance DB step.
          this.outOfDateIDBsSeq0.AddRange(block.EnumerateIDBs().Select(b => b.CoreObject));
        }
      }
    }

    private void CompileInterfacesOfIDBsInSeq0()
    {
      // Every queued instance DB gets an interface compile, and the set is dropped afterwards.
      foreach (ICoreObject idbOfSeq0 in this.outOfDateIDBsSeq0)
      {
        this.CompileInterface(idbOfSeq0); // just interface handling, lib block do not occur
      }

      this.outOfDateIDBsSeq0 = null;
    }

    private SortedList<ushort, ushort> seqToCompileInterface;

    private void CompileInterfacesInSequences(SortedList<ushort, ushort> seqMap)
    {
      // The map is exposed while the sequences run so MarkBlocksReferencing can read and change
      // it.
      this.seqToCompileInterface = seqMap;

      // Count is read on every pass, and CompileSequence only adds entries at or after the current
      // key, so sequences it schedules are still reached by this loop.
      for (int i = 0; i < seqMap.Count; i++)
      {
        this.CompileSequence(seqMap, i);
      }

      this.seqToCompileInterface = null;
    }

    private void CompileSequence(SortedList<ushort, ushort> seqMap, int index)
    {
      ushort seq = seqMap.Keys[index];
      ushort first = seqMap.Values[index];
      // A start index of 0 compiles every block of the sequence; otherwise the propagation mode is
      // decided from the first block reached.
      bool? isPropagatingChanges = (first == 0) ? false : (bool?)null;
      string propagationNextSeq = null;

      foreach (ICoreObject block in this.GetSequence(seq, first))
      {
        // The next sequences named by each block are merged into one string for scheduling after
        // the loop.
        MakeUtil.MergeNextCompileSeq(ref propagationNextSeq, MakeUtil.GetNextCompileSeqString(block));
        if (!isPropagatingChanges.HasValue)
        {
          // first may be set to a high value e.g. in BlockInterface.Rename
          // the sequence index must be reached, so should be calculated now
          isPropagatingChanges = !MustPropagateInterfaceChange(block);
        }

        // In this mode blocks without the interface flag are skipped, those needing a make join
        // the bodies, and the mode is decided again after each block that does need its interface
        // compiled.
        if (isPropagatingChanges.Value)
        {
          MakeLevel makeLevel = block.GetMakeLevel();
          if (!makeLevel.Has(MakeLevel.NeedsCompileInterface))
          {
            if (!makeLevel.Has(MakeLevel.NeedsMake))
            {
              continue;
            }

            // must still be compiled
            this.AddToBodiesToMake(block);
            continue;
          }

          isPropagatingChanges = !MustPropagateInterfaceChange(block);
        }

        this.CompileInterface(block);
      }

      // Later sequences are scheduled only when some block named them and the loop did not end in
      // the mode that skips blocks.
      if (propagationNextSeq.IsNullOrEmpty() || isPropagatingChanges == true)
      {
        return;
      }

      foreach (int nextSeqIndex in MakeUtil.EnumerateNextCompileSeq(propagationNextSeq))
      {
        ushort nextSeq = (ushort)nextSeqIndex;
        // A next sequence lower than the current one throws, since the loop could no longer reach
        // it.
        if (nextSeq < seq)
        {
          throw new System.NotSupportedException("Sequence error: actual=" + seq + "  next=" + nextSeq);
        }

        // A start index of 0 makes the scheduled sequence compile every one of its blocks.
        seqMap[nextSeq] = 0;
      }
    }

    static bool MustPropagateInterfaceChange(ICoreObject block)
    {
      // The block type decides whether an interface change propagates, by asking whether its
      // interface can be aggregated.
      return MakeUtil.InterfaceCanBeAggregated(block.GetBlockType());
    }

    private IEnumerable<ICoreObject> GetSequence(ushort seq, ushort first = 0)
    {
      if (this.seqQuery == null)
      {
        // The sequence query is created once for the PLC and reused for every sequence.
        this.seqQuery = new SelectSequenceQuery(this.MakeContext.PLC);
      }

      return this.seqQuery.Run(this.MakeContext.PLC, seq, first);
    }

    private void CompileInterface(ICoreObject block)
    {
      // The make context maps the core object to its compilable before the interface compile.
      Compilable mi = this.MakeContext.GetCompilable(block);
      this.CompileInterface(mi);
    }

    private void CompileInterface(Compilable mi)
    {
      ICoreObject block = mi.CoreObject;
      if (block == null)
      {
        return;
      }

      // Blocks outside the interface selection get no compile; their interface flag is set and
      // their dependents are marked instead.
      if (!this.IsInSelectionForInterfaceCompile(block))
      {
        block.SetMakeInterface(true);
        this.AddDependentBodiesToMake(block);
        return;
      }

      var blockInterface = BlockInterfaceUtility.GetBlockInterface<IBLBlockInterfaceInternal>(block);
      // Library block interfaces are handled with the library elements in sequence 0; only one
      // that needs a make is added to the bodies here.
      if (blockInterface.IsLibraryBlock)
      {
        // lib elements are handled as other lib elements are changed in sequence 0 with addMakeLevel = false
        // exception here for new lib object
        if (this.bodiesToMake != null && block.HasMakeLevel(MakeLevel.NeedsMake))
        {
          this.AddToBodiesToMake(block);
        }

        return;
      }

      // Blocks that the controller's filter rejects are left untouched.
      if (this.compileController.HasCompileFilter && !this.compileController.CanCompileObject(block))
      {
        return;
      }

      IIECPLObject iecplBlock = blockInterface.BlockLogicObject;
      this.MakeContext.SetCurrentItem(iecplBlock);

      IIdentManagerCookie identManagerCookie = null;
      // Idents are registered only for blocks whose interface is made with idents, and the
      // registration is released after the interface step.
      if (MakeUtil.ShouldMakeInterfaceWithIdents(block))
      {
        identManagerCookie = iecplBlock.IdentManager.Register(IdentManagerRegisterMode.IgnoreErrors);
      }

      var block_ = iecplBlock as IBlockInternal;
      bool isKnowHowProtectionActive = false;
      bool libraryChangedNonCompatible, libBlock;
      // The library check returns whether the block passed it and, through the out value, whether
      // its dependencies match the library types its version names.
      libBlock = block.CheckLibraryBlockUpdateInterface(out libraryChangedNonCompatible);
      // The && binds before ||. An instance DB always gets its interface built; any other block
      // only when it is not a KHP special block, the library check passes and its dependencies
      // are instantiated from the library types its version names (the out value, true for a
      // block that is no library instance).
      if (blockInterface.IsInstanceDB || !this.AdaptInterfaceToEnvironmentSpecialBlocks(block_, out isKnowHowProtectionActive) && libBlock && libraryChangedNonCompatible)
      {
        // Whether the block was up to date before is captured so special-language interfaces are
        // generated only for blocks that were not.
        var compiledBefore = iecplBlock.BuildInfo.IsUpToDate;
        bool interfaceChanged = mi.BuildInterface(this.MakeContext);

        if (identManagerCookie != null)
        {
          // With idents registered, changed constants from instance DBs are adapted right after
          // the interface is built.
          this.AdaptToChangedConstants(blockInterface, identManagerCookie.IdentManager);
        }

        this.GenerateBlockInterfaceForSpecialLanguages(block_, compiledBefore);
      }

      identManagerCookie?.Dispose();

      // A failed library check is collected and handled after the bodies are known.
      if (!libBlock)
      {
        this.blocksWithNonCompatibleChange.Add(block);
      }

      blockInterface.MakeMode = MakeMode.Normal;
      // Know-how protection, or a failed library check with dependency mismatch, makes the finish
      // step treat the block as protected.
      this.InterfaceCompileFinished(iecplBlock, isKnowHowProtectionActive || (!libBlock && !libraryChangedNonCompatible));
    }

    private void InterfaceCompileFinished(IIECPLObject bl, bool isKnowHowProtectionActive)
    {
      var block = bl.CoreObject;
      // The interface stays flagged for another compile when the generated interface had an error,
      // or when the scope is narrower than Software and the block's interface change propagates.
      MakeLevel newMakeLevel = this.generatedInterfaceHasError || (this.Selection.Scope < MakeScope.Software && MustPropagateInterfaceChange(block))
        ? MakeLevel.NeedsCompileInterface
        : 0;

      // The make level is updated only for the NeedsCompileInterface and ForceMake bits; the
      // returned level drives the branches below.
      var makeLevel = MakeUtilities.UpdateMakeLevel(block, newMakeLevel, MakeLevel.NeedsCompileInterface | MakeLevel.ForceMake);
      // Library elements only get their interface flag set.
      if (makeLevel.Has(MakeLevel.IsLibraryElement))
      {
        block.SetMakeInterface(true);
        return;
      }

      // Without an active body set, as in the rebuild-all pass, only the last interface timestamp
      // is recorded.
      if (this.bodiesToMake == null)
      {
        MakeUtilities.SetLastInterfaceModified(bl);
        return;
      }

      // A graph block still flagged after an error-free interface is cleared and its callers are
      // marked instead.
      if (newMakeLevel.Has(MakeLevel.NeedsCompileInterface) && !this.generatedInterfaceHasError && bl.IsGraphBlock())
      {
        // compile graph language interfaces first as they might be necessary for body compile
        MakeUtilities.UpdateMakeLevel(block, 0, MakeLevel.NeedsCompileInterface);
        MakeUtilities.MarkCallersForMake(block, MakeLevel.NeedsCompileInterface, MakeLevel.NeedsMake, false);
      }

      // A block without forced compile or binaries flags and without pending changes joins the
      // bodies only when it needs a make; a protected one only has its dependents marked.
      if (!makeLevel.HasAny(MakeLevel.ForceCompile | MakeLevel.AreBinariesUpToDate) && bl.CurrentChangeState == ChangeState.Unmodified)
      {
        if (!isKnowHowProtectionActive)
        {
          if (!this.Selection.Rebuild)
          {
            this.AddDependentBodiesToMake(block);
          }

          if (makeLevel.Has(MakeLevel.NeedsMake))
          {
            // tells Body-Compiler to look for changes in referenced blocks
            this.bodiesToMake.Add(block);
            return;
          }

          // A consistent compile clears the PreferablyRenumbered expando data of a block that
          // needs no body compile.
          if (this.Selection.IsConsistentCompile)
          {
            block.SetIECPLExpandoData("PreferablyRenumbered", null);
          }

          // A block modified load-relevantly after the compile started logs an adapted message.
          if (bl.TimeStamps.LoadRelevantModified > this.MakeContext.StartTimeOfCompile)
          {
            this.Log.LogBlockAdaptedMessage(this.MakeContext.IsSecondMakeLoop);
          }
        }
        else
        {
          // protected block needs before/after compile activities
          this.AddDependentBodiesToMake(block);
          return;
        }
      }
      else
      {
        // tells Body-Compiler to look for changes in referenced blocks
        if (!this.Selection.Rebuild)
        {
          this.AddDependentBodiesToMake(block);
        }

        if (!isKnowHowProtectionActive)
        {
          this.bodiesToMake.Add(block);
        }
      }
    }

    private void MarkBlocksReferencing(ICoreObject block)
    {
      // The sequence number and start index of the block are compared with those of every block
      // that references its interface.
      MakeUtilities.RetrieveSeqNoAndIndex(block, out var seq, out var first);

      // if interface has changed
      // potentially compile blocks referencing this interface in this iteration
      // by moving them up the sort order, i.e. reducing their next_index and next_seq
      // effectively sorting them into the current sequence
      foreach (ICoreObject inverseRoot in block.EnumerateLinkedObjects(BlockInterfaceBaseData.TypeLibElementUsedByVersions, false))
      {
        ICoreObject inverseBlock = inverseRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
        if (inverseBlock == null || inverseBlock == block)
        {
          continue;
        }

        // if source that uses me already compiled - need to compile again
        MakeUtilities.RetrieveSeqNoAndIndex(inverseBlock, out var inverseSeq, out var inverseFirst);

        // A referencing block in an earlier sequence or earlier in the same sequence, or any block
        // when no sequence map is active, is queued for CompileReferencingInterfaces or, outside
        // that pass, flagged for an interface compile.
        if (this.seqToCompileInterface == null || inverseSeq < seq || (seq == inverseSeq && inverseFirst < first))
        {
          // compiled already  | was compiled at last iteration
          if (this.interfacesToUpdateReferences != null)
          {
            this.interfacesToUpdateReferences.Add(inverseBlock);
          }
          else
          {
            inverseBlock.SetMakeInterface(true);
          }

          continue;
        }

        // will be compiled later in that sequence - move up as far as needed
        if (!this.seqToCompileInterface.TryGetValue(inverseSeq, out var currentFirst))
        {
          // not yet in this sequence
          this.seqToCompileInterface[seq] = first;
        }
        else if (currentFirst > first)
        {
          // move up this block next_seq map
          this.seqToCompileInterface[seq] = first;
        }
      }
    }

    /// <summary>
    /// searches an instance DB for "new" data types added and the current block needs an update
    /// because of the changed instance DB.
    /// </summary>
    /// <param name="blockInterface">The block interface.</param>
    /// <param name="im">The identManager to use.</param>
    private void AdaptToChangedConstants(IBLBlockInterfaceInternal blockInterface, IBaseIdentManager im)
    {
      // Only ident changes found without a deep check are adapted; none means there is nothing to
      // adapt.
      var identManager = (IIdentManager)im;
      IList<IdentCheckResult> checkedIdents = identManager.CheckIdentsForMake(false);
      if (checkedIdents.Count == 0)
      {
        return; // no changes
      }

      IBlock blockBL = blockInterface.BlockLogicObject as IBlock;
      using (new ActivateUnitCompiler(blockBL as ICodeBlock))
      {
        Dictionary<int, List<OperandUpdateInfo>> identsChanged = identManager.AdaptIdents(checkedIdents);
        List<OperandUpdateInfo> blockInterfaceChanges;
        // Updates under reference id 0 are treated as changes to the block interface, the rest as
        // changes to compile units.
        if (identsChanged.TryGetValue(0, out blockInterfaceChanges))
        {
          // Block interface changes
          this.AdaptInterfaceToChangedConstants(blockInterface, blockInterfaceChanges);
          // A code block interface without offsets has them recalculated and the idents adapted
          // again, with the new changes merged into the existing groups; a user data type stops
          // here.
          if (!blockInterface.IsInstanceDB && !blockInterface.HasOffsets)
          {
            // wait for next iteration to update offsets (otherwise patching idents will be necessary) - only for code blocks
            blockInterface.ReCalculateOffsets();
            if (!(blockBL is ICodeBlock))
            {
              return; // no further message necessary for UDTs in this case
            }

            // adapt again and merge changes (otherwise merging will not work)
            AdaptAgainAndMerge(identManager, identsChanged);
          }

          // The interface group is removed so only compile unit changes remain for the content
          // step.
          identsChanged.Remove(0);
        }

        // Block content changes
        if (blockBL != null)
        {
          // Blocks with compile units are marked modified before those units are adapted, without
          // updating calls.
          if (blockBL.CoreObject.HasCompileUnits())
          {
            blockBL.CurrentChangeState = ChangeState.Modified;
            this.AdaptCompileUnits(blockBL, identsChanged, false);
          }
        }
      }
    }

    private void AdaptInterfaceToChangedConstants(IBLBlockInterfaceInternal blockInterface, List<OperandUpdateInfo> updateInfos)
    {
      // The interface timestamp is captured before adapting so a change to it can be detected.
      ICoreObject block = blockInterface.BlockLogicObject.CoreObject;
      ITimestampData timestamps = block.GetAttributeSet<ITimestampData>();
      DateTime oldInterfaceModified = timestamps.InterfaceModified;

      blockInterface.AdaptIdents(updateInfos);

      // The block is marked for a make, and during a delta interface compile its body is added as
      // well.
      block.SetMakeBlock(true);
      if (this.bodiesToMake != null)
      {
        // special case for constants or arrays of multi instance FBs having their size adapted at their multi-instance FB interface => need to make body here.
        this.bodiesToMake.Add(block);
      }

      // For scopes up to selected objects, a changed interface timestamp marks every block using
      // this interface for a body and interface compile, and then its dependents.
      if (this.Selection.Scope <= MakeScope.SelectedObjects && oldInterfaceModified != timestamps.InterfaceModified)
      {
        foreach (ICoreObject callerBlock in InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(block, false, true, false, false))
        {
          callerBlock.SetMakeLevel(MakeLevel.NeedsMake | MakeLevel.NeedsCompileInterface, true);
        }

        this.AddDependentBodiesToMake(block);
      }
    }

    private static void AdaptAgainAndMerge(IIdentManager identManager, IDictionary<int, List<OperandUpdateInfo>> identsChanged)
    {
      // The second adaptation is merged by reference id: lists for existing ids are extended, new
      // ids are added.
      IList<IdentCheckResult> checkedIdents = identManager.CheckIdentsForMake(false);
      Dictionary<int, List<OperandUpdateInfo>> moreIdentsChanged = identManager.AdaptIdents(checkedIdents);
      foreach (KeyValuePair<int, List<OperandUpdateInfo>> entry in moreIdentsChanged)
      {
        int refId = entry.Key;
        List<OperandUpdateInfo> updateInfos;
        if (identsChanged.TryGetValue(refId, out updateInfos))
        {
          updateInfos.AddRange(entry.Value);
        }
        else
        {
          identsChanged.Add(refId, entry.Value);
        }
      }
    }

    private void AdaptCompileUnits(IBlock blockBL, IDictionary<int, List<OperandUpdateInfo>> identsChanged, bool updateCalls = true)
    {
      // No changed groups means no compile unit is touched and no timestamp is set.
      if (identsChanged.Count == 0)
      {
        return;
      }

      this.makeContext.SetCurrentItem(blockBL);
      Timestamps timestampsToSet = 0;

      IIECPLTimeStamps timestamps = blockBL.TimeStamps;
      // Timestamp changes are locked out while the units update, and one resulting timestamp is
      // set once afterwards.
      using (timestamps.LockoutChanges())
      {
        using (MakeUtil.PrepareFeedbackContext(blockBL, updateCalls, this.makeLogger))
        {
          OperandUpdateInfo[] emptyArray = new OperandUpdateInfo[] { };
          foreach (ICompileUnit compileUnit in blockBL.CompileUnits)
          {
            List<OperandUpdateInfo> updateInfos;
            // A unit is updated when it has changes or when calls are to be updated, and then gets
            // an empty change array if it has no group.
            if (identsChanged.TryGetValue(compileUnit.RefID, out updateInfos)
                || updateCalls)
            {
              bool compileUnitChanged = compileUnit.UpdateMake(updateInfos?.ToArray() ?? emptyArray, updateCalls);

              // Modified wins over LoadRelevantModified: once any changed unit had a reason other
              // than a syntax check, the later units are not evaluated for this.
              if (compileUnitChanged && updateInfos != null && timestampsToSet != Timestamps.Modified)
              {
                timestampsToSet =
                  updateInfos.Any(b => b.Reason != SyntaxCheckReason.CompileUnitSyntaxChecked) ?
                  Timestamps.Modified :
                  Timestamps.LoadRelevantModified;
              }
            }
          }
        }
      }

      // With no changed unit the timestamp value stays 0 and is passed as it is.
      timestamps.Set(timestampsToSet, default(DateTime));
    }

    internal void MarkDependentBlocksForMake(ICoreObject block)
    {
      // needed for compiling from ESaveHook
      this.target = block.GetTarget();

      // Only when the interface changed since the last recorded timestamp are all blocks using it
      // flagged for an interface compile.
      if (this.AddDependentBodiesToMake(block))
      {
        // mark all blocks that use this one via block interface
        foreach (ICoreObject dependentBlock in InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(block, false, true, false, false))
        {
          dependentBlock.SetMakeLevel(MakeLevel.NeedsCompileInterface, true);
        }
      }
    }

    private bool AddDependentBodiesToMake(ICoreObject block, bool markAlways = false)
    {
      // ====== 1) mark blocks with NeedsCheckIdent or NeedsMake==RECYCLE if this one has changed

      BlockClass bt = block.GetBlockType();
      // OBs cannot be referenced, so nothing depends on them and no marking happens.
      if (bt == BlockClass.OB)
      {
        return false; // Nothing to do for OB (not for RECYCLE)
      }

      // Unless markAlways is set, referencable block types first place their referencing blocks
      // into the interface compile order.
      if (!markAlways && MakeUtil.CanBeReferenced(bt))
      {
        this.MarkBlocksReferencing(block); // inverse mapping needed - who uses this interface?
      }

      // ====== 2) return if interface did not change since last compile

      IGenericAttributeSet expandoData = block.GetIECPLExpandoData();
      DateTime lastInterfaceModified = expandoData.GetAttribute("LastInterfaceModified", new DateTime());
      ITimestampData timestampData = block.GetAttributeSet<ITimestampData>();
      // An interface unchanged since the last recorded timestamp, on a block neither renumbered
      // nor renamed, needs no marking and reports false.
      if (lastInterfaceModified == timestampData.InterfaceModified && !MakeUtil.IsBlockRenumberedOrRenamed(block))
      {
        return false;
      }

      // ====== 3) Mark blocks (set NeedsMake...)

      // if tagbased-inverse mapping needed for plc tag: who uses my plc-tag ...
      {
        // -> idb/instance - set NeedsMake - even if VPLC Compile is not being run
        foreach (ICoreObject usingBlock in this.XRefViaIdents.DetermineUsagesOfBlock(block))
        {
          // Users without make data are normally skipped; only for data blocks, and without
          // markAlways, does a supervision container stand in with its assigned supervision FB, if
          // present.
          IMakeData usingMakeData = usingBlock.TryGetAttributeSet<IMakeData>();
          if (usingMakeData == null)
          {
            if (bt != BlockClass.DB || markAlways)
            {
              continue;
            }

            if (usingBlock.IsExactTypeOf(BlockInstSupervisionContainerData.TypeId))
            {
              ICoreObject sup = usingBlock.GetBlockInstSupervisionContainer()?.AssignedSupervisionFbCoreObject;
              if (sup != null && !sup.IsTRef && !sup.IsDeleted)
              {
                usingMakeData = sup.TryGetAttributeSet<IMakeData>();
              }
            }

            // Library elements are never marked for a make from here.
            if (usingMakeData == null || usingMakeData.CoreObject.HasMakeLevel(MakeLevel.IsLibraryElement))
            {
              continue;
            }
          }

          // With markAlways, or when AddToBodiesToMake reports true, the user's make level gets
          // NeedsMake.
          if (markAlways || this.AddToBodiesToMake(usingMakeData.CoreObject))
          {
            usingMakeData.Level |= MakeLevel.NeedsMake;
          }
        }
      }

      // For a user data type, every code block using a tag of one of its clones is marked in the
      // same way.
      if (block.IsUserTypeData())
      {
        // also anonymous local clone UDTs need recompile if interface has changed
        foreach (ICoreObject udtClone in block.EnumerateLinkedObjects(UserTypeData.DataTypeRefInverse, false))
        {
          foreach (ICoreObject usingBlock in this.XRefViaIdents.DetermineUsagesOfPlcTag(udtClone))
          {
            if (usingBlock.IsCodeBlockData())
            {
              if (markAlways || this.AddToBodiesToMake(usingBlock))
              {
                usingBlock.SetMakeLevel(MakeLevel.NeedsMake, true);
              }
            }
          }
        }
      }

      // ====== 4) Also mark unconnected generated blocks when the interface of a related (base) block is being compiled

      if (this.makeContext != null)
      {
        // Generators may mark unconnected generated blocks for the changed interface; this step is
        // skipped when no make context exists.
        Compilable mi = this.makeContext.GetCompilable(block);
        this.makeContext.ForAllGenerators(g => g.MarkBlocksAfterInterfaceChange(mi));
      }

      // The current interface timestamp is recorded so the next call sees the interface as
      // unchanged.
      expandoData.SetAttribute("LastInterfaceModified", timestampData.InterfaceModified);
      return true;
    }

    private void AddLibCodeBlockDependentBodiesToMake(ICoreObject libElement)
    {
      // A library element without a linked proxy has no users to mark.
      ICoreObject proxy = libElement.GetLinkedObject(CoreObject.IsDerivedFrom);
      if (proxy == null)
      {
        return;
      }

      // this lib elem is changed
      // check user data types of a lib code block interface and mark all user blocks to rebuild
      foreach (ICoreObject usingBlock in this.XRefViaIdents.DetermineUsagesOfInstructionProxy(proxy))
      {
        IMakeData usingMakeData = usingBlock.TryGetAttributeSet<IMakeData>();
        if (usingMakeData == null)
        {
          continue;
        }

        MakeLevel makeLevel = usingMakeData.Level;
        // Users already marked for a make are skipped; the rest are marked and added to the bodies
        // only when they really use this library element.
        if (makeLevel.Has(MakeLevel.NeedsMake))
        {
          continue;
        }

        if (PLCLibraryUtilities.IsLibElementUsedByBlock(usingBlock, libElement))
        {
          usingMakeData.Level |= MakeLevel.NeedsMake;
          this.bodiesToMake.Add(usingBlock);
        }
      }
    }

    private bool AdaptInterfaceToEnvironmentSpecialBlocks(IBlockInternal block, out bool isKnowHowProtectionActive)
    {
      // The error flag is reset for every block, so it only reflects the block being compiled now.
      this.generatedInterfaceHasError = false;
      isKnowHowProtectionActive = false;
      if (block == null)
      {
        return false;
      }

      // Only know-how protected blocks are handled; a true result means the normal interface build
      // is skipped.
      if (this.AdaptInterfaceOfKhpBlocks(block))
      {
        isKnowHowProtectionActive = true;
        return true;
      }

      return false;
    }

    private void GenerateBlockInterfaceForSpecialLanguages(IBlockInternal block, bool isCompiled)
    {
      // Blocks that were up to date before the interface compile get no generated interface.
      if (isCompiled)
      {
        return;
      }

      if (block == null)
      {
        return;
      }

      // Interfaces are generated only for supported blocks in Graph, SPL or DGMhp that have a
      // compiler extension.
      switch (block.Language)
      {
        case ProgrammingLanguage.Graph:
        case ProgrammingLanguage.SPL:
        case ProgrammingLanguage.DGMhp:
        {
          if (!block.ObjectState.IsSupported)
          {
            return;
          }

          ICompilableCompilerExtension blockCompiler = InternalUtilities.GetLanguageService<IIECPLBlockCompiler>(block) as ICompilableCompilerExtension;
          if (blockCompiler == null)
          {
            return;
          }

          using (block.ReplaceFeedbackContext(this.Log.GetIecplFeedbackContext()))
          {
            MakeState result = blockCompiler.GenerateBlockInterface(this.makeContext);
            // A result of Fail or above counts as an error and keeps the interface flagged in
            // InterfaceCompileFinished.
            this.generatedInterfaceHasError = result >= MakeState.Fail;
          }

          return;
        }
      }
    }

    internal static bool IgnoreSystemKhpBlock(IBlockInternal block, ProtectionMode protectionMode)
    {
      if (block == null)
      {
        throw new ArgumentNullException(nameof(block));
      }

      // The value is null when the block does not implement IObjectState, and then counts as not
      // optimized.
      bool? isOptimized = (block as IObjectState)?.ProtectionLevel == ProtectionLevel.Optimized;

      // Only access-protected blocks of a kind other than SFB whose protection level is not
      // optimized can be ignored.
      bool ignoreProtectedSystemBlock =
 (protectionMode == ProtectionMode.AccessProtection) &&
        (block.Kind != BlockKind.SFB) &&
        (isOptimized != true); // access to S7 protected blocks can be ignored if block level protection has "optimized" settings

      return ignoreProtectedSystemBlock;
    }

    private bool AdaptInterfaceOfKhpBlocks(IBlockInternal block)
    {
      ProtectionMode prot = block.CoreObject.GetCoreAttributes().Protection;
      // Blocks below know-how protection fall back to the normal interface build.
      if (prot < ProtectionMode.KnowHowProtection)
      {
        return false;
      }

      bool isProtectedSystemBlockCandiate = block.Language == ProgrammingLanguage.ProtectedSystemBlock;

      // An ignorable protected block that is not a protected system block is queued for the binary
      // check and added to the bodies.
      if (IgnoreSystemKhpBlock(block, prot)
          && !isProtectedSystemBlockCandiate)
      {
        if (!this.systemKhpToCheck.Contains(block.CoreObject))
        {
          this.systemKhpToCheck.Add(block.CoreObject);
        }

        this.bodiesToMake?.Add(block.CoreObject);
        return true;
      }

      // A locked protected block is never compiled through its interface; unsupported or rejected
      // blocks stop here, and the others have their interface patched.
      var protectedBlock = InternalUtilities.GetLanguageService<IIecplObjectProtection>(block);
      if (protectedBlock != null && !protectedBlock.IsUnlocked)
      {
        if (!block.ObjectState.IsSupported)
        {
          return true;
        }

        if (!this.CheckProtectedBlockForCompile(block))
        {
          return true;
        }

        // patch "interface" of KHP block (mostly just memory requirements) and memorize whether this block needs compilation
        Func<bool> action = BlockPatcher.TryAdaptInterface(block, this.MakeContext);
        // A patch that needs finishing stores its action once and is removed from the bodies;
        // without an action the block is compiled as a body.
        if (action != null)
        {
          if (!this.khpToMake.ContainsKey(block))
          {
            this.khpToMake.Add(block, action);
          }

          this.bodiesToMake?.Remove(block.CoreObject);
        }
        else
        {
          this.bodiesToMake?.Add(block.CoreObject);
        }

        return true;
      }

      // handle memory offsets of new empty functions inclusive interface hash generation for unprotected variables in the interface part
      if (MakeUtilities.IsS7ObjectProtectedOutOfDate(block))
      {
        block.BlockInterface.ResetOffsets();
      }

      return false;
    }

    /// <summary>
    /// Stops compile and backups old fingerprint if compile is not possible.
    /// </summary>
    /// <param name="block">
    /// The block.
    /// </param>
    /// <returns>True when compilable false when not</returns>
    private bool CheckProtectedBlockForCompile(IBlockInternal block)
    {
      // further (but simple) check whether no compilation is possible due to missing protected blocks, adding to BRIVOBEX, etc.
      if (block is ICodeBlock && !BlockPatcher.CheckBlockIsCompiled(block))
      {
        // The checks run in order and the first failure logs its reason and rejects the block.
        this.Log.Log("BL_COMPILE_NOT_POSSIBLE_KHP2");
        return false;
      }

      if (!UserKHPPlusBlockCompiler.ValidateBlockSecurity(block))
      {
        this.Log.Log("BL_LOADABLE_BINARY_INCOMPATIPLE");
        return false;
      }

      if (block is IPlusCodeBlock plusCodeBlock)
      {
        // check if version specific binary is up to date
        if (this.BlockCompileSupport.NeedCompileDueToBinding(plusCodeBlock))
        {
          this.Log.Log("BL_COMPILE_NOT_POSSIBLE_KHP2");
          return false;
        }
      }

      // A block protected with a key of a different family cannot be compiled here.
      if (!ProtectedBlockCompilerBase.CheckFamilyKeyProtectedBlockForCompile(block, this.BlockCompileSupport))
      {
        this.Log.Log("BL_COMPILE_NOT_POSSIBLE_KHP_DIFFERENT_FAMILY");
        return false;
      }

      // KHP table patching cannot handle renumbering, force Compiler Run.
      if (this.BlockCanNotBeAdaptedForNumberChanged(block))
      {
        // Renumbering that the patch table cannot handle is logged with the old and new numbers,
        // and the block is collected so its body is dropped later.
        this.Log.Log("BL_KHP_NUMCHANGED_COMPILE", block.Name, block.GetExpandoDataRaw<int>(previousBlockNumber, -1), block.Number);
        this.Log.Log("BL_COMPILE_NOT_POSSIBLE_KHP2");
        this.khpBlocksCheckedInvalid.Add(block.CoreObject);
        return false;
      }

      // print a message if the compile forces an extension memory reorganisation
      if (this.Selection.ResetExtensionMemory && block.BlockInterface.IsExtensionMemoryUsed)
      {
        // A requested reset of extension memory is only announced for blocks that use it.
        this.Log.Log("BL_COMPILE_NO_MEMORY_RESET");
      }

      return true;
    }

    private bool BlockCanNotBeAdaptedForNumberChanged(IIECPLObject block)
    {
      // Only blocks with the binaries flag are checked for renumbering.
      if (!block.CoreObject.HasMakeLevel(MakeLevel.AreBinariesUpToDate))
      {
        return false;
      }

      // Without a stored previous number the default is -1, so any real number differs; a stored 5
      // and a current 7 lead to the operand scan.
      int previousNumber = block.GetExpandoDataRaw<int>(previousBlockNumber, -1);
      if (block.Number == previousNumber)
      {
        return false;
      }

      // renumbering detected.  Need to see what is the case
      using (block.IdentManager.Register(IdentManagerRegisterMode.AbsoluteAccess))
      {
        IEnumerable<IIdent> blockOperands = block.IdentManager.GetIdentsByType(typeof(ICodeBlockOperand));
        foreach (ICodeBlockOperand codeBlockOperand in blockOperands)
        {
          // The first operand whose symbol information was requested decides: the block cannot be
          // patched if that operand has an absolute access location.
          if (codeBlockOperand.SymbolInformationPathRequested > 0 || codeBlockOperand.SymbolInformationRequested > 0)
          {
            return codeBlockOperand.Locations.Any(xRef => xRef.AccessKind == CrossRefAccessKind.Absolute);
          }
        }
      }

      return false;
    }

    private void PerformKhpBlocksCheckedInvalid(ICollection<Compilable> bodiesToMake)
    {
      // Each rejected block gets its interface flag set and leaves the bodies; any rejection sets
      // the compile result to an error.
      foreach (ICoreObject block in this.khpBlocksCheckedInvalid)
      {
        block.SetMakeInterface(true);
        if (bodiesToMake != null)
        {
          bodiesToMake.Remove(this.makeContext.GetCompilable(block));
        }
      }

      if (this.khpBlocksCheckedInvalid.Any())
      {
        this.makeContext.SetCompileResultToError();
      }

      this.khpBlocksCheckedInvalid.Clear();
    }

    private void PerformAdaptionOfLibraryBlocks(ICollection<Compilable> bodiesToMake)
    {
      // Each block that failed its library check is logged at its interface, fails its make level,
      // leaves the bodies and is marked for a forced make.
      foreach (ICoreObject block in this.blocksWithNonCompatibleChange)
      {
        this.makeContext.SetCurrentItem(block.GetIECPLObject());
        IBLBlockInterfaceInternal blockInterface = BlockInterfaceUtility.GetBlockInterface<IBLBlockInterfaceInternal>(block);
        MessageCellParameters location = new MessageCellParameters(blockInterface.GetLocationNavigatorForBlockInterface(), null);
        this.makeContext.Log.Log("BL_CONTAINS_NONCOMPATIBLE_CHANGE", location);
        this.makeContext.ResetMakeLevel(MakeState.Fail);

        if (bodiesToMake != null)
        {
          bodiesToMake.Remove(this.makeContext.GetCompilable(block));
        }

        block.SetMakeLevel(MakeLevel.NeedsMake | MakeLevel.NeedsCompileInterface | MakeLevel.ForceMake, true);
      }

      // Any such block sets the compile result to an error before the list is cleared.
      if (this.blocksWithNonCompatibleChange.Any())
      {
        this.makeContext.SetCompileResultToError();
      }

      this.blocksWithNonCompatibleChange.Clear();
      this.makeContext.SetCurrentItem(null);
    }

    private void PerformSecondStepOfAdaptingKhpBlocks(ICollection<Compilable> bodiesToMake)
    {
      // isMaking turns false as soon as any protected block fails, and then sets the compile
      // result to an error at the end.
      bool isMaking = true;

      foreach (KeyValuePair<IIECPLObject, Func<bool>> khpToMake in this.khpToMake)
      {
        IIECPLObject iecObject = khpToMake.Key;
        this.makeContext.SetCurrentItem(iecObject);
        this.Log.ResetMessagesOnSecondCompile(iecObject);

        bool currentBlock;

        // A protected block without its virtual PLC binary fails without running its adaptation
        // action.
        if (this.CheckIfVPlcBinaryMissingOnVPlc(khpToMake.Key))
        {
          currentBlock = isMaking = false; // compiling for a virtual PLC is not possible with the binary missing
        }
        else
        {
          Func<bool> action = khpToMake.Value;
          // The adaptation action's result decides whether the block succeeded.
          isMaking &= (currentBlock = action.Invoke());
        }

        this.MakeContext.LogMissingVPlcSupportForProtectedBlock();
        this.MakeContext.LogMissingSimulationSupportForProtectedBlock();

        // Each block's make level and fingerprints follow its own result, and the block always
        // leaves the bodies.
        this.makeContext.ResetMakeLevel(currentBlock ? MakeState.Succeeded : MakeState.Fail);

        MakeUtil.CalculateFingerprints(iecObject, currentBlock);

        if (bodiesToMake != null)
        {
          bodiesToMake.Remove(this.makeContext.GetCompilable(iecObject.CoreObject));
        }

        if (!currentBlock)
        {
          // A failed block is marked for a forced make of body and interface.
          iecObject.CoreObject.SetMakeLevel(MakeLevel.NeedsMake | MakeLevel.NeedsCompileInterface | MakeLevel.ForceMake, true);
        }
      }

      // Ignored protected blocks are only checked for a missing virtual PLC binary; a missing one
      // fails the block, marks it for a forced make and removes it from the bodies.
      foreach (ICoreObject coreObject in this.systemKhpToCheck)
      {
        IIECPLObject block = coreObject.GetIECPLObject();
        this.makeContext.SetCurrentItem(block);
        this.Log.ResetMessagesOnSecondCompile(block);

        if (this.CheckIfVPlcBinaryMissingOnVPlc(block))
        {
          isMaking = false;
          this.makeContext.ResetMakeLevel(MakeState.Fail);
          coreObject.SetMakeLevel(MakeLevel.NeedsMake | MakeLevel.NeedsCompileInterface | MakeLevel.ForceMake, true);

          if (bodiesToMake != null)
          {
            bodiesToMake.Remove(this.makeContext.GetCompilable(coreObject));
          }
        }

        this.MakeContext.LogMissingVPlcSupportForProtectedBlock();
        this.MakeContext.LogMissingSimulationSupportForProtectedBlock();
      }

      // Both collections are emptied so a later preparation starts without them.
      this.khpToMake.Clear();
      this.systemKhpToCheck.Clear();

      if (!isMaking)
      {
        this.makeContext.SetCompileResultToError();
      }

      this.makeContext.SetCurrentItem(null);
    }

    private bool IsInSelection(ICoreObject block)
    {
      // No filter means every block is in the selection.
      return this.SelectionFilter == null || this.SelectionFilter.Contains(block);
    }

    private bool IsInSelectionForInterfaceCompile(ICoreObject block)
    {
      // At Software scope and above, or without a filter, the interface selection equals the plain
      // one.
      if (this.SelectionFilter == null || this.Selection.Scope >= MakeScope.Software)
      {
        return this.IsInSelection(block);
      }

      if (this.selectionFilterInterface == null)
      {
        // The widened set is built once with room for four times the filter's size and then
        // queried on every later call.
        this.selectionFilterInterface = new PEHashSet<ICoreObject>(this.SelectionFilter.Count * 4);
        this.selectionFilterInterface.AddRange(this.SelectionFilter);
        foreach (ICoreObject selectedBlock in this.SelectionFilter)
        {
          this.AddToSelectionForInterfaceCompile(selectedBlock);
        }
      }

      return this.selectionFilterInterface.Contains(block);
    }

    private void AddToSelectionForInterfaceCompile(ICoreObject block)
    {
      // Adds every block used in the interface recursively; a block already in the set is not
      // visited again, and library elements are added without descending into them.
      foreach (ICoreObject usedBlockInterface in InterfaceModelHelper.EnumerateBlocksUsedInBlockInterface(block, false, true, true))
      {
        if (this.selectionFilterInterface.Add(usedBlockInterface))
        {
          if (!usedBlockInterface.IsLibElement())
          {
            this.AddToSelectionForInterfaceCompile(usedBlockInterface);
          }
        }
      }
    }

    private ICollection<Compilable> PrepareBodyCollection(
      ICollection<Compilable> bodiesToMake,
      string traceInfo)
    {
      // A rebuild up to Software scope without a filter of its own takes the selection's filter.
      if (this.SelectionFilter == null && this.Selection.Rebuild && this.Selection.Scope <= MakeScope.Software)
      {
        this.SelectionFilter = this.Selection.SelectionFilter;
      }

      if (this.SelectionFilter != null)
      {
        // Only bodies in the filter remain; the first user data type kept is recorded for the
        // folder message cell when none was found before.
        List<Compilable> filteredBodies = new List<Compilable>(this.SelectionFilter.Count);
        foreach (Compilable mi in bodiesToMake)
        {
          ICoreObject block = mi.CoreObject;
          if (this.SelectionFilter.Contains(block))
          {
            filteredBodies.Add(mi);
            if (this.generateMsgCellForUdtFolder == null && block.IsUserTypeData())
            {
              this.generateMsgCellForUdtFolder = block;
            }
          }
        }

        bodiesToMake = filteredBodies;
        // The filter is cleared after use so later steps do not filter again.
        this.SelectionFilter = null;
      }

      this.CreateUdtFolderMessageCell();
      return bodiesToMake;
    }

    private void CreateUdtFolderMessageCell()
    {
      // The message cell is created only when a user data type was found.
      if (this.generateMsgCellForUdtFolder == null)
      {
        return;
      }

      this.Log.CreateUdtFolderMsgCell();
    }
    #endregion Block interface compile helper
    #region A KHP-related constants
    // temporarily save block number after 2nd Deltacompile sequence
    // this information is used to decide KHP compile makes sense
    const string previousBlockNumber = "PreviousBlockNumber";
    #endregion A KHP-related constants

    #region intern/protected class
    /// <summary>
    /// Carries the outcome of a preparation pass: either just a state that stops the run, or the
    /// bodies, counts and duplicates needed for the body compile and the post-compile checks.
    /// </summary>
    private sealed class PreparationResult
    {
      public MakeState MakeState
      {
        get;
      }

      public ICollection<Compilable> BodiesToMake
      {
        get;
      }

      public BlockTypeCounter BlockTypeCounter
      {
        get;
      }

      public List<ICoreObject> UnresolvedDuplicates
      {
        get;
      }

      /// <summary>
      /// Amount of make-able order numbers (to drive progress).
      /// </summary>
      public int MakeItemCount
      {
        get;
      }

      private List<Compilable> BlocksUsingPDiagFBinInterface
      {
        get;
      }

      /// <summary>
      /// The state-only form leaves bodies, counter and duplicates null; MakeMultipleBlocks uses it
      /// only when the state is not Nothing.
      /// </summary>
      public PreparationResult(MakeState state)
      {
        this.MakeState = state;
      }

      /// <summary>
      /// The full form always has the state Nothing, which lets MakeMultipleBlocks go on to compile
      /// the bodies.
      /// </summary>
      public PreparationResult(MakeDataCollector collector, ICollection<Compilable> bodiesToMake, int makeItemCount)
      {
        this.MakeState = MakeState.Nothing;
        this.BlockTypeCounter = collector.BlockTypeCounter;
        this.UnresolvedDuplicates = collector.GetUnresolvedDuplicates();
        this.BlocksUsingPDiagFBinInterface = collector.BlocksUsingPDiagFBinInterface;
        this.BodiesToMake = bodiesToMake;
        this.MakeItemCount = makeItemCount;
      }

      /// <summary>
      /// In rare cases it's necessary to run two or more compiles.
      /// </summary>
      /// <returns>The next compiler run required.</returns>
      public MakeState FinalCompileStep()
      {
        // Without blocks recorded by the collector no further sequence is needed.
        if (this.BlocksUsingPDiagFBinInterface == null)
        {
          return MakeState.Nothing; // nothing else has to be done
        }

        foreach (Compilable compilable in this.BlocksUsingPDiagFBinInterface)
        {
          IIECPLObject iecObject = compilable.GetIECPLObject();
          // Each such block has its make-interface flag cleared, and another sequence is requested
          // so the second run compiles them again.
          iecObject.BuildInfo.SetMakeInterface(false);
        }

        return MakeState.AdditionalSequenceNecessary;
      }
    }
    #endregion
  }
}
