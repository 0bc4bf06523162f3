using System.Collections.Generic;

using Siemens.Automation.CommonServices.Undo;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
  /// <summary>
  /// Base of the kinds of variable table: the expert mode kept in the table's layout, the
  /// opening and disposing of a table, the undo notifications and the force-value interface that
  /// the force table fills in.
  /// </summary>
  internal abstract class VarTableBase : VarTableInterfaceImplementation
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

    internal VarJobCollection VarJobCollection { get; set; }

    internal JobLimitationExceeded JobLimitationExceededHandlerProperty { get; set; }

    internal DeleteForceJobLimitationExceededLine DeleteForceJobLimitationExceededLineHandlerProperty { get; set; }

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
        (VarLineCollection as System.IDisposable)?.Dispose();
        VarMonitorJobExecutionManager?.Dispose();
        VarMonitorJobExecutionManager = null;
      }
      IsDisposed = true;
      IsDisposing = false;
    }

    public void Dispose()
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

    public virtual void OnDebugMarkJobChange(object sender, JobResultArgs resultArgs)
    {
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
