/*
 * Brings the calls and instance references inside one block up to date with the blocks and types
 * they point to. Both public entry points register with the ident manager, open a transaction and
 * tell the unit compilers before work starts, in that order; disposal undoes these in reverse.
 * Each then adapts stale idents into compile-unit source, rewrites calls through an
 * UpdateAllCallsStructure and, when the structure collected instances, updates instance types. The
 * editing path first refreshes invalid instance idents and tracks modified compile units. The make
 * path returns a feedback message instead of logging it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLRegEx;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.UpdateAllCalls
{
  internal sealed class UpdateAllCallsForBlock
  {
    private readonly IBlock m_Block;
    private readonly ICompileUnitCollection m_CompileUnits;
    private readonly IIdentManager m_IdentManager;
    private readonly IFeedbackContext m_FeedbackContext;

    /// <summary>
    /// Each optional dependency left null falls back to the one the block itself provides. Only the
    /// block is required.
    /// </summary>
    public UpdateAllCallsForBlock(IBlock block, ICompileUnitCollection compileUnits = null, IIdentManager identManager = null, IFeedbackContext feedbackContext = null)
    {
      if (block == null)
        throw new ArgumentNullException(nameof (block));
      this.m_Block = block;
      this.m_CompileUnits = compileUnits ?? block.CompileUnits;
      this.m_IdentManager = identManager ?? (IIdentManager) block.IdentManager;
      this.m_FeedbackContext = feedbackContext ?? block.FeedbackContext;
    }

    private IBlock Block
    {
      get
      {
        return this.m_Block;
      }
    }

    private ICompileUnitCollection CompileUnits
    {
      get
      {
        return this.m_CompileUnits;
      }
    }

    private IIdentManager IdentManager
    {
      get
      {
        return this.m_IdentManager;
      }
    }

    private IFeedbackContext FeedbackContext
    {
      get
      {
        return this.m_FeedbackContext;
      }
    }

    /// <summary>
    /// Builds one message whose three parameters are, in order, the interface-access, DB-block and
    /// global-access counts. A null counter or null list counts as 0, so a counter with 2 interface
    /// accesses and nothing else gives {2, 0, 0}.
    /// </summary>
    private IMessageCell[] GenerateUserMessageForUpdateInstance(UpdatedInstancesCount counter)
    {
      return new IMessageCell[1]
      {
        this.Block.PLC.Services.Feedback.CreateMessageCell("FeedbackBlocklogic", "BL_UPDATED_INSTANCE_TYPES", (MultiLanguageString) null, new MessageCellParameters((ILocationNavigator) null, new object[3]
        {
          (object) (int) ((int?) counter?.InterfaceAccesses?.Count ?? 0),
          (object) (int) ((int?) counter?.DBBlocks?.Count ?? 0),
          (object) (int) ((int?) counter?.GlobalAccesses?.Count ?? 0)
        }))
      };
    }

    /// <summary>
    /// Returns without touching the block when the check finds nothing. Otherwise it resets the
    /// AutoReload timestamp to DateTime.MinValue and applies the adapted operands. They are grouped
    /// by compile-unit RefID.
    /// </summary>
    private void CheckAdaptIdentsAndUpdateSource(IList<int> modifiedCompileUnit)
    {
      IList<IdentCheckResult> identCheckResults = this.IdentManager.CheckIdents();
      if (identCheckResults.Count <= 0)
        return;
      this.Block.TimeStamps.Set(TimestampType.AutoReload, DateTime.MinValue);
      IDictionary<int, List<OperandUpdateInfo>> source = this.IdentManager.AdaptIdents(identCheckResults);
      List<OperandUpdateInfo> operandUpdateInfoList;
      // Entries under key 0 belong to the block interface rather than to any compile unit.
      if (source.TryGetValue(0, out operandUpdateInfoList))
        this.Block.BlockInterface.AdaptIdents(operandUpdateInfoList);
      foreach (ICompileUnit compileUnit in (IEnumerable<ICompileUnit>) this.CompileUnits)
      {
        if (source.TryGetValue(compileUnit.RefID, out operandUpdateInfoList))
        {
          compileUnit.Update(operandUpdateInfoList.ToArray());
          // A RefID is added only once, and only when the caller passes a list; the make path
          // passes null.
          if (modifiedCompileUnit != null && !modifiedCompileUnit.Contains(compileUnit.RefID))
            modifiedCompileUnit.Add(compileUnit.RefID);
        }
      }
    }

    /// <summary>
    /// Compile units that supply no IUnitCompiler language service are dropped. The list is
    /// materialised so that the pre and post actions reach the same compilers.
    /// </summary>
    private IList<IUnitCompiler> GetListOfUnitCompilers()
    {
      return (IList<IUnitCompiler>) this.CompileUnits.Select<ICompileUnit, IUnitCompiler>((Func<ICompileUnit, IUnitCompiler>) (compileUnit => compileUnit.GetLanguageService(typeof (IUnitCompiler)) as IUnitCompiler)).Where<IUnitCompiler>((Func<IUnitCompiler, bool>) (unitCompiler => unitCompiler != null)).ToList<IUnitCompiler>();
    }

    /// <summary>
    /// Runs the pre action now on every compiler that implements it. The post action runs only when
    /// the returned object is disposed, so callers must wrap the work in a using block.
    /// </summary>
    private IDisposable InformUnitCompilerUpdateAllCallsAction()
    {
      IList<IUnitCompiler> listOfUnitCompilers = this.GetListOfUnitCompilers();
      foreach (IUnitCompiler unitCompiler in (IEnumerable<IUnitCompiler>) listOfUnitCompilers)
      {
        IUnitCompilerPreUpdateAllCallsAction compilerPreUpdateAllCallsAction = unitCompiler as IUnitCompilerPreUpdateAllCallsAction;
        if (compilerPreUpdateAllCallsAction != null)
          compilerPreUpdateAllCallsAction.Perform();
      }
      return OnDispose.Invoke((Action) (() =>
      {
        foreach (IUnitCompiler unitCompiler in (IEnumerable<IUnitCompiler>) listOfUnitCompilers)
        {
          IUnitCompilerPostUpdateAllCallsAction postUpdateAllCallsAction = unitCompiler as IUnitCompilerPostUpdateAllCallsAction;
          if (postUpdateAllCallsAction != null)
            postUpdateAllCallsAction.Perform();
        }
      }));
    }

    /// <summary>
    /// Every compile unit is visited, because the non-short-circuit &amp;= evaluates each call. The
    /// result is true only if every unit returned true, and an empty collection gives true. Units
    /// that report an illegal call signature change are recorded as modified.
    /// </summary>
    private bool UpdateAllCallsForAllCompileUnits(IList<int> modifiedCompileUnit, UpdateAllCallsStructure updateAllCallsStructure, CallUpdateType callUpdateType)
    {
      bool changeSourceOnly = true;
      foreach (ICompileUnit compileUnit in (IEnumerable<ICompileUnit>) this.CompileUnits)
      {
        bool foundIllegalCallChangeSignature;
        changeSourceOnly &= compileUnit.UpdateAllCalls(callUpdateType, (IUpdateAllCallsStructure) updateAllCallsStructure, out foundIllegalCallChangeSignature);
        if (foundIllegalCallChangeSignature && modifiedCompileUnit != null && !modifiedCompileUnit.Contains(compileUnit.RefID))
          modifiedCompileUnit.Add(compileUnit.RefID);
      }
      return changeSourceOnly;
    }

    private void LogUserMessageForUpdateInstance(IMessageCell[] messageCell)
    {
      // Nothing is logged when there are no messages or no feedback context.
      if (messageCell == null || messageCell.Length == 0 || this.FeedbackContext == null)
        return;
      foreach (IMessageCell message in messageCell)
        this.FeedbackContext.LogDirect(message.CollectFeedbackMessageClass, message.ServiceNumber, 0, message.Text, (MultiLanguageString) null, true, (ILocationNavigator) null);
    }

    /// <summary>
    /// Selects idents that are not valid and have at least one location whose NetId is among the
    /// given RefIDs with one of the listed access kinds. Invalid idents with only other access
    /// kinds, or only locations outside these units, are left out.
    /// </summary>
    private List<IIdent> GetInvalidInstanceIdentsInBlock(IList<int> cuRefIds)
    {
      return this.IdentManager.GetIdentsByType(typeof (IIdent)).Where<IIdent>((Func<IIdent, bool>) (ident =>
      {
        if (ident.IsValid())
          return false;
        foreach (CrossRefLocation crossRefLocation in ident.Locations.Where<CrossRefLocation>((Func<CrossRefLocation, bool>) (loc => cuRefIds.Contains(loc.NetId))))
        {
          switch (crossRefLocation.AccessKind)
          {
            case CrossRefAccessKind.WriteProperty:
            case CrossRefAccessKind.ReadProperty:
            case CrossRefAccessKind.BlockProtect:
            case CrossRefAccessKind.Structure:
            case CrossRefAccessKind.BlockRef:
            case CrossRefAccessKind.EnableOutput:
              return true;
          }
        }
        return false;
      })).ToList<IIdent>();
    }

    private static bool InstanceDBRequiresUpdate(IAufDBBlock aufDBBlock)
    {
      IDataBlock dataBlock = aufDBBlock.GetBlockBL() as IDataBlock;
      IIECPLObject iecplObject = dataBlock != null ? dataBlock.SourceObject : (IIECPLObject) null;
      // Update is needed only when the block resolves to a data block with a source object that is
      // not a UDT. The source's InterfaceModified timestamp must also differ from the data block's
      // own.
      if (iecplObject == null || iecplObject.Kind == BlockKind.Udt || iecplObject.TimeStamps.InterfaceModified == ((IIECPLObject) dataBlock).TimeStamps.InterfaceModified)
        return false;
      return true;
    }

    /// <summary>
    /// Refreshes invalid instance references before calls are rewritten, and records each refreshed
    /// item in the counter. The counter is required.
    /// </summary>
    private void UpdateCallInstancesUsedInBlockAndUpdateCompileUnits(IList<int> modifiedCompileUnit, UpdatedInstancesCount counter)
    {
      if (counter == null)
        throw new ArgumentNullException(nameof (counter));
      IList<int> compileUnitRefIds = (IList<int>) this.CompileUnits.Select<ICompileUnit, int>((Func<ICompileUnit, int>) (cu => cu.RefID)).ToList<int>();
      IList<IIdent> invalidInstanceIdentsInBlock = this.GetInvalidInstanceIdentsInBlock(compileUnitRefIds);
      // The block interface's dependencies are refreshed once, however many interface accesses are
      // invalid.
      if (invalidInstanceIdentsInBlock.Any<IIdent>((Func<IIdent, bool>) (ident => ident is IInterfaceAccess)))
        this.Block.BlockInterface.CreateStructuralView(ViewElements.OnlyInterfaceMembersEverything).UpdateDependencies();
      foreach (IInterfaceAccess interfaceAccess in invalidInstanceIdentsInBlock.Where<IIdent>((Func<IIdent, bool>) (ident => ident is IInterfaceAccess)))
        counter.AddInterfaceAccess(interfaceAccess.RefId);
      foreach (IAufDBBlock aufDbBlock in invalidInstanceIdentsInBlock.Where<IIdent>((Func<IIdent, bool>) (ident => ident is IAufDBBlock)))
      {
        // Only DB blocks that actually needed an update are counted.
        if (UpdateAllCallsForBlock.InstanceDBRequiresUpdate(aufDbBlock))
        {
          InstanceDBUtil.UpdateDatablock((ITypeOperand) aufDbBlock);
          counter.AddDBBlock(aufDbBlock.RefId);
        }
      }
      foreach (IGlobalAccess globalAccess in invalidInstanceIdentsInBlock.Where<IIdent>((Func<IIdent, bool>) (ident => ident is IGlobalAccess)))
      {
        // The referenced block's interface is refreshed when the block resolves, but the global
        // access is counted in either case.
        IIECPLObject blockBL = (IIECPLObject) globalAccess.GetBlockBL();
        if (blockBL != null)
          blockBL.BlockInterface.CreateStructuralView(ViewElements.OnlyInterfaceMembersEverything).UpdateDependencies();
        counter.AddGlobalAccess(globalAccess.RefId);
      }
      // Runs last so that the refreshed interfaces are reflected in the compile-unit source before
      // the call pass.
      this.CheckAdaptIdentsAndUpdateSource(modifiedCompileUnit);
    }

    public bool UpdateAllCalls(out IList<int> modifiedCompileUnit)
    {
      // With no compile units nothing is registered, the list is null and the result is true.
      if (this.CompileUnits.Count == 0)
      {
        modifiedCompileUnit = (IList<int>) null;
        return true;
      }
      bool succeeded = true;
      modifiedCompileUnit = (IList<int>) new List<int>();
      // Disposal runs in reverse order, so the compiler post actions run before the transaction
      // closes and before the registration ends.
      using (this.IdentManager.Register(IdentManagerRegisterMode.EditingOnline))
      {
        using (this.IdentManager.OpenTransaction())
        {
          using (this.InformUnitCompilerUpdateAllCallsAction())
          {
            UpdatedInstancesCount counter = new UpdatedInstancesCount();
            this.UpdateCallInstancesUsedInBlockAndUpdateCompileUnits(modifiedCompileUnit, counter);
            using (UpdateAllCallsStructure updateAllCallsStructure = new UpdateAllCallsStructure(this.Block))
            {
              succeeded &= this.UpdateAllCallsForAllCompileUnits(modifiedCompileUnit, updateAllCallsStructure, CallUpdateType.NonDeferredInstances);
              // The instance-type pass and its counting run only when the call pass collected
              // instances to update.
              if (updateAllCallsStructure.InstanceToUpdateInfo?.Count > 0)
              {
                counter.Add(updateAllCallsStructure, this.IdentManager);
                // The result is ANDed, so a false result from either pass clears the return value.
                succeeded &= updateAllCallsStructure.UpdateInstanceTypeAndCompileUnits(modifiedCompileUnit);
              }
              // Purge runs while the structure is still alive, before it is disposed.
              this.IdentManager.Purge();
            }
            // The message is logged only when at least one of the three counts is positive.
            if (counter.DBBlocks?.Count > 0 || counter.InterfaceAccesses?.Count > 0 || counter.GlobalAccesses?.Count > 0)
              this.LogUserMessageForUpdateInstance(this.GenerateUserMessageForUpdateInstance(counter));
          }
        }
      }
      return succeeded;
    }

    public bool UpdateAllCallsForMake(out IMessageCell[] messages)
    {
      messages = (IMessageCell[]) null;
      if (this.CompileUnits.Count == 0)
        return true;
      // Export mode with no invalid-instance refresh: stale idents are only checked and adapted,
      // and no modified compile units are tracked.
      using (this.IdentManager.Register(IdentManagerRegisterMode.Export))
      {
        using (this.IdentManager.OpenTransaction())
        {
          using (this.InformUnitCompilerUpdateAllCallsAction())
          {
            this.CheckAdaptIdentsAndUpdateSource((IList<int>) null);
            using (UpdateAllCallsStructure updateAllCallsStructure = new UpdateAllCallsStructure(this.Block))
            {
              // AllInstances is used here, whereas the editing path uses NonDeferredInstances.
              this.UpdateAllCallsForAllCompileUnits((IList<int>) null, updateAllCallsStructure, CallUpdateType.AllInstances);
              if (updateAllCallsStructure.InstanceToUpdateInfo?.Count > 0)
              {
                // The counts are taken from the structure before the instance types are updated.
                UpdatedInstancesCount updatedInstancesCount = new UpdatedInstancesCount().Add(updateAllCallsStructure, this.IdentManager);
                messages = this.GenerateUserMessageForUpdateInstance(updatedInstancesCount);
                updateAllCallsStructure.UpdateInstanceTypeAndCompileUnits((IList<int>) null);
              }
              this.IdentManager.Purge();
            }
          }
        }
      }
      // The results of the passes are not combined here, so true is returned in every case that
      // completes. The messages stay null when no instances were collected.
      return true;
    }
  }
}
