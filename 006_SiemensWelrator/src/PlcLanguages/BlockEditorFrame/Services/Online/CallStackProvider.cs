/*
 * Keeps the call stack shown for the block open in an online editor, filled by one of four states
 * chosen from the online manager: offline, online with the device missing or not in RunOk, online
 * with program status running, and online without program status. Manager events lead to
 * UpdateState, which picks a state in DetermineState; SetState calls OnLeave and OnEnter on a
 * change and OnReEnter when the same state is picked again. States publish entries through
 * SetCallStack, which replaces the list and raises CallStackChanged. CreateCallStackItem turns
 * block class, number and offset into display text, adding the block name and network number from
 * debug information where found.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Condition = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Condition;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
  internal partial class CallStackProvider : ICallStackProvider, IDisposable
  {
    private readonly OnlineManagerBase m_OnlineManager;
    /// <summary>
    /// Null before the first UpdateState and after Dispose; WithCurrentStateDo does nothing while
    /// it is null.
    /// </summary>
    private CallStackProvider.State m_State;
    /// <summary>
    /// The four state objects are created once in CreateStates and reused, so SetState can tell a
    /// state change apart by reference.
    /// </summary>
    private CallStackProvider.OfflineState m_OfflineState;
    private CallStackProvider.OnlineNoProgramStatusState m_OnlineNoProgramStatusState;
    private CallStackProvider.OnlineProgramStatusRunState m_OnlineProgramStatusRunState;
    private CallStackProvider.OnlineNoRunState m_OnlineNoRunState;
    /// <summary>
    /// Null means no call stack. The CallStack getter returns this list itself; SetCallStack
    /// replaces it instead of changing it, so a list obtained earlier keeps its old entries.
    /// </summary>
    private List<ICallStackItem> m_CallStack;
    /// <summary>
    /// Also marks the provider as alive: Dispose sets it to null, and UpdateState and the online
    /// and condition handlers check it.
    /// </summary>
    private DelayedAction m_DelayedUpdateState;

    /// <summary>
    /// Raised by SetCallStack on every replacement, including when the list is cleared or its
    /// content is unchanged.
    /// </summary>
    private event EventHandler m_CallStackChanged;

    public OnlineManagerBase OnlineManager
    {
      get
      {
        return this.m_OnlineManager;
      }
    }

    event EventHandler ICallStackProvider.CallStackChanged
    {
      add
      {
        this.m_CallStackChanged += value;
      }
      remove
      {
        this.m_CallStackChanged -= value;
      }
    }

    IList<ICallStackItem> ICallStackProvider.CallStack
    {
      get
      {
        return (IList<ICallStackItem>) this.m_CallStack;
      }
    }

    public Automation.Basics.IWorkingContext GetViewWorkingContext(IBlock block)
    {
      return this.m_OnlineManager.GetViewWorkingContext(block);
    }

    /// <summary>
    /// True only for a non-null list with at least one entry; a cleared stack and an empty one both
    /// give false.
    /// </summary>
    bool ICallStackProvider.IsCallStackAvailable
    {
      get
      {
        if (this.m_CallStack != null)
          return this.m_CallStack.Count > 0;
        return false;
      }
    }

    /// <summary>
    /// Follows the online manager: going on- or offline and a changed device condition update the state shortly after
    /// (delayed, on the manager's thread), a program status change at once.
    /// </summary>
    public CallStackProvider(OnlineManagerBase onlineManager)
    {
      this.m_OnlineManager = onlineManager ?? throw new ArgumentNullException(nameof(onlineManager));
      // Must run before UpdateState, because DetermineState returns only these instances; it also
      // reads the PLC type of the edited block once.
      this.CreateStates();
      // Online and condition changes run UpdateState through this action after 1 ms, using the
      // manager's thread synchronizer.
      this.m_DelayedUpdateState = new DelayedAction(this.UpdateState, TimeSpan.FromMilliseconds(1), onlineManager.ThreadSynchronizer);
      this.m_OnlineManager.OnlineChanged += this.OnlineManagerOnlineChanged;
      this.m_OnlineManager.ConditionChanged += this.OnlineManagerConditionChanged;
      this.m_OnlineManager.ProgramStatusChanged += this.OnlineManagerProgramStatusChanged;
      // Determines the first state at once so the call stack matches the current connection
      // without waiting for an event.
      this.UpdateState();
    }

    /// <summary>
    /// Leaves the current state and stops following the online manager.
    /// </summary>
    public void Dispose()
    {
      // A second call returns here, since the delayed action is cleared below.
      if (this.m_DelayedUpdateState == null)
        return;
      this.m_OnlineManager.OnlineChanged -= this.OnlineManagerOnlineChanged;
      this.m_OnlineManager.ConditionChanged -= this.OnlineManagerConditionChanged;
      this.m_OnlineManager.ProgramStatusChanged -= this.OnlineManagerProgramStatusChanged;
      this.m_DelayedUpdateState.Dispose();
      // From here on UpdateState returns at its first check, so the provider no longer changes
      // state.
      this.m_DelayedUpdateState = null;
      // Leaving lets the no-run state dispose its stack job and the program-status state drop its
      // own event subscription.
      this.WithCurrentStateDo((Action<CallStackProvider.State>) (s => s.OnLeave()));
      this.m_State = null;
    }

    private void OnlineManagerOnlineChanged(object sender, OnlineChangedEventArgs e)
    {
      this.m_DelayedUpdateState?.Trigger();
    }

    private void OnlineManagerConditionChanged(object sender, EventArgs e)
    {
      this.m_DelayedUpdateState?.Trigger();
    }

    private void OnlineManagerProgramStatusChanged(object sender, ProgramStatusChangedEventArgs e)
    {
      // Only changes ordered before ActiveStateChanged in the enum re-determine the state here;
      // ActiveStateChanged itself is handled by the program-status state's own subscription.
      if (e.Change < ProgramStatusChange.ActiveStateChanged)
        this.UpdateState();
    }

    private void CreateStates()
    {
      // Fixed for the provider's lifetime; OnlineNoRunState uses it to choose how stack elements
      // are read and ordered.
      bool blockIsClassic = ((ITargetInfoProvider) this.m_OnlineManager.BlockEditorLogic.CodeBlock).PLC.IsClassicPLC;
      this.m_OfflineState = new CallStackProvider.OfflineState(this);
      this.m_OnlineNoProgramStatusState = new CallStackProvider.OnlineNoProgramStatusState(this);
      this.m_OnlineNoRunState = new CallStackProvider.OnlineNoRunState(this, blockIsClassic);
      this.m_OnlineProgramStatusRunState = new CallStackProvider.OnlineProgramStatusRunState(this);
    }

    private void UpdateState()
    {
      if (this.m_DelayedUpdateState == null)
        return;
      CallStackProvider.State state = this.DetermineState();
      this.SetState(state);
    }

    /// <summary>
    /// Checks run in this order and the first match wins. For example, online with a device in
    /// RunOk and program status not running gives OnlineNoProgramStatusState, whose entry clears
    /// the call stack.
    /// </summary>
    private CallStackProvider.State DetermineState()
    {
      if (!this.m_OnlineManager.IsOnline)
        return (CallStackProvider.State) this.m_OfflineState;
      if (this.m_OnlineManager.Device == null || this.m_OnlineManager.Device.GetCondition() != Condition.RunOk)
        return (CallStackProvider.State) this.m_OnlineNoRunState;
      if (this.m_OnlineManager.IsProgramStatusRunning)
        return (CallStackProvider.State) this.m_OnlineProgramStatusRunState;
      return (CallStackProvider.State) this.m_OnlineNoProgramStatusState;
    }

    private void SetState(CallStackProvider.State state)
    {
      // When the same state is picked again, OnReEnter runs instead; the no-run state then
      // reinstalls its stack job and the program-status state rereads its stack.
      if (state != this.m_State)
      {
        this.WithCurrentStateDo((Action<CallStackProvider.State>) (s => s.OnLeave()));
        this.m_State = state;
        this.WithCurrentStateDo((Action<CallStackProvider.State>) (s => s.OnEnter()));
      }
      else
        this.WithCurrentStateDo((Action<CallStackProvider.State>) (s => s.OnReEnter()));
    }

    private void WithCurrentStateDo(Action<CallStackProvider.State> action)
    {
      if (this.m_State == null)
        return;
      action(this.m_State);
    }

    private void SetCallStack(IEnumerable<ICallStackItem> callStack)
    {
      // Copies the items into a new list so later changes to the given sequence do not reach the
      // published stack; null clears it.
      this.m_CallStack = callStack == null ? (List<ICallStackItem>) null : new List<ICallStackItem>(callStack);
      // Reads the delegate into a local before the null check, so a handler removed in between
      // cannot cause a null call.
      EventHandler eventHandler = this.m_CallStackChanged;
      if (eventHandler == null)
        return;
      eventHandler((object) this, EventArgs.Empty);
    }

    /// <summary>
    /// Builds the entry text as the uppercased BlockClass name followed by the decimal block
    /// number. If the block is found and has debug information, this becomes "name [text]", and for
    /// blocks that are not know-how protected " - " and a network heading with a 1-based number is
    /// appended.
    /// </summary>
    private ICallStackItem CreateCallStackItem(
      BlockClass blockType,
      int blockNumber,
      int offset,
      bool isCallNode)
    {
      string text = blockType.ToString().ToUpper(CultureInfo.InvariantCulture) + blockNumber.ToString();
      ICodeBlock blockByTypeAndNumber = this.GetCodeBlockByTypeAndNumber(blockType, blockNumber);
      CallStackItemType itemType;
      // Blocks that are not found or have no debug information keep the bare class-and-number
      // text.
      if (blockByTypeAndNumber != null && blockByTypeAndNumber.DebugBlockInformation != null)
      {
        string nameWithUnit = IecplUtilities.GetNameWithUnit((IIECPLObject) blockByTypeAndNumber);
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("{0} [{1}]", (object) nameWithUnit, (object) text);
        if (!((IIECPLObject) blockByTypeAndNumber).IsKnowHowProtected)
        {
          int compileUnitIndex = this.GetCompileUnitIndex(blockByTypeAndNumber, offset, isCallNode);
          // An index of -1 means the offset could not be mapped to a network, and the range check
          // also skips indexes beyond the block's compile units.
          if (compileUnitIndex >= 0 && compileUnitIndex < blockByTypeAndNumber.CompileUnits.Count)
          {
            // The heading takes the 1-based network number, so compile unit index 0 is shown as
            // network 1.
            Automation.Basics.MultiLanguageString multiLanguageString = new Automation.Basics.MultiLanguageString("HeadingNWShort", typeof (GeneralResources), (object) (compileUnitIndex + 1));
            stringBuilder.Append(" - ");
            stringBuilder.Append((object) multiLanguageString);
          }
        }
        text = stringBuilder.ToString();
      }
      itemType = isCallNode ? CallStackItemType.CallNode : CallStackItemType.ReturnNode;
      return (ICallStackItem) new CallStackItem(blockType, blockNumber, offset, text, itemType);
    }

    private ICodeBlock GetCodeBlockByTypeAndNumber(BlockClass blockType, int blockNumber)
    {
      // Looks the block up through the edited block's IBlockService, relative to the edited
      // block's core object; the first match is used and null is returned when there is none.
      IBlockService languageService = (IBlockService) ((ILanguageServiceProvider) this.m_OnlineManager.BlockEditorLogic.CodeBlock).GetLanguageService(typeof (IBlockService));
      Automation.ObjectFrame.ICoreObject[] objectArray = languageService.FindBlockByAddress(this.m_OnlineManager.BlockEditorLogic.CodeBlock.CoreObject, blockType, blockNumber);
      if (objectArray.Length != 0)
        return (ICodeBlock) IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(objectArray[0]);
      return (ICodeBlock) null;
    }

    /// <summary>
    /// Returns -1 without debug information; debug information that implements
    /// IDebugBlockInfoInternal takes the classic path, any other takes the plus path.
    /// </summary>
    private int GetCompileUnitIndex(ICodeBlock codeBlock, int offset, bool isCallNode)
    {
      int compileUnitIndex = -1;
      if (codeBlock != null && codeBlock.DebugBlockInformation != null)
      {
        IDebugBlockInfoInternal debugBlockInfoInternal = codeBlock.DebugBlockInformation as IDebugBlockInfoInternal;
        compileUnitIndex = debugBlockInfoInternal != null ? CallStackProvider.GetCompileUnitIndexForClassic(codeBlock, offset, isCallNode, debugBlockInfoInternal) : CallStackProvider.GetCompileUnitIndexForPlus(codeBlock, offset, isCallNode);
      }
      return compileUnitIndex;
    }

    private static int GetCompileUnitIndexForClassic(
      ICodeBlock codeBlock,
      int sacOfCallExecute,
      bool isCallNode,
      IDebugBlockInfoInternal debugBlockInfoInternal)
    {
      int netIndex = -1;
      IDebugBlockSupplier blockSupplier;
      if (debugBlockInfoInternal.TryGetDebugBlockSupplier(out blockSupplier))
        netIndex = CallStackProvider.GetNetIndex(codeBlock, sacOfCallExecute, isCallNode, blockSupplier);
      // The supplier is released whether or not TryGetDebugBlockSupplier succeeded.
      codeBlock.DebugBlockInformation.ReleaseDebugBlockSupplier();
      return netIndex;
    }

    private static int GetCompileUnitIndexForPlus(
      ICodeBlock codeBlock,
      int sacOfCallExecute,
      bool isCallNode)
    {
      // Returns -1 when no supplier is given.
      IDebugBlockSupplier blockSupplier = codeBlock.DebugBlockInformation.GetDebugBlockSupplier();
      if (blockSupplier != null)
        return CallStackProvider.GetNetIndex((IBlock) codeBlock, sacOfCallExecute, isCallNode, blockSupplier);
      return -1;
    }

    private static int GetNetIndex(
      IBlock codeBlock,
      int sacOfCallExecute,
      bool isCallNode,
      IDebugBlockSupplier debugBlockSupplier)
    {
      int nw;
      int uw;
      // Because && binds tighter than ||, call nodes first try GetCallFromSac, and only if that
      // fails, or for return nodes at once, GetLanguageElementFromSac is tried. The nw output
      // names the compile unit, which is then turned into its position in the collection.
      bool isMapped = isCallNode && debugBlockSupplier.GetCallFromSac((long) sacOfCallExecute, out nw, out uw) || debugBlockSupplier.GetLanguageElementFromSac((long) sacOfCallExecute, out nw, out uw);
      int netIndex = -1;
      if (isMapped)
      {
        ICompileUnitCollection compileUnits = codeBlock.CompileUnits;
        ICompileUnit compileUnit = compileUnits.TryGetCompileUnit(nw);
        // An unknown compile unit leaves the index at -1.
        if (compileUnit != null)
          netIndex = compileUnits.IndexOf(compileUnit);
      }
      return netIndex;
    }

    /// <summary>
    /// Clears the call stack on entry, since offline there is no stack to show.
    /// </summary>
    private sealed class OfflineState : CallStackProvider.State
    {
      public OfflineState(CallStackProvider callStackLogic)
        : base(callStackLogic)
      {
      }

      public override void OnEnter()
      {
        this.CallStackProvider.SetCallStack((IEnumerable<ICallStackItem>) null);
      }

      public override void OnLeave()
      {
      }
    }

    /// <summary>
    /// Clears the call stack on entry; online without program status nothing fills it.
    /// </summary>
    private sealed class OnlineNoProgramStatusState : CallStackProvider.State
    {
      public OnlineNoProgramStatusState(CallStackProvider callStackLogic)
        : base(callStackLogic)
      {
      }

      public override void OnEnter()
      {
        this.CallStackProvider.SetCallStack((IEnumerable<ICallStackItem>) null);
      }

      public override void OnLeave()
      {
      }
    }

    /// <summary>
    /// Reads the block stack from a device that is missing or not in RunOk through a READ_B_STACK
    /// job, and publishes it when the job reports SUCCESS_DYN.
    /// </summary>
    private sealed class OnlineNoRunState : CallStackProvider.State
    {
      private readonly bool m_IsClassicDevice;
      /// <summary>
      /// Created and subscribed at most once per entry and installed on each entry; RemoveStackJob
      /// unsubscribes, disposes and clears it.
      /// </summary>
      private IDebugJob m_StackJob;

      public OnlineNoRunState(CallStackProvider callStackLogic, bool isClassicDevice)
        : base(callStackLogic)
      {
        this.m_IsClassicDevice = isClassicDevice;
      }

      public override void OnEnter()
      {
        // A missing device, or one that cannot run this job, leaves the call stack as it was.
        if (this.CallStackProvider.OnlineManager.Device == null || !this.CallStackProvider.OnlineManager.Device.CanJob(JobType.READ_B_STACK))
          return;
        // A job that still exists is only installed again, so the result handler is never attached
        // twice.
        if (this.m_StackJob == null)
        {
          this.m_StackJob = this.CallStackProvider.OnlineManager.Device.CreateJob(JobType.READ_B_STACK);
          this.m_StackJob.JobResultAsync += new JobResultHandler(this.StackJob_JobResultAsync);
        }
        this.m_StackJob.Install();
      }

      public override void OnLeave()
      {
        this.RemoveStackJob();
      }

      /// <summary>
      /// Leaving and entering again replaces the job with a new one, so the stack is read afresh on
      /// each OnReEnter.
      /// </summary>
      public override void OnReEnter()
      {
        this.OnLeave();
        this.OnEnter();
      }

      /// <summary>
      /// Results other than SUCCESS_DYN, FAILED and ABORT are ignored and leave the stack
      /// unchanged.
      /// </summary>
      private void StackJob_JobResultAsync(object sender, JobResultArgs args)
      {
        switch (args.Result)
        {
          case JobResult.SUCCESS_DYN:
            List<ICallStackItem> objList = new List<ICallStackItem>();
            IDebugStackList bstackElementList = ((IDebugStackJob) this.m_StackJob).GetBStackElementList();
            int size = bstackElementList.Size;
            bstackElementList.SetToFirst();
            for (int index = 0; index < size; ++index)
            {
              bool isCallNode;
              BlockClass bc;
              int block;
              int offset;
              if (this.m_IsClassicDevice)
              {
                // Only block class, number and offset are read; the priority class and the open data blocks are not.
                bstackElementList.GetNextBStackElement(out _, out bc, out block, out offset, out _, out _, out _, out _);
                // Classic stacks list the return node first. For a classic stack of three elements
                // read as return, call, call, the Reverse below gives call, call, return; plus
                // devices mark all but the last element as call nodes and need no reversal, so
                // both end with the return node.
                isCallNode = index > 0;
              }
              else
              {
                bstackElementList.GetStackElement(out bc, out block, out offset);
                isCallNode = index < size - 1;
              }
              ICallStackItem callStackItem = this.CallStackProvider.CreateCallStackItem(bc, block, offset, isCallNode);
              objList.Add(callStackItem);
            }
            if (this.m_IsClassicDevice)
              objList.Reverse();
            this.CallStackProvider.SetCallStack(objList);
            break;
          case JobResult.FAILED:
          case JobResult.ABORT:
            // A failed or aborted job only removes the job; the published stack stays as it was
            // until the next OnEnter or OnReEnter.
            this.RemoveStackJob();
            break;
        }
      }

      private void RemoveStackJob()
      {
        if (this.m_StackJob == null)
          return;
        // The handler is removed before disposing so a late result cannot reach this state after
        // the job is gone.
        this.m_StackJob.JobResultAsync -= new JobResultHandler(this.StackJob_JobResultAsync);
        this.m_StackJob.Dispose();
        this.m_StackJob = (IDebugJob) null;
      }
    }

    /// <summary>
    /// While program status runs, takes the call stack from the manager's program status job
    /// instead of a separate stack job.
    /// </summary>
    private sealed class OnlineProgramStatusRunState : CallStackProvider.State
    {
      /// <summary>
      /// True right after entry so only the first CallStackChanged notification rebuilds the stack;
      /// ActiveStateChanged rebuilds it every time.
      /// </summary>
      private bool m_ConsiderProgramStatusWithoutChanges;

      public OnlineProgramStatusRunState(CallStackProvider callStackLogic)
        : base(callStackLogic)
      {
      }

      public override void OnEnter()
      {
        // This subscription is added alongside the provider's own handler and is removed in
        // OnLeave.
        this.CallStackProvider.OnlineManager.ProgramStatusChanged += new EventHandler<ProgramStatusChangedEventArgs>(this.OnlineManagerProgramStatusChanged);
        this.m_ConsiderProgramStatusWithoutChanges = true;
      }

      public override void OnLeave()
      {
        this.CallStackProvider.OnlineManager.ProgramStatusChanged -= new EventHandler<ProgramStatusChangedEventArgs>(this.OnlineManagerProgramStatusChanged);
        this.m_ConsiderProgramStatusWithoutChanges = false;
      }

      public override void OnReEnter()
      {
        base.OnReEnter();
        // Rereads the stack at once when the same state is determined again.
        this.SetCallStackFromStatusJob();
      }

      private void SetCallStackFromStatusJob()
      {
        int prog_ax_reg;
        int btrigger;
        IDebugStackList callstack = this.CallStackProvider.OnlineManager.ProgramStatusJob.GetCallstack(out prog_ax_reg, out btrigger);
        // A null or empty stack from the job clears the published call stack.
        if (callstack == null || callstack.Size == 0)
        {
          this.CallStackProvider.SetCallStack((IEnumerable<ICallStackItem>) null);
        }
        else
        {
          int size = callstack.Size;
          callstack.SetToFirst();
          bool hasDb1Entry = false;
          List<ICallStackItem> callStack = new List<ICallStackItem>();
          for (int index = 0; index < size; ++index)
          {
            BlockClass bc;
            int block;
            int offset;
            callstack.GetStackElement(out bc, out block, out offset);
            // Remembers whether the job's stack already holds a DB1 entry; all entries built here
            // are call nodes.
            if (bc == BlockClass.DB1)
              hasDb1Entry = true;
            ICallStackItem callStackItem = this.CallStackProvider.CreateCallStackItem(bc, block, offset, true);
            callStack.Add(callStackItem);
          }
          if (!hasDb1Entry)
          {
            // Without a DB1 entry, one is added at the front using the prog_ax_reg value as block
            // number and offset 0.
            ICallStackItem callStackItem = this.CallStackProvider.CreateCallStackItem(BlockClass.DB1, prog_ax_reg, 0, true);
            callStack.Insert(0, callStackItem);
          }
          this.CallStackProvider.SetCallStack(callStack);
        }
      }

      private void OnlineManagerProgramStatusChanged(object sender, ProgramStatusChangedEventArgs e)
      {
        switch (e.Change)
        {
          case ProgramStatusChange.ActiveStateChanged:
            this.SetCallStackFromStatusJob();
            break;
          case ProgramStatusChange.CallStackChanged:
            if (!this.m_ConsiderProgramStatusWithoutChanges)
              break;
            this.SetCallStackFromStatusJob();
            this.m_ConsiderProgramStatusWithoutChanges = false;
            break;
        }
      }
    }

    /// <summary>
    /// Base for the four states; OnEnter, OnLeave and OnReEnter do nothing unless overridden, and
    /// ToString returns the state's class name.
    /// </summary>
    private abstract class State
    {
      private readonly CallStackProvider m_CallStackProvider;

      protected State(CallStackProvider callStackProvider)
      {
        this.m_CallStackProvider = callStackProvider;
      }

      protected CallStackProvider CallStackProvider
      {
        get
        {
          return this.m_CallStackProvider;
        }
      }

      public virtual void OnEnter()
      {
      }

      public virtual void OnLeave()
      {
      }

      public virtual void OnReEnter()
      {
      }

      public override string ToString()
      {
        return this.GetType().Name;
      }
    }
  }
}
