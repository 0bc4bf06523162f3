/*
 * Adapts the base block consistency service to the ICompile call sequence. Init stores the compile
 * data and message path factory, passes the selection and data to the base Init, and, if a
 * failsafe program exists, takes failsafe-language blocks out of the "S7BLOCK" compile data so the
 * standard compile skips them. ICompile.Compile raises a compile-started event, stops with
 * RightsNotSufficent when the base access-right flag is set, and otherwise runs the override. The
 * override acts on the program's compile state: it tidies the system folder, recreates missing
 * blocks, updates the system library and deletes compiler blocks. Init must run before Compile,
 * because Compile dereferences both stored fields.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Extension;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using System.Collections.Generic;
using ICompile = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompile;
using ICompileCommonData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData;
using ICompileData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileData;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal class F_BlockConsistencyServiceRun1 : F_BlockConsistencyService, ICompile, IF_BlockConsistencyServiceRun1
  {
    /// <summary>
    /// Set in Init and cleared in Dispose; Compile reads its Device to find the message cell, so a
    /// Compile after Dispose would dereference null.
    /// </summary>
    private ICompileCommonData m_CompileCommonData;
    /// <summary>
    /// Set in Init and never cleared; used for the parent message cell and for logging recreated
    /// blocks.
    /// </summary>
    private IMessagePathFactory m_MessagePathFactory;

    public F_BlockConsistencyServiceRun1(
      IBlockConsistencyServiceDependencies dependencies)
      : base(dependencies)
    {
    }

    void ICompile.Dispose(int id)
    {
      m_CompileCommonData = (ICompileCommonData) null;
      Dispose();
    }

    /// <summary>
    /// Always 0; with CanCalculateTotalCompileSize returning true, this step reports a computable
    /// size of zero.
    /// </summary>
    long ICompile.CalculateTotalCompileSize(int id)
    {
      return 0;
    }

    bool ICompile.CanCalculateTotalCompileSize(int id)
    {
      return true;
    }

    CompileReturnValue ICompile.Compile(int id)
    {
      // The event is raised before the rights check, so listeners are notified even when the step
      // ends with RightsNotSufficent.
      FireCompileStartedEvent();
      if (m_CancelCompileStepDueToMissingAccessRight)
        return CompileReturnValue.RightsNotSufficent;
      return Compile(id, m_MessagePathFactory.GetMessageCell((Siemens.Automation.Basics.Browsing.IBrowsable) m_CompileCommonData.Device));
    }

    void ICompile.Init(
      int id,
      ICommand command,
      IMessagePathFactory messagePathFactory,
      IDomainServiceProcessState domainServiceProcessState,
      ICompileData compileData,
      ICompileCommonData compileCommonData)
    {
      m_CompileCommonData = compileCommonData;
      m_MessagePathFactory = messagePathFactory;
      // A null compileData leaves SelectedCompileObjects as it was; the base Init still receives
      // the null.
      if (compileData != null)
        SelectedCompileObjects = compileData.SelectedObjectsToCompile;
      Init(id, domainServiceProcessState, command, compileData, compileCommonData);
      IFailsafeProgram program;
      GetFailsafeProgram(id, out program);
      // Blocks are removed from the standard compile only when a failsafe program exists.
      if (program == null)
        return;
      RemoveBlocksFromStandardCompile();
    }

    protected override CompileReturnValue Compile(
      int id,
      IMessageCell parentMessageCell)
    {
      IFailsafeProgram program;
      GetFailsafeProgram(id, out program);
      // The default covers programs that are not FProgram: their state stays SoftwareChanged, the
      // whole block is skipped and the result is Ok.
      FailsafeCompileState failsafeCompileState = FailsafeCompileState.SoftwareChanged;
      if (program != null)
      {
        FProgram fprogram = program as FProgram;
        if (fprogram != (FProgram) null)
          failsafeCompileState = fprogram.CompileState;
        if (failsafeCompileState != FailsafeCompileState.SoftwareChanged)
        {
          // Only SoftwareAndInterfaceChanged clears unused elements of "SafetyResourcesFolder"
          // under the program's controller target.
          if (failsafeCompileState == FailsafeCompileState.SoftwareAndInterfaceChanged)
            BlockConsistencyServiceDependencies.IecplSystemfolderService.DeleteUnusedSystemfolderElements(((IFObject) program.GetControllerTarget()).ExtractEncapsulatedCoreObject(), "SafetyResourcesFolder");
          IFailsafeBlockTable failsafeBlockTable = (IFailsafeBlockTable) null;
          // SignatureChanged skips block recreation and the library update; the other
          // non-SoftwareChanged states go through both.
          if (failsafeCompileState != FailsafeCompileState.SignatureChanged)
          {
            List<MessageCellParameters> missingBlocks = RecreateMissingBlocks(true);
            foreach (MessageCellParameters parameter in missingBlocks)
              m_MessagePathFactory.FeedbackContext.Log("FeedbackFCompiler", FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.FB_CompileRecreateMissingObject), DisplayStrategy.Default, parameter, (string[]) null, parentMessageCell);
            // Each recreated block gets its own feedback entry first; any nonzero count returns
            // Error before the library update. For example, two missing blocks give two messages
            // and then Error.
            if (missingBlocks.Count > 0)
              return CompileReturnValue.Error;
            CompileFactory.CreateSysLibUpdater(program).Update();
          }
          if (ProgressBar != null)
            ProgressBar.ActionInfo = FeedbackMessageMap.Default.GetFeedbackMessage(FeedbackMessage.FB_Header_SoftwareInterface).ToString();
          if (failsafeCompileState == FailsafeCompileState.SoftwareAndInterfaceChanged)
            DeleteAllCompilerBlocks(failsafeBlockTable);
        }
      }
      // Also reached when no failsafe program exists.
      return CompileReturnValue.Ok;
    }

    /// <summary>
    /// Edits the "S7BLOCK" compile data in place, removing each matching block from both the full
    /// and the selected object lists.
    /// </summary>
    private void RemoveBlocksFromStandardCompile()
    {
      if (m_CompileCommonData == null)
        return;
      ICompileData compileData = m_CompileCommonData.GetCompileData("S7BLOCK");
      if (compileData == null)
        return;
      foreach (Siemens.Automation.ObjectFrame.ICoreObject blocks2RemoveFromStandardCompile in GetBlocks2RemoveFromStandardCompile(compileData))
      {
        compileData.ObjectsToCompile.Remove(blocks2RemoveFromStandardCompile);
        compileData.SelectedObjectsToCompile.Remove(blocks2RemoveFromStandardCompile);
      }
    }

    private IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> GetBlocks2RemoveFromStandardCompile(
      ICompileData iecplCompileData)
    {
      // The matches are gathered into a separate list, so RemoveBlocksFromStandardCompile can
      // remove from ObjectsToCompile without changing the collection while it is being enumerated.
      List<Siemens.Automation.ObjectFrame.ICoreObject> source = new List<Siemens.Automation.ObjectFrame.ICoreObject>();
      if (iecplCompileData != null)
      {
        foreach (Siemens.Automation.ObjectFrame.ICoreObject objectsToCompile in iecplCompileData.ObjectsToCompile)
        {
          if (IsBlock2RemoveFromStandardCompile(objectsToCompile, BlockConsistencyServiceDependencies.FailsafeKnowHowFactory.FailsafeKnowHow))
            source.Add(objectsToCompile);
        }
      }
      return (IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject>) source;
    }

    /// <summary>
    /// SPLScalableFail and SPLStandardFail blocks are always removed. PLCOpen_FBDF blocks are
    /// removed only when their type is FailsafeBlockLibrary, Communication or StandardBlockLibrary.
    /// Any other language, or an object that cannot be created as IOfflineBlockBase, stays in the
    /// standard compile.
    /// </summary>
    private bool IsBlock2RemoveFromStandardCompile(
      Siemens.Automation.ObjectFrame.ICoreObject blkCore,
      IFailsafeKnowHow knowHow)
    {
      bool removeFromStandardCompile = false;
      IOfflineBlockBase result;
      if (FailsafeObjectFactory.TryCreate<IOfflineBlockBase>(blkCore, out result) && result != null)
      {
        if (result.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.SPLScalableFail || result.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.SPLStandardFail)
          removeFromStandardCompile = true;
        else if (result.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.PLCOpen_FBDF)
        {
          FailsafeBlockType s7FblkType = knowHow.GetS7FBlkType(blkCore);
          if (s7FblkType == FailsafeBlockType.FailsafeBlockLibrary || s7FblkType == FailsafeBlockType.Communication || s7FblkType == FailsafeBlockType.StandardBlockLibrary)
            removeFromStandardCompile = true;
        }
      }
      return removeFromStandardCompile;
    }

    private void FireCompileStartedEvent()
    {
      IFCpu cpuFromSelectedObjects = GetCpuFromSelectedObjects();
      // No event is raised when no CPU is found among the selected objects.
      if (cpuFromSelectedObjects == null)
        return;
      CompileNotificationTrigger.OnCompileStarted(cpuFromSelectedObjects);
    }
  }
}
