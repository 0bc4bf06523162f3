using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Views;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
  /// <summary>
  /// The part of a variable table that answers the table interface: the table's storage (name,
  /// layout, read-only state), its lines, its device and the job state every kind of table keeps.
  /// The kinds of table (<see cref="VarTable"/>, <see cref="VarTableForceStatus"/>) run the jobs.
  /// </summary>
  internal abstract class VarTableInterfaceImplementation : IVarTable, IVatParent
  {
    #region Member

    private readonly VatService m_Service;
    private readonly IVarTableStorage m_Storage;
    private IVarLineCollection m_VarLineCollection;
#pragma warning disable 618
    private Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess.IIdentAccess m_IdentAccess;
#pragma warning restore 618
    private readonly SwitchStateNotifcation m_Monitor = new SwitchStateNotifcation();
    private Func<bool> m_MonitorCyclicIsActivIndicator;

    #endregion

    #region Monitoring

    /// <summary>
    /// Tells the table's monitoring switch when the monitor job is enabled or disabled.
    /// </summary>
    public ISwitchStateNotifcation Monitor
    {
      get { return m_Monitor; }
    }

    /// <summary>
    /// Whether the table is monitored cyclically, as the monitoring that set the indicator tells; false before one is set.
    /// </summary>
    public bool MonitorCyclicIsActiv
    {
      get { return m_MonitorCyclicIsActivIndicator != null && m_MonitorCyclicIsActivIndicator(); }
    }

    public void SetMonitorCyclicIsActivIndicator(Func<bool> indicator)
    {
      m_MonitorCyclicIsActivIndicator = indicator;
    }

    #endregion

    #region Construction

    protected VarTableInterfaceImplementation(VatService service, IVarTableStorage storage)
    {
      if (storage == null)
      {
        throw new ArgumentNullException(nameof(storage));
      }
      m_Service = service;
      m_Storage = storage;
    }

    #endregion

    #region Storage

    public VatService Service
    {
      get { return m_Service; }
    }

    IVatService IVarTable.Service
    {
      get { return m_Service; }
    }

    public IVarTableStorage Storage
    {
      get { return m_Storage; }
    }

    public string Name
    {
      get { return m_Storage.Name; }
      set { m_Storage.StoreName(value); }
    }

    public virtual bool IsReadOnly
    {
      get { return m_Storage.IsReadOnly; }
      set
      {
        if (m_Storage.IsReadOnly != value)
        {
          m_Storage.IsReadOnly = value;
          VarTableReadOnlyChangedEvent?.Invoke(this);
        }
      }
    }

    public bool IsForceTable
    {
      get { return m_Storage.IsForceTable; }
    }

    public bool IsPersistant
    {
      get { return m_Storage.IsPersistent; }
    }

    /// <summary>
    /// Tables of a Munich-mode device keep the line layout of the classic force table.
    /// </summary>
    public bool MunichMode { get; set; }

    public virtual bool IsGlobal
    {
      get { return true; }
    }

    public IVatDevice Device { get; set; }

#pragma warning disable 618
    public Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess.IIdentAccess IdentAccess
    {
      get
      {
        if (m_IdentAccess == null)
        {
          m_IdentAccess = m_Storage.CreateIdentAccess(true);
        }
        return m_IdentAccess;
      }
    }
#pragma warning restore 618

    /// <summary>
    /// Called before and after every operation that may regenerate the lines; the table's monitor jobs
    /// are stopped and restarted around it.
    /// </summary>
    public abstract void InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();

    public abstract void ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();

    public DeleteForceJobLimitationExceededLine DeleteForceJobLimitationExceededLineHandlerProperty { get; set; }

    /// <summary>
    /// The lines are made again from the storage.
    /// </summary>
    public void CreateVarLineCollection()
    {
      m_VarLineCollection = m_Storage.CreateVarLineCollection(this);
    }

    public IVarLineCollection VarLineCollection
    {
      get
      {
        if (m_VarLineCollection == null)
        {
          m_VarLineCollection = m_Storage.CreateVarLineCollection(this);
        }
        return m_VarLineCollection;
      }
    }

    public bool IsDisposing { get; set; }

    public bool IsDisposed { get; set; }

    #endregion

    #region IVatParent

    /// <summary>
    /// The table is the root of its lines: it is its own table and has no parent.
    /// </summary>
    IVarLineCollection IVatParent.LineCollection
    {
      get { return VarLineCollection; }
    }

    IVarTable IVatParent.Table
    {
      get { return this; }
    }

    IVatParent IVatParent.Parent
    {
      get { return null; }
    }

    Siemens.Automation.DomainServices.IDomainGridObject IVatParent.DomainGridObject
    {
      get { return VarTableView as Siemens.Automation.DomainServices.IDomainGridObject; }
    }

    #endregion

    #region Layout

    public int LeftColumn
    {
      get { return m_Storage.Layout.LeftColumnNumber; }
      set { m_Storage.Layout.LeftColumnNumber = value; }
    }

    public abstract int CurrentTopRow { get; }

    public abstract int CurrentBottomRow { get; }

    /// <summary>
    /// Sets the rows the view shows; a table that shows all of its lines keeps no client area.
    /// The result is 0.
    /// </summary>
    public virtual long SetClientArea(int topRow, int bottomRow)
    {
      return 0;
    }

    public int GetColumnWidth(string name)
    {
      return m_Storage.Layout.GetColumnWidth(name);
    }

    public void SetColumnWidth(string name, int width)
    {
      m_Storage.Layout.SetColumnWidth(name, width);
    }

    public bool GetColumnVisibility(string name)
    {
      return m_Storage.Layout.GetColumnVisibility(name);
    }

    public void SetColumnVisibility(string name, bool visible)
    {
      m_Storage.Layout.SetColumnVisibility(name, visible);
    }

    public int GetColumnNumber(string name)
    {
      return m_Storage.Layout.GetColumnNumber(name);
    }

    public void SetColumnNumber(string name, int number)
    {
      m_Storage.Layout.SetColumnNumber(name, number);
    }

    public void GetColumnSettings(string name, out int width, out bool visible, out int columnNumber)
    {
      m_Storage.Layout.GetColumnSettings(name, out width, out visible, out columnNumber);
    }

    public void SetColumnSettings(string name, int width, bool visible, int columnNumber)
    {
      m_Storage.Layout.SetColumnSettings(name, width, visible, columnNumber);
    }

    public void GetSortOrder(out string columnName, out string order)
    {
      m_Storage.Layout.GetSortOrder(out columnName, out order);
    }

    public void SetSortOrder(string columnName, string order)
    {
      m_Storage.Layout.SetSortOrder(columnName, order);
    }

    /// <summary>
    /// The initial settings apply only to a table whose layout holds no column settings yet.
    /// </summary>
    public void SetInitialColumnSettings(Dictionary<string, IVarTableColumnSettings> initalColumnSettings)
    {
      if (initalColumnSettings == null || m_Storage.Layout.ContainsAlreadyColumnSettings())
      {
        return;
      }
      foreach (KeyValuePair<string, IVarTableColumnSettings> setting in initalColumnSettings)
      {
        m_Storage.Layout.SetColumnSettings(setting.Key, setting.Value.Width, setting.Value.Visible, setting.Value.ColumnNumber);
      }
    }

    #endregion

    #region Jobs

    public abstract IVarTableView VarTableView { get; set; }

    public abstract int MonitorWaitTime { get; set; }

    public MonitoringOptimizationLevel OptimizeLevel { get; set; }

    public abstract bool IsMonitoring { get; }

    public virtual bool IsModifying
    {
      get { return false; }
    }

    public virtual bool IsForcing
    {
      get { return false; }
    }

    public bool IsPeripheralOutputsEnabled { get; private set; }

    public virtual bool DisablesPeripheryOutputs
    {
      get { return !IsPeripheralOutputsEnabled; }
    }

    public virtual bool RunningModifyJobsContainFailsafeOperands
    {
      get { return false; }
    }

    public virtual void EnablePeripheralOutputs()
    {
      IsPeripheralOutputsEnabled = true;
    }

    public virtual void DisablePeripheralOutputs()
    {
      IsPeripheralOutputsEnabled = false;
    }

    public virtual IList GetTriggerNames()
    {
      return new ArrayList();
    }

    public virtual void StartJobs(VatJob iJob, int iWaitTime)
    {
    }

    public virtual void StopJobs(VatJob iJob)
    {
    }

    public abstract void SingleShot(VatJob iJob, int iWaitTime, IVarLine[] lines);

    public abstract VatJobState GetJobState(VatJob iJob);

    public abstract int GetJobSize(VatJob iJob);

    public abstract bool IsCollisonChanged(VatJob iJob);

    public abstract void VerifyMonitorStatus();

    public abstract void UpdateOnOnlineOfflineCompareStateChange(List<VarLine> linesToUpdate);

    #endregion

    #region Lines

    public virtual IVarLine NewLine()
    {
      return null;
    }

    public virtual void DeleteLine(IVarLine line)
    {
    }

    public void DeleteRange(IList<IVarLine> lines)
    {
      if (lines == null)
      {
        return;
      }
      foreach (IVarLine line in lines)
      {
        DeleteLine(line);
      }
    }

    public virtual int GetSize()
    {
      return VarLineCollection == null ? 0 : VarLineCollection.Count;
    }

    public virtual IVarLine GetVarLineByUid(int uid)
    {
      IVarLineCollection lines = GetVarLineCollectionByUId(VarLineCollection, uid);
      if (lines == null)
      {
        return null;
      }
      foreach (IVarLine line in lines)
      {
        if (line.UId == uid)
        {
          return line;
        }
      }
      return null;
    }

    /// <summary>
    /// The line collection (the given one or one nested under its lines, e.g. the elements of a
    /// structure) that holds the line with the given id; null if none does.
    /// </summary>
    public IVarLineCollection GetVarLineCollectionByUId(IVarLineCollection lines, int uid)
    {
      if (lines == null)
      {
        return null;
      }
      foreach (IVarLine line in lines)
      {
        if (line.UId == uid)
        {
          return lines;
        }
        IVatParent parent = line as IVatParent;
        IVarLineCollection found = parent == null ? null : GetVarLineCollectionByUId(parent.LineCollection, uid);
        if (found != null)
        {
          return found;
        }
      }
      return null;
    }

    #endregion

    #region Events

    public abstract event DeviceResultHandler DeviceResultEvent;

    public abstract event JobResultHandler MonitorJobResultEvent;

    public virtual event JobResultHandler ModifyJobResultEvent;

    public abstract event JobResultHandler ForceJobResultEvent;

    public virtual event VarTableEventHandler VarTableDeletedEvent;

    public virtual event VarTableEventHandler VarTableChangedEvent;

    public event VarTableReadOnlyChangedEventHandler VarTableReadOnlyChangedEvent;

    #endregion
  }
}
