using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using Siemens.Welrator.Lang.VatService.OnlineServices.AccessProtection;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.CommonServices.SettingsService;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
  /// <summary>
  /// Base of the kinds of variable table: the expert mode kept in the table's layout, the
  /// opening and disposing of a table, the undo notifications and the force-value interface that
  /// the force table fills in.
  /// </summary>
  internal abstract class VarTableBase : VarTableInterfaceImplementation, IVarTableInternal, IDisposable
  {
    protected VarTableBase(VatService service, IVarTableStorage storage) : base(service, storage)
    {
      VarMonitorJobExecutionManager = new VarMonitorJobExecutionManager(this);
    }

    /// <summary>
    /// Starts and stops the table's monitor jobs; made with the table, null once the table is disposed.
    /// </summary>
    public VarMonitorJobExecutionManager VarMonitorJobExecutionManager { get; private set; }

    #region State

    /// <summary>
    /// The expert mode is part of the table's layout, so it is stored with it.
    /// </summary>
    public virtual bool ExpertMode
    {
      get { return Storage.Layout.ExpertMode; }
      set { Storage.Layout.ExpertMode = value; }
    }

    public bool IsInitializedCompletely { get; set; }

    public VarJobCollection VarJobCollection { get; set; }

    public JobLimitationExceeded JobLimitationExceededHandlerProperty { get; set; }


    /// <summary>
    /// The controller target the table belongs to.
    /// </summary>
    public ICoreObject GetTarget()
    {
      return Storage.ControllerTarget;
    }

    #endregion

    #region Opening and disposing

    /// <summary>
    /// Opens the table: its lines are read from the storage; a table is opened once.
    /// </summary>
    public virtual void Open()
    {
      if (IsInitializedCompletely)
      {
        return;
      }
      IVarLineCollection lines = VarLineCollection;
      IsInitializedCompletely = lines != null;
    }

    internal virtual void Dispose(bool cleanManagedResources)
    {
      IsDisposing = true;
      if (cleanManagedResources)
      {
        m_VarTableToDataBlockRelations?.Dispose();
        m_VarTableToDataBlockRelations = null;
        (VarLineCollection as System.IDisposable)?.Dispose();
        VarMonitorJobExecutionManager?.Dispose();
        VarMonitorJobExecutionManager = null;
      }
      IsDisposed = true;
      IsDisposing = false;
    }

    public override void Dispose()
    {
      Dispose(true);
    }

    #endregion

    #region Jobs

    /// <summary>
    /// A table without monitor jobs of its own has none left to install or to remove.
    /// </summary>
    public virtual bool AllMonitorJobsInstalled()
    {
      return true;
    }

    public virtual bool AllMonitorJobsRemoved()
    {
      return true;
    }

    public virtual bool RemoveMonitorValue(VarValue item, bool ignoreCheckedProperty)
    {
      return false;
    }

    /// <summary>
    /// Called when the controller goes online or offline; the kinds of table update their jobs.
    /// </summary>
    internal virtual void UpdateFitForJobStatus(bool online)
    {
    }

    /// <summary>
    /// Called when idents of the table's lines changed; the kinds of table restart their jobs.
    /// </summary>
    internal virtual void OnIdentsChangedWrite(IEnumerable<int> changedIdentRefIds, IdentChangeTypes identChangeTypes)
    {
      if (changedIdentRefIds == null)
      {
        throw new System.ArgumentNullException(nameof(changedIdentRefIds));
      }
    }

    public virtual void SpecialUpdateOfVarLinesAfterIdentChangedEvent()
    {
    }

    #endregion

    #region Force values

    // A table keeps no force values of its own: the force table of the device holds them
    // (VarTableForceStatus), and the tables that force through it override these members.

    /// <summary>
    /// The handlers added to ForceJobResultEvent; the kinds of table add and remove them there.
    /// </summary>
    public JobResultHandler ForceJobResultEventProperty { get; set; }

    /// <summary>
    /// Hands a force job result on to the handlers of ForceJobResultEvent.
    /// </summary>
    public void FireClientNotification(object resultObject, JobResultArgs resultArgs)
    {
      ForceJobResultEventProperty?.Invoke(resultObject, resultArgs);
    }

    public virtual ICommentLineSupport CommentLineSupport
    {
      get { return null; }
    }

    public virtual IList<VarValue> ForceValueList
    {
      get { return new List<VarValue>(); }
    }

    public virtual IVarLine AppendCopyOfVarLine(VarLine line, bool deleteLineIfInvalid)
    {
      return null;
    }

    public virtual bool AddForceValue(VarValue item)
    {
      return false;
    }

    public virtual bool RemoveForceValue(VarValue item, bool ignoreCheckedProperty)
    {
      return false;
    }

    public virtual void AddValueToForceValueListImplicitely(IVarValue item)
    {
    }

    public virtual void RemoveValueFromForceValueListImplicitely(IVarValue item)
    {
    }

    public virtual VarOfflineForceJob GetVarOfflineForceJob(IVarLine line)
    {
      return null;
    }

    public virtual void RecreateRunningForceJob()
    {
    }

    public virtual AppendJobResult AddLineToForceJob(VarLine line, IVatDevice vatDevice)
    {
      return AppendJobResult.Ok;
    }

    public virtual bool CanForceDelete()
    {
      return false;
    }

    public virtual void VerifyForceStatus()
    {
    }

    public virtual void OnVarForceJobResult(object resultObject, JobResultArgs resultArgs)
    {
    }

    /// <summary>
    /// Passes the device's mark changes on to the table's listeners; the force table reads them itself.
    /// </summary>
    public virtual void OnDebugMarkJobChange(object sender, JobResultArgs resultArgs)
    {
      MarkJobResultEvent?.Invoke(sender, resultArgs);
    }

    /// <summary>
    /// The trigger of the given name among the table's trigger names; null for any other name.
    /// </summary>
    public virtual IVarTrigger GetTriggerByName(string triggerName)
    {
      if (string.IsNullOrEmpty(triggerName))
      {
        return null;
      }
      foreach (object name in GetTriggerNames())
      {
        PreDefinedTrigger trigger;
        if (string.Equals(name as string, triggerName, System.StringComparison.OrdinalIgnoreCase)
          && System.Enum.TryParse(triggerName, true, out trigger))
        {
          return VarTrigger.GetPredefinedTrigger(trigger);
        }
      }
      return null;
    }

    #endregion

    #region Modify values

    // A table keeps no modify jobs of its own; the watch table (VarTableModifyExtension) runs them.

    /// <summary>
    /// The kind of table: a force table or a watch table, as its storage says.
    /// </summary>
    public virtual string TableType
    {
      get { return IsForceTable ? VatStringDefs.Tables.Force : VatStringDefs.Tables.Watch; }
    }

    public virtual int ModifyWaitTime { get; set; }

    public virtual IList<VarValue> ModifyValueList
    {
      get { return new List<VarValue>(); }
    }

    public virtual bool IsStoppingModifyJobs
    {
      get { return false; }
    }

    public virtual bool ContainsLinesToModify
    {
      get { return false; }
    }

    public virtual AppendJobResult AddLineToModifyJob(VarLine line, IVatDeviceInternal vatDevice, int iWaitTime, bool singleShot)
    {
      return AppendJobResult.Ok;
    }

    public virtual bool AddModifyValue(VarValue item)
    {
      return false;
    }

    public virtual bool RemoveModifyValue(VarValue item, bool ignoreCheckedProperty)
    {
      return false;
    }

    public virtual void AddValueToModifyValueListImplicitely(IVarValue item)
    {
    }

    public virtual void RemoveValueFromModifyValueListImplicitely(IVarValue item)
    {
    }

    public virtual VarModifyJob GetVarModifyJob(IVatDeviceInternal vatDevice, IVarTrigger varTrigger, int iWaitTime, bool singleShot)
    {
      return null;
    }

    public virtual VarModifyJob GetModifyJob(IVarLine line)
    {
      return null;
    }

    public virtual bool SingleShotModify()
    {
      return false;
    }

    public virtual void VerifyModifyStatus()
    {
    }

    public virtual void OnVarModifyJobResult(object resultObject, JobResultArgs resultArgs)
    {
    }

    public virtual bool AllModifyJobsInstalled()
    {
      return true;
    }

    public virtual bool AllModifyJobsRemoved()
    {
      return true;
    }

    public virtual event JobResultHandler PeripheralOutputsChangedEvent;

    #endregion

    #region Jobs of the device

    /// <summary>
    /// Disposes the table's jobs; the kinds of table dispose the jobs they run.
    /// </summary>
    internal virtual void DisposeJobs(bool connectionClosed)
    {
      VarJobCollection = null;
    }

    internal virtual void StopRunningJobsWhenGoneOffline(bool connectionClosed)
    {
    }

    internal virtual void RebuildOfflineJobInOnlineMode()
    {
    }

    internal virtual void RebuildOfflineJobInOfflineMode()
    {
    }

    /// <summary>
    /// Rebuilds the offline jobs for the current connection state of the device.
    /// </summary>
    internal virtual void RebuildOfflineJobs()
    {
      if (Device != null && Device.IsConnected())
      {
        RebuildOfflineJobInOnlineMode();
      }
      else
      {
        RebuildOfflineJobInOfflineMode();
      }
    }

    internal virtual void OnConnectionStateChange(object resultObject, DeviceResultArgs resultArgs)
    {
    }

    #endregion

    #region Force values in a running force job

    public virtual bool CanForce()
    {
      return false;
    }

    public virtual bool CanForceLineInRunningForceJob(IVarLine varLine)
    {
      return false;
    }

    public virtual bool CanRemoveLineFromRunningForceJob(IVarLine varLine)
    {
      return false;
    }

    public virtual bool ForceLineInRunningForceJob(IVarLine varLine, JobResultHandler jobResultAsync)
    {
      return false;
    }

    public virtual bool RemoveLineFromRunningForceJob(IVarLine varLine, JobResultHandler jobResultAsync)
    {
      return false;
    }

    public virtual bool CanShowForceValues()
    {
      return false;
    }

    public virtual bool MustShowForceValues()
    {
      return false;
    }

    public virtual IVarLine ShowForceValues()
    {
      return null;
    }

    public virtual bool ContainsLinesToForce
    {
      get { return false; }
    }

    public virtual bool ContainsModifiedOfflineForceJob
    {
      get { return false; }
    }

    public virtual bool OfflineForceJobContainsOnlyValidOperands
    {
      get { return true; }
    }

    #endregion

    #region Internal table (IVarTableInternal)

    private readonly SwitchStateNotifcation m_MonitorNow = new SwitchStateNotifcation();
    private readonly IApplyCheckedStateDelayed m_ApplyCheckedStateDelayedUndoRedo = new ApplyCheckedStateDelayed();
    private readonly IApplyCheckedStateDelayed m_ApplyCheckedStateDelayedCollision = new ApplyCheckedStateDelayed();
    private VarLineCollectionLoader m_VarLineCollectionLoader;
    private VarTableToDataBlockRelations m_VarTableToDataBlockRelations;
    private ILegitimateVarTableOnlineAccess m_LegitimateOnlineAccess;

    /// <summary>
    /// The table's core object, as its storage holds it.
    /// </summary>
    public ICoreObject CoreObject
    {
      get { return Storage.CoreObject; }
    }

    /// <summary>
    /// The table's services (its property container among them) are those of its core object.
    /// </summary>
    public object GetService(Type serviceType)
    {
      return (CoreObject as IServiceProvider)?.GetService(serviceType);
    }

    /// <summary>
    /// Cutting moves the table away from its place, so the delete command's rule holds: a watch
    /// table may be cut, a force table may not.
    /// </summary>
    internal static bool IsCutAllowedOnCoreObject(ICoreObject coreObject)
    {
      return Commands.CmdCommonDeleteTable.IsDeleteCommandAllowedOnCoreObject(coreObject);
    }

    /// <summary>
    /// A table is consistent while none of its operands has a naming, type or version error or is
    /// not found (the error states the table info counts too).
    /// </summary>
    public bool IsConsistent
    {
      get
      {
        IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentCheckResult> results = IdentAccess == null ? null : IdentAccess.CheckIdents();
        const IdentStates inconsistencyError = IdentStates.MultipleCreatedVersions | IdentStates.NamingError
          | IdentStates.NotFound | IdentStates.TypeError;
        return results == null || !results.Any(result => (result.IdentState & inconsistencyError) != 0);
      }
    }

    /// <summary>
    /// Called before every operation that may regenerate the lines: running monitor jobs are stopped, to be restarted
    /// once the operation is confirmed finished.
    /// </summary>
    public override void InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts()
    {
      VarMonitorJobExecutionManager?.InitiateRestartOfRunningMonitorJobs();
    }

    /// <summary>
    /// Called after every operation that may regenerate the lines: the stopped monitor jobs may be restarted.
    /// </summary>
    public override void ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished()
    {
      VarMonitorJobExecutionManager?.ConfirmRestartOfMonitorJobs();
    }

    public void InitRestartOfMonitorJobsAfterMonOptLevelChange()
    {
      VarMonitorJobExecutionManager?.InitRestartOfMonitorJobsAfterMonOptLevelChange();
    }

    public void ConfirmRestartOfMonitorJobsOnMonOptLevelChange()
    {
      VarMonitorJobExecutionManager?.ConfirmRestartOfMonitorJobsOnMonOptLevelChange();
    }

    public bool IsMonOptLevelChangeInProgress
    {
      get { return VarMonitorJobExecutionManager != null && VarMonitorJobExecutionManager.IsChangingMonOptLevel; }
    }

    public void InvokeGridActionSetCursorToColumnAndRow(IVarLine line)
    {
      VarTableView?.InvokeGridActionSetCursorToColumnAndRow(line);
    }

    /// <summary>
    /// Kept by the table while it updates its lines on an ident change.
    /// </summary>
    public bool IsUpdatedOnIdentChange { get; set; }

    /// <summary>
    /// The data blocks the table's lines refer to, made on first use.
    /// </summary>
    public VarTableToDataBlockRelations VarTableToDataBlockRelations
    {
      get { return m_VarTableToDataBlockRelations ?? (m_VarTableToDataBlockRelations = new VarTableToDataBlockRelations(this, OnDataBlockCompareStateChanged)); }
    }

    public void OnDataBlockCompareStateChanged()
    {
      VarTableView?.OnDataBlockCompareStateChanged();
    }

    public int LastMonitorStartTopRow { get; set; }

    public int LastMonitorStartBottomRow { get; set; }

    public bool HasClientAreaChangedSinceLastMonitorStart
    {
      get { return LastMonitorStartTopRow != CurrentTopRow || LastMonitorStartBottomRow != CurrentBottomRow; }
    }

    private IEnumerable<VarLine> Lines
    {
      get { return VarLineCollection == null ? Enumerable.Empty<VarLine>() : VarLineCollection.OfType<VarLine>(); }
    }

    /// <summary>
    /// Lines that are not muted and name an operand are monitored.
    /// </summary>
    public bool ContainsLinesToMonitor
    {
      get { return Lines.Any(line => !line.Mute && line.Address != null && line.Address.Operand != null); }
    }

    /// <summary>
    /// The visible lines with a valid operand all have their debug data address.
    /// </summary>
    public bool AllVisibleOperandsReadyForTIS()
    {
      IVarLineCollection lines = VarLineCollection;
      if (lines == null)
      {
        return true;
      }
      for (int i = Math.Max(CurrentTopRow, 0); i < Math.Min(CurrentBottomRow, lines.Count); i++)
      {
        VarLine line = lines[i] as VarLine;
        if (line != null && line.Address != null && line.Address.Operand != null && line.Address.IsValid
          && line.Address.DebugDataAddress == null)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// The marks of the lines' operands are read again from the device.
    /// </summary>
    internal void UpdateOperandMarks()
    {
      foreach (VarLine line in Lines)
      {
        line.Address?.OperandMark?.Update();
      }
    }

    public bool IsPeripheralOutputsEnabledExternal
    {
      get
      {
        VatDevice device = Device as VatDevice;
        return device != null && device.IsPeripheralOutputsEnabledExternal;
      }
    }

    /// <summary>
    /// Modify and force go online as monitoring does, after the view's choice.
    /// </summary>
    public bool GoOnlineIfModifyStarts
    {
      get { return Views.VarTableView.GoOnlineIfMonitorStarts; }
    }

    public bool GoOnlineIfForceStarts
    {
      get { return Views.VarTableView.GoOnlineIfMonitorStarts; }
    }

    public DateTime LastChanged
    {
      get { return Storage.LastChanged; }
    }

    public bool IsOpenedInReferenceProject()
    {
      return Storage.CoreObject != null && ProjectStateHelper.IsFromReferenceProject(Storage.CoreObject);
    }

    public bool AutofillPreventsFlushing { get; set; }

    public void Flush()
    {
      Storage.Flush();
    }

    public bool IsExpertModeActive
    {
      get { return ExpertMode; }
    }

    public IApplyCheckedStateDelayed ApplyCheckedStateDelayedUndoRedo
    {
      get { return m_ApplyCheckedStateDelayedUndoRedo; }
    }

    public IApplyCheckedStateDelayed ApplyCheckedStateDelayedCollision
    {
      get { return m_ApplyCheckedStateDelayedCollision; }
    }

    /// <summary>
    /// Loads the table's lines, completely or after check-and-adapt changed some of them.
    /// </summary>
    internal VarLineCollectionLoader VarLineCollectionLoader
    {
      get { return m_VarLineCollectionLoader ?? (m_VarLineCollectionLoader = new VarLineCollectionLoader(this)); }
    }

    /// <summary>
    /// Whether the load of the lines that runs now was told check-and-adapt changed the line of this id.
    /// </summary>
    public bool WasChangedByCheckAndAdapt(int uId)
    {
      return m_VarLineCollectionLoader != null && m_VarLineCollectionLoader.LineWithUIdWasChangedByCheckAndAdapt(uId);
    }

    public ILegitimateVarTableOnlineAccess LegitimateOnlineAccess
    {
      get { return m_LegitimateOnlineAccess ?? (m_LegitimateOnlineAccess = new LegitimateVarTableOnlineAccess(this)); }
    }

    public ISwitchStateNotifcation MonitorNow
    {
      get { return m_MonitorNow; }
    }

    #endregion

    #region Job limitation and device events

    /// <summary>
    /// Whether the table's jobs report a job limitation (see Enable and Disable).
    /// </summary>
    public bool IsJobLimitationExceededEnabled { get; set; }

    public event JobLimitationExceeded JobLimitationExceeded;

    public event DeleteForceJobLimitationExceededLine DeleteForceJobLimitationExceededLine;

    public event JobResultHandler DeviceConditionChangedEvent;

    public event JobResultHandler MarkJobResultEvent;

    public event EventHandler<SettingChangedEventArgs> MnemonicChangedEvent;

    public void EnableJobLimitationExceededEvent()
    {
      IsJobLimitationExceededEnabled = true;
      ApplyJobLimitationExceededEvent();
    }

    public void DisableJobLimitationExceededEvent()
    {
      IsJobLimitationExceededEnabled = false;
      ApplyJobLimitationExceededEvent();
    }

    /// <summary>
    /// The table's jobs take whether they report a job limitation.
    /// </summary>
    public void ApplyJobLimitationExceededEvent()
    {
      if (VarJobCollection == null)
      {
        return;
      }
      foreach (VatJob jobType in new[] { VatJob.Monitor, VatJob.Modify, VatJob.Force })
      {
        foreach (VarJob job in VarJobCollection.GetJobs(jobType, ExecutionModeFilter.CyclicOnceSingleShot))
        {
          job.FireJobLimitation = IsJobLimitationExceededEnabled;
        }
      }
    }

    /// <summary>
    /// A job of the table reports its limitation: passed on to the table's listeners.
    /// </summary>
    public void OnJobLimitationExceeded(object sender, JobLimitationResultArgs resultArgs)
    {
      JobLimitationExceeded?.Invoke(sender, resultArgs);
    }

    internal void OnDeleteForceJobLimitationExceededLine()
    {
      DeleteForceJobLimitationExceededLine?.Invoke();
    }

    internal void FireDeviceConditionChangedEvent(object resultObject, JobResultArgs resultArgs)
    {
      DeviceConditionChangedEvent?.Invoke(resultObject, resultArgs);
    }

    public void FireMnemonicChangedEvent(object sender, SettingChangedEventArgs e)
    {
      MnemonicChangedEvent?.Invoke(sender, e);
    }

    public void FireUndoExecutingEvent(object sender, UndoEventArgs e)
    {
      UndoExecutingEvent?.Invoke(sender, e);
    }

    public void FireUndoExecutedEvent(object sender, UndoEventArgs e)
    {
      UndoExecutedEvent?.Invoke(sender, e);
    }

    #endregion

    #region Undo

    public event UndoEventHandler UndoExecutingEvent;

    public event UndoEventHandler UndoExecutedEvent;

    /// <summary>
    /// Passes the undo of the project on to the table's listeners before it runs.
    /// </summary>
    internal virtual void OnUndoExecuting(object sender, UndoEventArgs e)
    {
      UndoExecutingEvent?.Invoke(sender, e);
    }

    internal virtual void OnUndoExecuted(object sender, UndoEventArgs e)
    {
      UndoExecutedEvent?.Invoke(sender, e);
    }

    #endregion
  }
}
