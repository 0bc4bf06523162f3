using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame.Util;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Welrator.Lang.Model.Optimization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;

using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Views;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Utilities.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using  Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
  /// <summary>
  /// VarTable cares for setting and updating the debug jobs and their values
  /// </summary>
  internal abstract class VarTable : VarTableBase
  {

    #region Member

    private int m_CurrentTopRow;
    private int m_CurrentBottomRow;

    private bool m_IsMonitoring;
    private int m_MonitorWaitTime;
    private int m_MonitorSingleShotWaitTime;
    private IVarLine[] m_MonitorSingleShotVarLines;
    private JobResultHandler m_MonitorJobResultEvent;

    private IVarTableView m_VarTableView;

    private DeviceResultHandler m_DeviceResultEvent;

    #endregion
    #region Properties

    public override IVarTableView VarTableView { get { return m_VarTableView; } set { m_VarTableView = value; } }

    /// <summary>
    /// Wait time used when the monitor jobs are started.
    /// </summary>
    public override int MonitorWaitTime
    {
      get { return m_MonitorWaitTime; }
      set { m_MonitorWaitTime = value; }
    }

    public override bool ExpertMode
    {
      get
      {
        return base.ExpertMode;
      }
      set
      {
        if (ExpertMode != value)
        {
          // Changing the mode is bracketed by the restart calls, so running monitor jobs are
          // restarted around the change. Offline jobs are rebuilt only when the table is not
          // modifying.
          InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
          base.ExpertMode = value;                           
          ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();          
          if (!IsModifying)
          {
            RebuildOfflineJobs();
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Create a VarTable by VatService and the storage of the table
    /// </summary>
    /// <param name="service">VatService the table assigned to</param>
    /// <param name="storage">The storage this var table keeps monitored and modfied values. Can't be null.</param>
    protected VarTable(VatService service, IVarTableStorage storage) : base(service, storage) { }

    internal void ApplyChangeOfClientArea()
    {
      // A closed or partly opened table keeps its client area unchanged.
      if (!IsInitializedCompletely)
      {
        //Setting client area is no more allowed when table is closed.
        return;
      }

      int defaultVisibleRows = 100;
      if (VarTableView != null)
      {
        int maximumNumberOfVisibleRows = VarTableView.GetMaxNumberOfVisibleRowsInGrid();
      }
      int topRow = CurrentTopRow;
      int bottomRow = CurrentBottomRow;

      int comfortTableRows = bottomRow - topRow;
      int comfortTableRowsCount = VarLineCollection.Count;
      int comfortTableRowsCountAfterTopRow = comfortTableRowsCount - topRow;

      // Extends the area only when it spans fewer than 100 rows, more lines follow the top row
      // than the area covers, and at most 100 lines follow the top row. Example: 30 lines, top 0,
      // bottom 10 gives 10 < 100, 10 < 30 and 30 < 101, so SetClientArea(0, 30) is called.
      if ((comfortTableRows < defaultVisibleRows) &&
          (comfortTableRows < comfortTableRowsCountAfterTopRow) &&
          (comfortTableRowsCountAfterTopRow < defaultVisibleRows + 1))
      {
        //special behavior of comfort table, if number of rows does not exceed the maximum number of visible variables
        //and client area is not filled with variables, the bottom row is extended to the rows after the top row

        int bottomRowNew = topRow + comfortTableRowsCountAfterTopRow;
        SetClientArea(topRow, bottomRowNew);

      }
    }

    /// <summary>
    /// Updates the values of the given lines after the online/offline compare state has changed.
    /// </summary>
    /// <param name="linesToUpdate">VarLines with values to update.</param>
    public override void UpdateOnOnlineOfflineCompareStateChange(List<VarLine> linesToUpdate)
    {
      if (linesToUpdate == null || linesToUpdate.Count == 0)
      {
        return;
      }

      // Null entries are skipped, as are missing monitor, modify or force values. Every entry must
      // be a VarLine.
      for(int i = linesToUpdate.Count, j=0; j<i; j++)
      {
        VarLine line = (VarLine)linesToUpdate[j];
        if (line != null)
        {
          line.Address.RecreateDebugDataAddress();
          if (line.MonitorValue != null)
          {
            line.MonitorValue.UpdateOnOnlineOfflineCompareStateChange();
          }
          if (line.ModifyValue != null)
          {
            line.ModifyValue.UpdateOnOnlineOfflineCompareStateChange();
          }
          if (line.ForceValue != null)
          {
            line.ForceValue.UpdateOnOnlineOfflineCompareStateChange();
          }
        }
      }
      // The collision checked state is applied once, after all lines are updated.
      ApplyCheckedStateDelayedCollision.ApplyCheckedState();
    }

    /// <summary>
    /// Returns the VarJob of the VarLine with a certain job type.
    /// </summary>
    /// <param name="jobType"> Job Type To Restart(Monitor/Modify/Read)</param>
    /// <param name="singleShot"></param>
    /// <returns>VarJob</returns>
    internal VarJob GetVarJob(IVarLine line, VatJob jobType, bool singleShot)
    {
      VarJob varJob = null;

      // Null is returned when there is no job collection, no line, or no value of that job type.
      if (VarJobCollection != null && line != null)
      {
        IVarValue iVarValue = line.GetValue(jobType);
        if (iVarValue != null)
        {
          varJob = GetVarJob(jobType, iVarValue.GetTrigger(), singleShot);
        }
      }

      return varJob;
    }

    /// <summary>
    /// Get Job from collection of jobs.
    /// </summary>
    /// <param name="jobType">Job Type To Restart(Monitor/Modify/Read)</param>
    /// <returns>VarJob</returns>
    internal VarJob GetVarJob(VatJob jobType, IVarTrigger varTrigger, bool singleShot)
    {
      VarJob varJob = null;
      if (singleShot)
      {
        // A single-shot lookup ignores varTrigger and always uses the LoopTime trigger, matching
        // the trigger GetVarMonitorJob gives new single-shot jobs, so later lines reuse the same
        // job.
        varJob = VarJobCollection.FindJob(jobType, VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.LoopTime), ExecutionMode.SingleShot);
      }
      else if (varTrigger != null)
      {
        if (varTrigger.Cyclic)
        {
          varJob = VarJobCollection.FindJob(jobType, varTrigger, ExecutionMode.Cyclic);
        }
        else
        {
          varJob = VarJobCollection.FindJob(jobType, varTrigger, ExecutionMode.Once);
        }
      }
      else if (VatJob.Force == jobType)
      {
        ///force jobs have no trigger, a cyclic job is assumed.
        varJob = VarJobCollection.FindJob(jobType, null, ExecutionMode.Cyclic);
      }

      return varJob;
    }

    /// <summary>
    /// Updates the monitoring flag by the running monitor jobs.
    /// </summary>
    public override void VerifyMonitorStatus()
    {
      // maybe during execution of StartJobs or StopJobs during moving fragments, the running monitor jobs are being removed and installed again. 
      if (VarMonitorJobExecutionManager.IsRestartingMonitorJobs)
      {
        return;
      }

      bool result = false;

      // find at least one running monitor job which is not triggered by current device state
      if (VarJobCollection != null)
      {
        IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnce);
        foreach (VarJob job in jobs)
        {
          // Only a running job whose trigger is not LoopTime counts as monitoring; one such job is
          // enough.
          if (job.Trigger != GetTriggerByName(PreDefinedTrigger.LoopTime.ToString()) && job.IsJobRunning)
          {
            result = true;
            break;
          }
        }
      }
      m_IsMonitoring = result;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public override bool AllMonitorJobsInstalled()
    {
      // Without an execution manager there is nothing pending, so both checks report true.
      if (VarMonitorJobExecutionManager == null)
      {
        return true;
      }
      return VarMonitorJobExecutionManager.AllMonitorJobsInstalled();
    }

    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public override bool AllMonitorJobsRemoved()
    {
      if (VarMonitorJobExecutionManager == null)
      {
        return true;
      }
      return VarMonitorJobExecutionManager.AllMonitorJobsRemoved();
    }

    /// <summary>
    /// This method is called, when the own device reports a change of its condition.
    /// </summary>
    /// <param name="resultObject"></param>
    /// <param name="debugJobResultArgs"></param>
    internal void OnDeviceConditionChange(object resultObject, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobResultArgs debugJobResultArgs)
    {
      if (resultObject == null || debugJobResultArgs == null)
      {
        return;
      }

      IVatDeviceInternal resultDevice = resultObject as IVatDeviceInternal;
      if (resultDevice == null)
      {
        return;
      }

      // Results from other devices are ignored; only Respond passes on to the state handling.
      if (Device != resultDevice)
      {
        return;
      }

      switch (debugJobResultArgs.Result)
      {
        case JobResult.Respond:
          OnDeviceConditionChanged(resultDevice);
          FireDeviceConditionChangedEvent(resultObject, debugJobResultArgs);
          break;
        default:
          break;
      }
    }

    #region Method IDebugJobs

    /// <summary>
    /// See <see cref="IDebugJobs"/>
    /// </summary>
    public override bool IsMonitoring
    {
      get { return m_IsMonitoring; }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="iJob"></param>
    /// <param name="iWaitTime"></param>
    public override void StartJobs(VatJob iJob, int iWaitTime)
    {
      if (VatJob.Monitor == iJob)
      {
        // The wait time is stored first because the monitor job start reads MonitorWaitTime.
        MonitorWaitTime = iWaitTime;
        StartMonitorJobs();
        return;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="iJob"></param>
    public override void StopJobs(VatJob iJob)
    {
      // Only Monitor is handled; other job types are ignored once a job collection exists.
      if (VarJobCollection == null)
      {
        return;
      }

      // allowed values for iJob are monitor and modify in base class
      if (VatJob.Monitor == iJob)
      {
        StopMonitorJobs();
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="iJob"></param>
    /// <param name="iWaitTime"></param>
    /// <param name="lines"></param>
    public override void SingleShot(VatJob iJob, int iWaitTime, IVarLine[] lines)
    {
      // allowed values for iJob are monitor and modify in base class
      if (VatJob.Monitor == iJob)
      {
        m_MonitorSingleShotWaitTime = iWaitTime;
        // Null lines means the current client area is used. SingleShotMonitor clears the stored
        // lines after installing.
        m_MonitorSingleShotVarLines = lines;
        SingleShotMonitor();
      }
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <param name="iJob"></param>
    /// <returns></returns>
    public override VatJobState GetJobState(VatJob iJob)
    {
      // Always throws.
      throw new NotImplementedException("This method is not implemeted jet.");
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <param name="iJob"></param>
    /// <returns></returns>
    public override int GetJobSize(VatJob iJob)
    {
      throw new NotImplementedException("This method is not implemeted jet.");
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    /// <param name="iJob"></param>
    /// <returns></returns>
    public override bool IsCollisonChanged(VatJob iJob)
    {
      throw new NotImplementedException("This method is not implemeted jet.");
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="topRow"></param>
    /// <param name="bottomRow"></param>
    /// <returns></returns>
    public override long SetClientArea(int topRow, int bottomRow)
    {
      // Row bounds use an upper limit of Count - 1, and bottomRow is raised by one first, so the
      // bottom bound works as an exclusive limit in the loops that read it. With 10 lines, (2, 5)
      // gives top 2 and bottom 6; (12, 4) gives top 8 and bottom 8; (-1, 20) gives top 0 and
      // bottom 9. With 0 or 1 lines both rows become 0. The return value is always 0.
      int rowCount = VarLineCollection.Count - 1;
      bottomRow++;

      if (rowCount <= 0)
      {
        m_CurrentTopRow = 0;
        m_CurrentBottomRow = 0;
        return 0;
      }

      if (0 <= topRow)
      {
        if (topRow >= (rowCount - 1))
        {
          m_CurrentTopRow = rowCount - 1;
        }
        else
        {
          m_CurrentTopRow = topRow;
        }
      }
      else
      {
        m_CurrentTopRow = 0;
      }

      if (0 <= bottomRow)
      {
        if (bottomRow < m_CurrentTopRow)
        {
          m_CurrentBottomRow = m_CurrentTopRow;
        }
        else if (bottomRow <= rowCount)
        {
          m_CurrentBottomRow = bottomRow;
        }
        else
        {
          m_CurrentBottomRow = rowCount;
        }
      }
      else
      {
        m_CurrentBottomRow = rowCount;
      }

      return 0;
    }

    /// <summary>
    /// Event for handling of ConnectionStateChange, Connected-Status, or any other problem description for the underlying Vat.Device used by VarTable.
    /// </summary>
    public override event DeviceResultHandler DeviceResultEvent
    {
      // The handler is kept locally as well as on the device, so Dispose can detach it from the
      // device later. A handler added while Device is null is kept only locally.
      add
      {
        m_DeviceResultEvent += value;
        if (Device != null)
        {
          ((VatDevice)Device).DeviceResultEvent += value;
        }
      }
      remove
      {
        m_DeviceResultEvent -= value;
        if (Device != null)
        {
          ((VatDevice)Device).DeviceResultEvent -= value;
        }
      }
    }

    /// <summary>
    /// Event for handling of MonitorJobResult, as monitoring state, completion state or any other Error messages.
    /// </summary>
    public override event JobResultHandler MonitorJobResultEvent
    {
      // A new subscriber immediately gets Respond for every running monitor job, with Changes set
      // to the job's value count.
      add
      {
        m_MonitorJobResultEvent += value;
        if (VarJobCollection != null)
        {
          IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnce);
          foreach (VarJob job in jobs)
          {
            if (job.IsJobRunning)
            {
              JobResultArgs args = new JobResultArgs();
              args.Result = JobResult.Respond;
              args.Changes = job.ValueList.Count;
              value(job, args);
            }
          }
        }
      }
      // A leaving subscriber gets Stopped for every running monitor job, so it sees monitoring end
      // for it.
      remove
      {
        m_MonitorJobResultEvent -= value;

        if (VarJobCollection != null)
        {
          IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnce);
          foreach (VarJob job in jobs)
          {
            if (job.IsJobRunning)
            {
              JobResultArgs args = new JobResultArgs();
              args.Result = JobResult.Stopped;
              args.Changes = job.ValueList.Count;
              value(job, args);
            }
          }
        }
      }
    }

    /// <summary>
    /// Event for handling of ForceJobResult, as forcing triggered or removed.
    /// </summary>
    public override event JobResultHandler ForceJobResultEvent
    {
      add
      {
        ForceJobResultEventProperty += value;
        if (Device != null)
        {
          VarTableForceStatus forceTable = Device.GetActiveForceTable() as VarTableForceStatus;
          if (forceTable != null && forceTable.ForceJob.IsJobRunning)
          {
            JobResultArgs args = new JobResultArgs();
            args.Result = JobResult.Respond;
            value(forceTable.ForceJob, args);
          }
        }
      }
      remove
      {
        ForceJobResultEventProperty -= value;
        // Unlike add, Stopped is sent only when a job collection exists as well as a device.
        if (VarJobCollection != null && Device != null)
        {
          VarTableForceStatus forceTable = Device.GetActiveForceTable() as VarTableForceStatus;
          if (forceTable != null && forceTable.ForceJob.IsJobRunning)
          {
            JobResultArgs args = new JobResultArgs();
            args.Result = JobResult.Stopped;
            value(forceTable.ForceJob, args);
          }
        }
      }
    }

    #region Method IVarTableCommon

    /// <summary>
    /// 
    /// </summary>
    public override int CurrentTopRow
    {
      get { return m_CurrentTopRow; }
    }
    /// <summary>
    /// 
    /// </summary>
    public override int CurrentBottomRow
    {
      get { return m_CurrentBottomRow; }
    }
    #endregion
    #endregion

    #region VarTableSpecific

    /// <summary>
    /// open table and set targetObject-parameters
    /// </summary>
    public override void Open()
    {
      // A second call on a fully initialized table does nothing.
      if (IsInitializedCompletely)
      {
        return;
      }

      //Set the Device.
      ICoreObject target = GetTarget();
      if (target != null)
      {
        // Device is assigned before base.Open, so it is in place when base.Open runs.
        Device = Service.GetVatDevice(target);
      }

      // Each handler is created only once per table and then shared by all of its jobs.
      if (JobLimitationExceededHandlerProperty == null)
      {
        //initialize this delegate that is unique by var table instance, not by var job instance.
        JobLimitationExceededHandlerProperty = new JobLimitationExceeded(OnJobLimitationExceeded);
      }
      if (DeleteForceJobLimitationExceededLineHandlerProperty == null)
      {
        DeleteForceJobLimitationExceededLineHandlerProperty = new DeleteForceJobLimitationExceededLine(OnDeleteForceJobLimitationExceededLine);
      }

      base.Open();

      // Subscribe all neccessary events
      if (Device != null)
      {
        ((VatDevice)Device).DeviceResultEvent += new DeviceResultHandler(OnConnectionStateChange);
        ((VatDevice)Device).ConditionChangedEvent += new JobResultHandler(OnDeviceConditionChange);
        ((VatDevice)Device).DebugMarkJobExtendedEvent += new JobResultHandler(OnDebugMarkJobChange);

        // The device's active force table is hooked up so that its force job results reach
        // OnVarJobResult.
        VarTableForceStatus forceTable = Device.GetActiveForceTable() as VarTableForceStatus;
        if (forceTable != null)
        {
          forceTable.ForceJobResultEvent += new JobResultHandler(OnVarJobResult);
        }

        ((VatDevice)Device).AddTable(this);
      }
    }

    internal override void OnIdentsChangedWrite(IEnumerable<int> changedIdentRefIds, IdentChangeTypes identChangeTypes)
    {
      if (changedIdentRefIds == null)
      {
        throw new ArgumentNullException("changedIdentRefIds");
      }

      if (IsDisposed || IsDisposing)
      {
        return;
      }

      // The null check runs before the disposed check, so a null list throws even on a disposed
      // table.
      InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
      
      base.OnIdentsChangedWrite(changedIdentRefIds, identChangeTypes);
      
      ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();      
    }

    internal override void OnUndoExecuted(object sender, Siemens.Automation.CommonServices.Undo.UndoEventArgs e)
    {
      if (IsDisposing || IsDisposed)
      {
        return;
      }

      // Delayed checked states are applied after the undo, first undo/redo, then collision.
      ApplyCheckedStateDelayedUndoRedo.ApplyCheckedState();
      ApplyCheckedStateDelayedCollision.ApplyCheckedState();

      if (VarTableView != null)
      {
        VarTableView.GridActionHandler.InvokeGridActionEndUpdate();
      }

      // The restart is confirmed before base.OnUndoExecuted runs; if the table is disposed before
      // this handler runs, the confirmation is skipped.
      ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();      

      base.OnUndoExecuted(sender, e);
    }

    internal override void OnUndoExecuting(object sender, Siemens.Automation.CommonServices.Undo.UndoEventArgs e)
    {
      if (IsDisposing || IsDisposed)
      {
        return;
      }

      // Starts a bracket that OnUndoExecuted closes: the monitor restart is initiated here and
      // confirmed there, and the grid's begin update is paired with its end update.
      InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();      

      if (VarTableView != null)
      {
        VarTableView.GridActionHandler.InvokeGridActionBeginUpdate();
      }

      base.OnUndoExecuting(sender, e);

    }

    /// <summary>
    /// called by AddLineToJobs, where lines are added to the monitor, modify and force jobs.
    /// </summary>
    /// <param name="line"></param>
    /// <param name="vatDevice"></param>
    /// <param name="iJob"></param>
    /// <param name="iWaitTime"></param>
    /// <param name="singleShot"></param>
    /// <returns></returns>
    internal virtual AppendJobResult AddLineToJob(VarLine line, IVatDeviceInternal vatDevice, VatJob iJob, int iWaitTime, bool singleShot)
    {

      switch (iJob)
      {
        case VatJob.Monitor:
          return AddLineToMonitorJob(line, vatDevice, iWaitTime, singleShot);
        case VatJob.Modify:
          return AddLineToModifyJob(line, vatDevice, iWaitTime, singleShot);
        case VatJob.Force:
          // Force ignores the wait time and the single-shot flag; unknown job types give
          // INVALID_JOB.
          return AddLineToForceJob(line, vatDevice);
        default:
          return AppendJobResult.INVALID_JOB;
      }
    }

    /// <summary>
    /// derived class gets monitorWaitTime here, and in VarTableModify, the ModifyWaitTime
    /// </summary>
    /// <param name="job"></param>
    /// <returns></returns>
    internal virtual int GetWaitTimeForJob(VatJob job)
    {
      switch (job)
      {
        case VatJob.Monitor:
          return MonitorWaitTime;
        case VatJob.Modify:
          return ModifyWaitTime;
        // Force and any other job type get no wait time.
        default:
          return 0;
      }
    }

    /// <summary>
    /// Disposes the monitor jobs of the table.
    /// </summary>
    /// <param name="connectionClosed"></param>
    internal virtual void DisposeJobs(bool connectionClosed)
    {
      if (VarJobCollection == null)
      {
        return;
      }

      // Only monitor jobs are disposed here.
      DisposeMonitorJobs();
    }

    /// <summary>
    /// Stops Jobs that connection is down.
    /// </summary>
    /// <param name="connectionClosed"></param>
    internal virtual void StopRunningJobsWhenGoneOffline(bool connectionClosed)
    {
      if (VarJobCollection == null)
      {
        return;
      }

      // Single-shot jobs are included, and the monitoring flag is cleared whatever the jobs
      // report.
      IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnceSingleShot);
      foreach (VarJob job in jobs)
      {
        job.UpdateWhenGoneOffline();
      }

      m_IsMonitoring = false;
    }

    internal virtual void InstallAndStartSingleShotJobs(VatJob iJob)
    {
      if (VarJobCollection == null)
      {
        return;
      }

      IList<VarJob> jobsNeedingInstall = new List<VarJob>();
      IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(iJob, ExecutionModeFilter.SingleShot);
      foreach (VarJob job in jobs)
      {
        // Empty single-shot monitor jobs are discarded. Force jobs get no wait time update before
        // Install.
        if ((iJob == VatJob.Monitor) && (job.VarValues.Count == 0))
        {
          //Will not be installed, remove jobs with no rows.
          VarJobCollection.RemoveJob(job);
          job.Dispose();
        }
        else
        {
          jobsNeedingInstall.Add(job);
        }
      }
      if (jobsNeedingInstall.Count > 0)
      {
        foreach (VarJob job in jobsNeedingInstall)
        {
          if (iJob == VatJob.Monitor)
          {
            job.UpdateStartWaitTime(MonitorWaitTime);
          }
          else if (iJob == VatJob.Modify)
          {
            job.UpdateStartWaitTime(ModifyWaitTime);
          }

          job.Install();
        }
      }
      else if (jobsNeedingInstall.Count == 0)
      {
        if (iJob == VatJob.Monitor)
        {
          if (VarTableView != null)
          {
            VarTableView.EnableMonitorNowButton();
          }
          ((ISwitchStateNotify)MonitorNow).Enabled();
        }
        else if (iJob == VatJob.Modify)
        {
          if (VarTableView != null)
          {
            VarTableView.EnableModifyNowButton();
          }
        }
      }
    }

    /// <summary>
    /// Installs and starts the cyclic and once jobs of the given job type.
    /// </summary>
    /// <param name="iJob"></param>
    internal virtual void InstallAndStartJobs(VatJob iJob)
    {
      if (VarJobCollection == null)
      {
        return;
      }

      {
        IList<VarJob> jobsNeedingInstall = new List<VarJob>();
        IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(iJob, ExecutionModeFilter.CyclicOnce);
        foreach (VarJob job in jobs)
        {
          if (iJob == VatJob.Monitor)
          {
            // Monitor jobs without values are removed and disposed instead of installed. Modify
            // jobs are installed only when they hold offline values.
            if (job.VarValues == null || job.VarValues.Count == 0)
            {
              VarJobCollection.RemoveJob(job);
              job.Dispose();
            }
            else
            {
              jobsNeedingInstall.Add(job);
            }
          }
          else if (iJob == VatJob.Modify && job.OfflineVarValues != null && job.OfflineVarValues.Count > 0)
          {
            jobsNeedingInstall.Add(job);
          }
        }

        if (jobsNeedingInstall.Count > 0)
        {
          if (iJob == VatJob.Monitor)
          {
            // The expected install count is registered before the first Install call. It is also
            // registered with 0 when nothing is installed.
            VarMonitorJobExecutionManager.StartJobInstallation(jobsNeedingInstall.Count);

            if (null != VarTableView)
            {
              VarTableView.GridActionHandler.InvokeGridAction("UpdateToolbar");
            }
          }
          if (iJob == VatJob.Modify)
          {
            ((VarTableModifyExtension)this).NumberModifyJobsInstalledEventExpected = jobsNeedingInstall.Count;
          }

          for (int i = 0; i < jobsNeedingInstall.Count; i++)
          {
            if (iJob == VatJob.Monitor)
            {
              jobsNeedingInstall[i].UpdateStartWaitTime(MonitorWaitTime);
            }
            else if (iJob == VatJob.Modify)
            {
              jobsNeedingInstall[i].UpdateStartWaitTime(ModifyWaitTime);
            }
            jobsNeedingInstall[i].Install();
          }
        }
        else if (jobsNeedingInstall.Count == 0)
        {
          // Force jobs are never collected above, so a Force request always ends here and only
          // re-enables the force buttons.
          if (iJob == VatJob.Monitor)
          {
            VarMonitorJobExecutionManager.StartJobInstallation(jobsNeedingInstall.Count);

            if (VarTableView != null)
            {
              VarTableView.EnableMonitorButton();
            }

            ((ISwitchStateNotify)Monitor).Enabled();
          }
          else if (iJob == VatJob.Modify)
          {
            if (VarTableView != null)
            {
              VarTableView.EnableModifyButton();
            }
          }
          else if (iJob == VatJob.Force)
          {
            if (VarTableView != null)
            {
              VarTableView.EnableForceButton();
              VarTableView.EnableForceDeleteButton();
            }
          }
        }
      }
    }

    /// <summary>
    /// called when varDeviceHasChanged. baseclass VarTable has to be updated accordingly.
    /// </summary>
    internal virtual void RebuildOfflineJobInOnlineMode()
    {
    }

    /// <summary>
    /// called when varDeviceHasChanged. baseclass VarTable has to be updated accordingly.
    /// </summary>
    internal virtual void RebuildOfflineJobInOfflineMode()
    {
    }


    /// <summary>
    /// 
    /// </summary>
    internal virtual void RebuildOfflineJobs()
    {
    }

    /// <summary>
    /// Delete varvalue from its job.
    /// </summary>
    /// <param name="item"></param>
    /// <param name="ignoreCheckedProperty"></param>
    /// <returns></returns>
    public override bool RemoveMonitorValue(VarValue item, bool ignoreCheckedProperty)
    {
      if (item == null || item.Line == null)
      {
        return false;
      }
      // A checked monitor value is kept unless ignoreCheckedProperty is set. The result is true
      // even when no job held the line.
      if (!ignoreCheckedProperty && item.Checked == true)
      {
        // do not delete row when monitor checkbox is checked
        return false;
      }

      IVarLine line = item.Line;

      // Only the non-single-shot job matching the value's trigger is searched.
      VarMonitorJob jobMon = (VarMonitorJob)GetVarJob(line, VatJob.Monitor, false);
      if (jobMon != null)
      {
        jobMon.RemoveLine(line);
      }

      return true;
    }


    /// <summary>
    /// called if connection to device has changed
    /// </summary>
    /// <param name="resultObject"></param>
    /// <param name="resultArgs"></param>
    internal virtual void OnConnectionStateChange(object resultObject, DeviceResultArgs resultArgs)
    {
      if (resultObject == null || resultArgs == null)
      {
        return;
      }

      //ignore everything if object is disposed, or under dispose
      if (IsDisposed || IsDisposing)
      {
        return;
      }

      var errorMessage = resultArgs.ErrorMessage;
      // Only Connected, StateGoOffline and NotConnected trigger work. Connecting, StateGoOnline
      // and MemoryReset are ignored, and any other state throws VatServiceException.
      switch (resultArgs.ConnectionState)
      {
        case ConnectionState.Connected:
          UpdateFitForJobStatus(true);
          // On reconnect the running force job is recreated before the offline jobs are rebuilt
          // for online mode.
          RecreateRunningForceJob();
          RebuildOfflineJobInOnlineMode();
          break;
        case ConnectionState.StateGoOffline:
          StopRunningJobsWhenGoneOffline(true);
          DisposeMonitorJobs();
          break;
        case ConnectionState.NotConnected:
          UpdateFitForJobStatus(false);
          StopRunningJobsWhenGoneOffline(true);
          DisposeMonitorJobs();
          // The monitor job counters are reset only after the jobs are stopped and disposed, and
          // before the offline jobs are rebuilt.
          VarMonitorJobExecutionManager.ResetMonitorJobCounters();
          RebuildOfflineJobInOfflineMode();
          UpdateOperandMarks();
          break;
        default:
          throw new VatServiceException("Unknown ConnectionState.");
        case ConnectionState.Connecting:
        case ConnectionState.StateGoOnline:
        case ConnectionState.MemoryReset:
          //do nothing
          break;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="cleanManagedResources"></param>
    internal override void Dispose(bool cleanManagedResources)
    {
      // IsDisposing is set first so that job, device and undo handlers arriving during teardown
      // return early. base.Dispose runs in finally, so it still runs if any cleanup step throws.
      try
      {
        IsDisposing = true;
        // base.Dispose has to be called AFTER the disposed flag was set to true because of close subscriber removal!

        if ((m_VarTableView != null) && (!(m_VarTableView is VarTableViewExternal)))
        {
          // if VarTableView is external, it will call Close itself during its own disposal
          m_VarTableView.Close();
          m_VarTableView = null;
        }

        // Jobs are disposed before the wait times, the single-shot lines and the external monitor
        // handler are cleared.
        DisposeJobs(false);
        m_IsMonitoring = false;
        m_MonitorWaitTime = 0;
        m_MonitorSingleShotWaitTime = 0;
        m_MonitorSingleShotVarLines = null;
        m_MonitorJobResultEvent = null;


        if (Device != null)
        {
          VatDevice device = (VatDevice)Device;
          if (device != null)
          {
            device.RemoveTable(this);
            // unsubscribe from events of vatDevice object
            if (m_DeviceResultEvent != null)
            {
              // The stored device handlers were also added to the device, so they are detached
              // here along with the table.
              device.DeviceResultEvent -= m_DeviceResultEvent;
            }
            VarTableForceStatus forceTable = device.GetActiveForceTable() as VarTableForceStatus;
            if (forceTable != null)
            {
              // Delegates compare equal by target and method, so this new instance removes the
              // handler that Open subscribed.
              forceTable.ForceJobResultEvent -= new JobResultHandler(OnVarJobResult);
            }
          }
        }
        m_DeviceResultEvent = null;

        m_CurrentBottomRow = 0;
        m_CurrentTopRow = 0;
      }
      finally
      {
        base.Dispose(cleanManagedResources);
      }
    }

    /// <summary>
    /// Updates all var lines of the table after an ident changed event.
    /// </summary>
    public override void SpecialUpdateOfVarLinesAfterIdentChangedEvent()
    {
      if (IsDisposing || IsDisposed)
      {
        return;
      }

      if (VarLineCollection == null)
      {
        return;
      }

      // All lines are updated inside one restart bracket, so monitor jobs are restarted once
      // rather than per line.
      InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();

      foreach (IVarLineInternal line in VarLineCollection)
      {
        // Each line gets its own update object.
        DelayedVarLineUpdateAfterModify lineUpdate = new DelayedVarLineUpdateAfterModify();
        lineUpdate.Update(line);
      }
      ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
    }
    #endregion

    #region OnVarJobResult and monitor only

    /// <summary>
    /// 
    /// </summary>
    /// <param name="resultObject"></param>
    /// <param name="resultArgs"></param>
    protected internal void OnVarJobResult(object resultObject, JobResultArgs resultArgs)
    {
      if (resultObject == null || resultArgs == null)
      {
        return;
      }

      if (IsDisposed || IsDisposing)
      {
        return;
      }

      // A result object that is not a VarJob throws InvalidCastException. Force results from the
      // device's force table arrive here too.
      VarJob job = (VarJob)resultObject;
      switch (job.VarJobType)
      {
        case VatJob.Monitor:
          OnVarMonitorJobResult(resultObject, resultArgs);
          break;
        case VatJob.Modify:
          OnVarModifyJobResult(resultObject, resultArgs);
          break;
        case VatJob.Force:
          OnVarForceJobResult(resultObject, resultArgs);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Appends the line to the matching monitor job, when its monitor value is checked.
    /// </summary>
    /// <param name="line"></param>
    /// <param name="vatDevice"></param>
    /// <param name="iWaitTime"></param>
    /// <param name="singleShot"></param>
    /// <returns></returns>
    private AppendJobResult AddLineToMonitorJob(VarLine line, IVatDeviceInternal vatDevice, int iWaitTime, bool singleShot)
    {
      AppendJobResult result = AppendJobResult.INVALID_JOB;
      IVarValue monitorValue = line.MonitorValue;
      // A line without a checked monitor value is not added and no job is created; the result is
      // then INVALID_JOB.
      if (monitorValue != null && monitorValue.Checked)
      {
        VarMonitorJob job = GetVarMonitorJob(vatDevice, monitorValue.GetTrigger(), iWaitTime, singleShot);
        result = job.Append(line);
      }
      return result;
    }

    /// <summary>
    /// Returns the monitor job for the trigger, a new one is created when none exists.
    /// </summary>
    /// <param name="vatDevice"></param>
    /// <param name="varTrigger"></param>
    /// <param name="iWaitTime"></param>
    /// <param name="singleShot"></param>
    /// <returns></returns>
    private VarMonitorJob GetVarMonitorJob(IVatDeviceInternal vatDevice, IVarTrigger varTrigger, int iWaitTime, bool singleShot)
    {
      VatJob jobType = VatJob.Monitor;
      VarMonitorJob job = (VarMonitorJob)GetVarJob(jobType, varTrigger, singleShot);
      if (job == null)
      {
        // Single-shot jobs are created on LoopTime so that the lookup above finds them again.
        IVarTrigger trigger = singleShot ? VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.LoopTime) : varTrigger;
        job = new VarMonitorJob(this, vatDevice, iWaitTime, trigger, OptimizeLevel, new JobResultHandler(OnVarJobResult));
        job.SingleShot = singleShot;
        // Uses the one handler created in Open, so every job of this table shares the same
        // delegate.
        if (JobLimitationExceededHandlerProperty != null)
        {
          job.JobLimitationExceeded += JobLimitationExceededHandlerProperty;
        }
        VarJobCollection.AddJob(job);
      }
      return job;
    }

    /// <summary>
    /// Adds the lines of the client area to the monitor jobs and installs them.
    /// </summary>
    /// <returns></returns>
    private bool StartMonitorJobs()
    {
      VatJob jobType = VatJob.Monitor;
      VatDevice device = (VatDevice)Device;
      if (device == null)
      {
        return false;
      }
      if (!device.CanJob(VarJobBase.GetDebugJobType(jobType)))
      {
        return false;
      }

      int topRow = m_CurrentTopRow;
      int bottomRow = m_CurrentBottomRow;
      // An empty table is marked as monitoring at once, although no job is installed.
      if (VarLineCollection.Count == 0)
      {
        bottomRow = 0;
        m_IsMonitoring = true;
      }

      // Muted lines are skipped; the bottom row is exclusive.
      for (int i = topRow; i < bottomRow; i++)
      {
        VarLine line = (VarLine)VarLineCollection[i];
        if (!line.Mute)
        {
          AddLineToJob(line, device, jobType, MonitorWaitTime, false);
        }
      }

      // The rows of this start are recorded before the jobs are installed.
      LastMonitorStartBottomRow = m_CurrentBottomRow;
      LastMonitorStartTopRow = m_CurrentTopRow;
      InstallAndStartJobs(jobType);
      return true;
    }

    /// <summary>
    /// Adds the given lines, or the lines of the client area, to single shot monitor jobs and installs them.
    /// </summary>
    /// <returns></returns>
    private bool SingleShotMonitor()
    {
      VatJob jobType = VatJob.Monitor;
      VatDevice device = (VatDevice)Device;
      if (device == null)
      {
        return false;
      }
      if (!device.CanJob(VarJobBase.GetDebugJobType(jobType)))
      {
        return false;
      }

      if (m_MonitorSingleShotVarLines == null)
      {
        int topRow = m_CurrentTopRow;
        int bottomRow = m_CurrentBottomRow;
        if (VarLineCollection.Count == 0)
        {
          bottomRow = 0;
        }

        for (int i = topRow; i < bottomRow; i++)
        {
          VarLine line = (VarLine)VarLineCollection[i];
          if (!line.Mute)
          {
            AddLineToJob(line, device, jobType, m_MonitorSingleShotWaitTime, true);
          }
        }
      }
      else
      {
        for (int i = 0; i < m_MonitorSingleShotVarLines.Length; i++)
        {
          // Each given line must be a VarLine, or the cast throws.
          VarLine line = (VarLine)m_MonitorSingleShotVarLines[i];
          if (!line.Mute)
          {
            AddLineToJob(line, device, jobType, m_MonitorSingleShotWaitTime, true);
          }
        }
      }

      InstallAndStartSingleShotJobs(jobType);
      // Cleared so that the next single shot without lines falls back to the client area.
      m_MonitorSingleShotVarLines = null;
      return true;
    }

    /// <summary>
    /// Removes all running monitor jobs.
    /// </summary>
    private void StopMonitorJobs()
    {
      // Jobs are collected first and removed afterwards, so Remove is never called while the job
      // enumeration is being walked.
      IList<VarJob> jobsToRemove = new List<VarJob>();
      int cyclicJobCount = 0;
      IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnce);
      foreach (VarJob job in jobs)
      {
        if (job.IsJobRunning && !job.IsJobRemoved)
        {
          if (job.VarJobExecutionMode == ExecutionMode.Cyclic)
          {
            cyclicJobCount++;
          }
          jobsToRemove.Add(job);
        }
      }

      if (jobsToRemove.Count > 0)
      {
        // The expected removal count is registered before any Remove call, so each removal result
        // is counted against it.
        VarMonitorJobExecutionManager.StartJobRemoving(jobsToRemove.Count);
        if (VarTableView != null)
        {
          VarTableView.GridActionHandler.InvokeGridAction("UpdateToolbar");
        }
        foreach (VarJob job in jobsToRemove)
        {
          job.Remove();
        }
        jobsToRemove.Clear();
      }

      // Keeps the monitoring flag set while a restart is in progress, because the removed jobs are
      // reinstalled afterwards.
      if (!VarMonitorJobExecutionManager.IsRestartingMonitorJobs)
      {
        m_IsMonitoring = false;
      }

      // The Monitor and Monitor now controls are re-enabled here only when no running cyclic job
      // was being removed.
      if (cyclicJobCount == 0)
      {
        if (VarTableView != null)
        {
          VarTableView.EnableMonitorButton();
          VarTableView.EnableMonitorNowButton();
        }
        ((ISwitchStateNotify)Monitor).Enabled();
        ((ISwitchStateNotify)MonitorNow).Enabled();
      }
    }

    /// <summary>
    /// Removes and disposes all monitor jobs.
    /// </summary>
    private void DisposeMonitorJobs()
    {
      if (VarJobCollection == null)
      {
        return;
      }

      // Single-shot jobs are included, and the flag is cleared even when no job existed.
      IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnceSingleShot);
      foreach (VarJob job in jobs)
      {
        VarJobCollection.RemoveJob(job);
        job.Dispose();
      }
      m_IsMonitoring = false;
    }

    /// <summary>
    /// This method evaluates the job results of all VarJobs installed for monitoring.
    /// For job results Added and Started, attribut IsMonitoring may be set.
    /// For job results Removed and Stopped, the job is removed and disposed.
    /// In any case, the results are forwarded to the external event handler.
    /// </summary>
    /// <param name="resultObject">The VarJob with the indicated result.</param>
    /// <param name="resultArgs">The result arguments.</param>
    private void OnVarMonitorJobResult(object resultObject, JobResultArgs resultArgs)
    {
      if (resultObject == null || resultArgs == null)
      {
        return;
      }

      //ignore everything if object is disposed, or under dispose
      if (IsDisposed || IsDisposing)
      {
        return;
      }

      VarJob job = (VarJob)resultObject;
      ExecutionMode jobMode = job.VarJobExecutionMode;

      switch (resultArgs.Result)
      {
        case JobResult.Added:
        case JobResult.Started:

          if (ExecutionMode.SingleShot != jobMode)
          {
            // update monitoring flag
            if (job.Trigger != GetTriggerByName(PreDefinedTrigger.LoopTime.ToString()) &&
                job.IsJobRunning &&
                !m_IsMonitoring)
            {
              m_IsMonitoring = true;
            }
          }
          break;

        case JobResult.Stopped:
          //we have stopped this cyclic job, verify the flag, if there is another one still running         
          VerifyMonitorStatus();
          break;

        case JobResult.Respond:
          VerifyMonitorStatus();
          break;

        case JobResult.Removed:
          // update monitoring flag
          VerifyMonitorStatus();
          break;

        default:
          break;
      }

      // call external event handler
      if (m_MonitorJobResultEvent != null)
      {
        m_MonitorJobResultEvent(resultObject, resultArgs);
      }

      //auto remove and dispose the job when runtime jobs was removed.
      if (JobResult.Removed == resultArgs.Result || JobResult.Stopped == resultArgs.Result)
      {
        VarJobCollection.RemoveJob(job);
        job.Dispose();
      }
    }
    #endregion

    /// <summary>
    /// Called when device has changed its state. This handler is passed from Vat.Device, that is a data keeper.
    /// </summary>
    /// <param name="device"></param>
    private void OnDeviceConditionChanged(IVatDeviceInternal device)
    {
      // check for dispose state, when this handler called
      if (device == null)
      {
        return;
      }

      if (IsDisposed || IsDisposing)
      {
        return;
      }

      // Stopped or halted and running states are handled the same way; other states do nothing.
      // Only smart-trigger cyclic jobs on devices that are not Plus devices are updated, and only
      // while monitoring.
      if (device.CurrentOperatingState.IsStoppedOrHalted)
      {
        if (IsMonitoring && VarJobCollection != null)
        {
          // find all smart monitoring jobs, run the method on them.
          IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.Cyclic);
          // Every job returned here must be a VarMonitorJob, or the foreach cast throws.
          foreach (VarMonitorJob job in jobs)
          {
            if (job.IsTriggerSmart && !job.VatDevice.IsPlusDevice)
            {
              job.ApplyDeviceConditionChanged();
            }
          }
        }
      }
      else if (device.CurrentOperatingState.IsRunning)
      {
        if (IsMonitoring && VarJobCollection != null)
        {
          // find all smart monitoring jobs, run the method on them.
          IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.Cyclic);
          foreach (VarMonitorJob job in jobs)
          {
            if (job.IsTriggerSmart && !job.VatDevice.IsPlusDevice)
            {
              job.ApplyDeviceConditionChanged();
            }
          }
        }
      }
    }
  }
}
