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
    }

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
