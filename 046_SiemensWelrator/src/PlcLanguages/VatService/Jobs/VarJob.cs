namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
  using Siemens.Welrator.PlcLanguages.VatService;
  using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
  using Siemens.Welrator.Lang.Model.Debugging;
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
  using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
  using System.Linq;
  using Debug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
  using JobState = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobState;
  using TriggerMode = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerMode;
  using TriggerEvent = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerEvent;
  using AppendJobResult = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.AppendJobResult;
  using Veh = Siemens.Welrator.PlcLanguages.PLInterface.VariableHandling;


  /// <summary>
  /// Class which represents a Var job.
  /// </summary>
  abstract internal class VarJob : VarJobBase, IVarJobInternal
  {

    #region Constant & Readonly

    /// <summary>
    /// This is the standard start wait time. The constructor overrides it, and Dispose restores it.
    /// </summary>
    private const int StdJobStartWaitTime = 200;
    int m_JobStartWaitTime = StdJobStartWaitTime;

    #endregion

    #region Fields

    private Debug.IDebugDevice m_DebugDevice;
    private IVarTriggerInternal m_VarTrigger;
    private List<IVarLine> m_ValueList;
    private List<IVarLine> m_OldLineList;
    private Debug.JobResultHandler m_DebugJobResultAsync;

    #endregion

    #region Members

    bool m_FirstRunFinished;
    bool m_IsJobRemoved;
    bool m_IsJobRunning;
    /// <summary>
    /// True, when the job resources are requested from the device.
    /// Indicates, when waiting for the installed event.
    /// </summary>
    bool m_JobInstallationInProgress;
    bool m_JobRemovingInProgess;

    Debug.JobResultHandler m_JobResultAsync;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the debug device of the job.
    /// </summary>
    protected Debug.IDebugDevice DebugDevice
    {
      get
      {
        return m_DebugDevice;
      }
    }

    /// <summary>
    /// Gets the var job trigger.
    /// </summary>
    protected IVarTriggerInternal VarTrigger
    {
      get
      {
        return m_VarTrigger;
      }
    }

    protected int JobStartWaitTime
    {
      get { return m_JobStartWaitTime; }
      set { m_JobStartWaitTime = value; }
    }
    /// <summary>
    /// Gets or sets the value list which provides the current results.
    /// </summary>
    internal List<IVarLine> ValueList
    {
      get
      {
        return m_ValueList;
      }
      set
      {
        m_ValueList = value;
      }
    }

    /// <summary>
    /// Gets or sets the list containing old varlines. varlines which contain unsaved values.
    /// </summary>
    internal List<IVarLine> OldLineList
    {
      get
      {
        return m_OldLineList;
      }
      set
      {
        m_OldLineList = value;
      }
    }
    /// <summary>
    /// Gets or sets the debug job result handler.
    /// </summary>
    protected Debug.JobResultHandler DebugJobResultAsync
    {
      get
      {
        return m_DebugJobResultAsync;
      }
      set
      {
        m_DebugJobResultAsync = value;
      }
    }

    /// <summary>
    /// Gets or sets the first run finished.
    /// </summary>
    internal bool FirstRunFinished
    {
      get
      {
        return m_FirstRunFinished;
      }
      set
      {
        m_FirstRunFinished = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is job removed.
    /// </summary>
    internal bool IsJobRemoved
    {
      get
      {
        return m_IsJobRemoved;
      }
      set
      {
        m_IsJobRemoved = value;
      }
    }
    /// <summary>
    /// Gets or sets a value indicating whether this instance is job installed.
    /// </summary>
    public bool IsJobRunning
    {
      get
      {
        return m_IsJobRunning;
      }
      set
      {
        m_IsJobRunning = value;
      }
    }
    /// <summary>
    /// True, when the job resources are requested from the device.
    /// Indicates, when waiting for the installed event.
    /// </summary>
    internal bool JobInstallationInProgress
    {
      get
      {
        return m_JobInstallationInProgress;
      }
      set
      {
        m_JobInstallationInProgress = value;
      }
    }
    /// <summary>
    /// True, when the job resources are requested for removing the job from the device.
    /// Indicates, when waiting for the removed event.
    /// </summary>
    protected bool JobRemovingInProgess
    {
      get
      {
        return m_JobRemovingInProgess;
      }
      set
      {
        m_JobRemovingInProgess = value;
      }
    }

    #endregion
    #region IVarJobInternal Members

    /// <summary>
    /// The var job trigger.
    /// </summary>
    public IVarTriggerInternal Trigger
    {
      get
      {
        return m_VarTrigger;
      }
      set
      {
        m_VarTrigger = value;
      }
    }

    /// <summary>
    /// True when a job is required only one time.
    /// </summary>
    public bool SingleShot
    {
      get
      {
        if (ExecutionMode.SingleShot == VarJobExecutionMode)
        {
          return true;
        }
        return false;
      }
      set
      {
        // Only non-Force jobs with a cyclic trigger can become single shot. The Force check comes
        // first, so a Force job with no trigger never reaches the trigger access. Assigning false
        // never switches the mode back.
        if (VatJob.Force != VarJobType && PreDefinedTrigger.Cyclically == m_VarTrigger.Trigger
            && value)
        {
          VarJobExecutionMode = ExecutionMode.SingleShot;
        }


      }
    }

    #endregion
    #region Constructor

    /// <summary>
    /// Initializes a Var job.
    /// </summary>
    /// <param name="varTable">VarTable on which the job is executed.</param>
    /// <param name="vatDevice">Object of a device implementing the IDebuggable interface.</param>
    /// <param name="varTrigger">Var job trigger.</param>
    /// <param name="jobType">Var job type.</param>
    protected VarJob(IVarTableInternal varTable, IVatDeviceInternal vatDevice, IVarTrigger varTrigger, VatJob jobType, int waitTime)
      : base(varTable, vatDevice, jobType)
    {
      if ((VatJob.Force != jobType) && (varTrigger == null))
      {
        throw new ArgumentNullException("varTrigger", "An unexpected error occured. Could not create VarJob. At least one parameter value was invalid.");
      }
      m_JobStartWaitTime = waitTime;

      // The trigger is kept only if it is a VarTrigger; any other IVarTrigger leaves m_VarTrigger
      // null. Force jobs may pass no trigger at all, so later code must allow for a null trigger.
      m_VarTrigger = varTrigger as VarTrigger;
      m_JobInstallationInProgress = false;
      m_JobRemovingInProgess = false;

      // Only status-bit monitor jobs get a live value list here. Other job types start with an
      // offline value list and a null m_ValueList until something assigns ValueList.
      if (VarJobType == VatJob.MonitorWithValidStatusBits)
      {
        m_ValueList = new List<IVarLine>();
      }
      else
      {
        OfflineVarValues = new List<IVarLine>();
      }
      m_DebugDevice = VatDevice.Device;

    }

    #endregion

    #region IVarJob Members

    /// <summary>
    /// Gets the variable values.
    /// </summary>
    public List<IVarLine> VarValues
    {
      get
      {
        return m_ValueList;
      }
    }
    /// <summary>
    /// virtual Install method.
    /// </summary>
    public virtual void Install()
    {
      // to be implemented in derived classes
    }

    /// <summary>
    /// Starts the job.
    /// </summary>
    public virtual void Start()
    {
      // to be implemented in derived classes
    }
    /// <summary>
    /// Stops the job.
    /// </summary>
    public virtual void Stop()
    {
      // to be implemented in derived classes
    }

    /// <summary>
    /// Removes the job.
    /// </summary>
    public virtual void Remove()
    {
      // to be implemented in derived classes
    }

    /// <summary>
    /// Job Result Event for debug..
    /// </summary>
    public event Debug.JobResultHandler JobResultAsync
    {
      add
      {
        if (null != value)
        {
          m_JobResultAsync += value;
          // A late subscriber to a running job gets an Installed result at once. Changes holds the
          // current number of value lines, so the subscriber can sync without waiting for the next
          // device event.
          if (IsJobRunning)
          {
            // if the job already installed, fire the event immediately for the new subscriber.
            Debug.JobResultArgs debugJobResultArgs = new Debug.JobResultArgs();
            debugJobResultArgs.Result = Debug.JobResult.Installed;
            debugJobResultArgs.Changes = m_ValueList.Count;
            value(this, debugJobResultArgs);
          }
        }
      }

      remove
      {
        if (null != value)
        {
          if (null != m_JobResultAsync)
          {
            m_JobResultAsync -= value;
          }
          // An unsubscribing client gets a final Removed result while the job still runs. This
          // lets it tear down its view even though the job keeps running for other subscribers.
          if (IsJobRunning)
          {
            // if the job already installed, fire the removed event immediately for the the unsubscribing form
            Debug.JobResultArgs debugJobResultArgs = new Debug.JobResultArgs();
            debugJobResultArgs.Result = Debug.JobResult.Removed;
            debugJobResultArgs.Changes = m_ValueList.Count;
            value(this, debugJobResultArgs);
          }
        }
      }
    }
    #endregion
    #region IDisposable Member
    /// <summary>
    /// Dispose method for disposing the object.
    /// </summary>
    protected override void Dispose(bool cleanManagedResources)
    {
      // Fields are reset inside try so base.Dispose always runs, even if a reset throws.
      try
      {
        m_DebugDevice = null;
        m_VarTrigger = null;
        // The wait time goes back to the standard value instead of the one passed to the
        // constructor.
        m_JobStartWaitTime = StdJobStartWaitTime;

        if (null != m_ValueList)
        {
          m_ValueList.Clear();
          m_ValueList = null;
        }
        if (null != m_OldLineList)
        {
          m_OldLineList.Clear();
          m_OldLineList = null;
        }
        m_DebugJobResultAsync = null;
        m_FirstRunFinished = false;
        m_IsJobRemoved = false;
        m_IsJobRunning = false;
        m_JobInstallationInProgress = false;
        m_JobInstallationInProgress = false;
        m_JobRemovingInProgess = false;
        m_JobResultAsync = null;
      }
      finally
      {
        base.Dispose(cleanManagedResources);
      }

    }
    #endregion
    #region Internal Methods

    /// <summary>
    /// Is called by the debug device when the device state has changed to offline.
    /// </summary>
    internal virtual void UpdateWhenGoneOffline()
    {
      // to be implemented in derived classes
    }
    /// <summary>
    /// Rebuild the complete debug job with the slim offline copy with the new operating mode connected to online
    /// </summary>
    internal override void RebuildOfflineJobInOnlineMode()
    {
      // to be implemented in derived classes
    }

    internal override void RebuildOfflineJobInOfflineMode()
    {
    }

    internal virtual void UpdateStartWaitTime(int newStartWaitTime)
    {
      // to be implemented in derived classes
    }

    /// <summary>
    /// handles the job result and fires the client notification on new data along with the vartable notification.
    /// </summary>
    /// <param name="resultObject">debugmodel.DebugJob for whom the JobResult event is raised.</param>
    /// <param name="debugJobResultArgs">JobResultEventArgs containing the debugging results and debug job result.</param>
    internal void OnDebugJobResult(object resultObject, Debug.JobResultArgs debugJobResultArgs)
    {
      if (null == resultObject || null == debugJobResultArgs)
      {
        return;
      }
      // Results that arrive while the table is being disposed, or after it was disposed, are
      // dropped. Handlers would otherwise touch lines the table is releasing.
      if (Table.IsDisposing || Table.IsDisposed)
      {
        //The notification is skipped, when 
        //the varStable is either disposing or it is already disposed.
        return;
      }

      OnDebugJobResultInternal(resultObject, debugJobResultArgs);
    }
    /// <summary>
    /// Derived jobs do the real handling here. OnDebugJobResult calls it only with non-null
    /// arguments and a live table.
    /// </summary>
    protected abstract void OnDebugJobResultInternal(object resultObject, Debug.JobResultArgs debugJobResultArgs);


    protected void FireClientNotification(Debug.JobResultArgs debugJobResultArgs)
    {
      // call all the job result event subscribers
      if (null != m_JobResultAsync)
      {
        // Subscribers run synchronously on the thread that delivered the device result, one after
        // another in subscription order.
        m_JobResultAsync(this, debugJobResultArgs);
      }
    }

    #endregion

    #region Rx

    protected void FireJobRemovedEvent()
    {
      bool IsJobShouldBeRemoved = false;
      // This runs only for a job that is running and not yet marked removed, so repeated calls
      // raise Removed at most once. Jobs other than FreeSelect and status-bit monitor jobs, jobs
      // without a trigger, and triggers not in Enabled or OneShot mode are always removed.
      if (false == m_IsJobRemoved && true == m_IsJobRunning)
      {
        if (VatJob.FreeSelect == VarJobType || VatJob.MonitorWithValidStatusBits == VarJobType)
        {
          if (null != m_VarTrigger)
          {
            if (TriggerMode.Enabled == m_VarTrigger.DebugTriggerMode || TriggerMode.OneShot == m_VarTrigger.DebugTriggerMode)
            {
              // For example, a Run-event trigger is removed when the device is running or
              // starting. A Stop, StopOrHaltmode or Run trigger is removed when the device is
              // stopped or halted.
              if (VatDevice.CurrentOperatingState.IsRunning || VatDevice.CurrentOperatingState.IsStarting)
              {
                if (TriggerEvent.Run == m_VarTrigger.DebugTriggerEvent)
                {
                  IsJobShouldBeRemoved = true;
                }
              }
              else if (VatDevice.CurrentOperatingState.IsStoppedOrHalted)
              {
                if (TriggerEvent.Stop == m_VarTrigger.DebugTriggerEvent || TriggerEvent.StopOrHaltmode == m_VarTrigger.DebugTriggerEvent || TriggerEvent.Run == m_VarTrigger.DebugTriggerEvent)
                {
                  IsJobShouldBeRemoved = true;
                }
              }
              // A disconnected device removes the job whatever the operating state.
              if (!VatDevice.IsConnected())
              {
                IsJobShouldBeRemoved = true;
              }
            }
            else
            {
              // Not TriggerMode Enabled OR OneShot
              IsJobShouldBeRemoved = true;
            }
          }
          else
          {
            IsJobShouldBeRemoved = true;
          }
        }
        else
        {
          // Not VatJob.FreeSelect or VatJob.MonitorWithValidStatusBits
          IsJobShouldBeRemoved = true;
        }
      }
      if (IsJobShouldBeRemoved)
      {
        // The flags are updated before subscribers are notified. Handlers then see the job as
        // removed, and a re-entrant call does not fire again.
        m_IsJobRemoved = true;
        m_JobRemovingInProgess = false;
        m_IsJobRunning = false;

        Debug.JobResultArgs debugJobResultArgs = new Debug.JobResultArgs();
        // Changes is left unset here, unlike the Removed result sent to an unsubscribing client.
        debugJobResultArgs.Result = Debug.JobResult.Removed;
        FireClientNotification(debugJobResultArgs);
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Method to clear all the data stored in the valuelist
    /// </summary>
    protected void CleanValueList()
    {
      if (null != (object)m_ValueList)
      {
        // The current lines are copied before the list is cleared, so OldLineList still holds them
        // after m_ValueList is set to null.
        m_OldLineList = new List<IVarLine>(m_ValueList);
        for (int valueIndex = 0, varValueCount = m_ValueList.Count; valueIndex < varValueCount; valueIndex++)
        {
          VarLine varLine = (VarLine)m_ValueList[valueIndex];
          if (null != (object)m_ValueList[valueIndex])
          {
            var varValue = varLine.GetValue(VarJobType) as VarValue;
            if (null != varValue)
            {
              // Each value is detached from this job, and appending results is turned off, so
              // later device data is not written into lines this job no longer owns.
              varValue.DetachVarJob(true, SingleShot, false);
              varValue.AppendJobResult = AppendJobResult.No;
            }
          }
        }
        // After this the job has no value list. Code that reads ValueList or VarValues must expect
        // null until a new list is assigned.
        m_ValueList.Clear();
        m_ValueList = null;
      }
    }

    /// <summary>
    /// Method to get Old varlines from the new varvalues
    /// </summary>
    protected internal List<IVarLine> GetOldLineList(List<IVarValue> valueList)
    {
      if (null == valueList)
      {
        // A null input gives a null result, not an empty list.
        return default(List<IVarLine>);
      }
      List<IVarLine> lines = new List<IVarLine>(valueList.Count);
      // There is one line per value, in the same order, including duplicates when several values
      // share a line.
      lines.AddRange(valueList.Select(value => value.Line));
      return lines;
    }
    /// <summary>
    /// Checking the debugJob state and the corresponding JobResult
    /// Valid States:
    /// Standard State for Polling or Standard State for SingleShot or Standard State for StatusBit
    /// JobResult
    /// Installed   - JobState.Installed is set when send. DebugJob gets the event.
    /// Removed     - A removed event is send after the method call Remove within DebugJob.
    ///             - A removed event can also be send by DebugJob, when it is called by the device.
    /// DataChanged - New data from the device has arrived. JobResultArgs must include the debugResult.
    /// Error       - The job installation was not successful or it throws an error.
    /// NotExecuted - Debug job is configured not to be executed.
    /// </summary>
    protected bool CheckStateAndJobResult(Debug.JobResult jobResult, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugJob debugJob)
    {
      // Returning false means the result is ignored because it is stale, for example one that
      // arrives after removal has started. An exception means the result does not fit the job's
      // state. Returning true means the caller may process it. Each "(int)F == (int)(JobState &
      // F)" test checks that flag F is set in JobState.
      switch (jobResult)
      {
        case Debug.JobResult.Installed:
          // A status-bit job still waiting for installation ignores this Installed result, and so
          // does a job being removed.
          if ((JobInstallationInProgress && (VatJob.MonitorWithValidStatusBits == VarJobType))
            || (JobRemovingInProgess || IsJobRemoved))
          {
            return false;
          }
          // On a non-plus device, a status-bit job with a device-state or cyclic trigger, or a
          // polling continuous job, is accepted without checking JobState.
          if (VatJob.MonitorWithValidStatusBits == VarJobType &&
            VatDevice != null && !VatDevice.IsPlusDevice &&
                ((PreDefinedTrigger.Cyclically == Trigger.Trigger ||
                  PreDefinedTrigger.DeviceInRun == Trigger.Trigger ||
                  PreDefinedTrigger.DeviceInStop == Trigger.Trigger ||
                  PreDefinedTrigger.DeviceStartupStop == Trigger.Trigger) ||
                  (PreDefinedTrigger.Continuously == Trigger.Trigger && VatJob.MonitorWithValidStatusBits == VarJobType
                    && ((VarMonitorJob)this).IsPolling))
              )
          {
            return true;
          }
          // On a non-plus device, a FreeSelect job with a cyclic or device-state trigger must have
          // both PollingStarted and SingleShot set.
          if (VatJob.FreeSelect == VarJobType &&
            VatDevice != null && !VatDevice.IsPlusDevice &&
                  (PreDefinedTrigger.Cyclically == Trigger.Trigger ||
                   PreDefinedTrigger.DeviceInRun == Trigger.Trigger ||
                   PreDefinedTrigger.DeviceInStop == Trigger.Trigger ||
                   PreDefinedTrigger.DeviceStartupStop == Trigger.Trigger)
              )
          {
            if (!(((int)JobState.PollingStarted == ((int)(JobState & JobState.PollingStarted))) &&
                ((int)JobState.SingleShot == ((int)(JobState & JobState.SingleShot)))))
            {
              throw new VatServiceException("Invalid VarJob state '" + JobState.ToString() +
                "' for result event '" + jobResult.ToString() +
                "' received ! Expected job state:'" + Debug.JobState.Installed.ToString() +
                "'. DebugJob Type:'" + debugJob.JobType.ToString() + "' State:'" + debugJob.JobState.ToString() + "' JobName:'" + debugJob.JobName + "'.");
            }
          }
          if (VatJob.FreeSelect == VarJobType || VatJob.MonitorWithValidStatusBits == VarJobType)
          {
            // Continuous triggers on non-plus devices get the same flag check for both job types.
            if (PreDefinedTrigger.Continuously == Trigger.Trigger && VatDevice != null && !VatDevice.IsPlusDevice)
            {
              if (!(((int)JobState.PollingStarted == ((int)(JobState & JobState.PollingStarted))) &&
                ((int)JobState.SingleShot == ((int)(JobState & JobState.SingleShot)))))
              {
                throw new VatServiceException("Invalid VarJob state '" + JobState.ToString() +
               "' for result event '" + jobResult.ToString() +
               "' received ! Expected job state:'" + Debug.JobState.Installed.ToString() +
               "'. DebugJob Type:'" + debugJob.JobType.ToString() + "' State:'" + debugJob.JobState.ToString() + "' JobName:'" + debugJob.JobName + "'.");
              }
            }
          }
          // All remaining Installed results need PollingStarted and SingleShot set.
          if (!(((int)JobState.PollingStarted == ((int)(JobState & JobState.PollingStarted))) &&
                    ((int)JobState.SingleShot == ((int)(JobState & JobState.SingleShot)))
                    ))
          {
            throw new VatServiceException("Invalid VarJob state  '" + JobState.ToString() +
              "' for result event '" + jobResult.ToString() +
              "' received ! Expected job state:'" + Debug.JobState.InstalledAndStarted.ToString() +
              "'. DebugJob Type:'" + debugJob.JobType.ToString() + "' State:'" + debugJob.JobState.ToString() + "' JobName:'" + debugJob.JobName + "'.");
          }
          // An Installed result while installation is still flagged as in progress is treated as
          // out of order.
          if (JobInstallationInProgress)
          {
            throw new VatServiceException("Invalid VarJob event '" + jobResult.ToString() + "' received before the event Installed was received for the JobType '" + VarJobType.ToString() + "' ! DebugJob Type:'" + debugJob.JobType.ToString() + "' State:'" + debugJob.JobState.ToString() + "' JobName:'" + debugJob.JobName + "'");
          }

          break;
        case Debug.JobResult.NotExecuted:
          if (JobRemovingInProgess || IsJobRemoved)
          {
            return false;
          }
          if (!(((int)JobState.PollingStarted == ((int)(JobState & JobState.PollingStarted))) &&
            ((int)JobState.SingleShot == ((int)(JobState & JobState.SingleShot)))))
          {
            throw new VatServiceException("Invalid VarJob state '" + JobState.ToString() +
              "' for result event '" + jobResult.ToString() +
              "' received ! Expected job state:'" + Debug.JobState.Installed.ToString() +
              "'. DebugJob Type:'" + debugJob.JobType.ToString() + "' State:'" + debugJob.JobState.ToString() + "' JobName:'" + debugJob.JobName + "'.");
          }
          // For status-bit jobs, NotExecuted is accepted without an installation in progress only
          // during a monitor option level change or while polling.
          if (!JobInstallationInProgress && VatJob.MonitorWithValidStatusBits == VarJobType
            && !((VarMonitorJob)this).MonOptLevelChangeInProgress && !((VarMonitorJob)this).IsPolling)
          {
            throw new VatServiceException("Invalid VarJob event '" + jobResult.ToString()
              + "' received as there was no job installation in progress."
              + " DebugJob Type:'" + debugJob.JobType.ToString()
              + "' State:'" + debugJob.JobState.ToString() +
              "' JobName:'" + debugJob.JobName + "'");
          }
          break;
        case Debug.JobResult.DataChanged:
          if ((JobRemovingInProgess || IsJobRemoved))
          {
            return false;
          }
          // DataChanged also requires ProcessingNewData to be set.
          if (!(((int)JobState.PollingStarted == ((int)(JobState & JobState.PollingStarted))) &&
                    ((int)JobState.SingleShot == ((int)(JobState & JobState.SingleShot)) &&
                    ((int)JobState.ProcessingNewData == ((int)(JobState & JobState.ProcessingNewData)))
                    )))
          {
            throw new VatServiceException("Invalid VarJob state '" + JobState.ToString() +
                    "' for result event '" + jobResult.ToString() +
                    "' received ! Expected job state:'" + Debug.JobState.InstalledAndStarted.ToString() +
                    "'. DebugJob Type:'" + debugJob.JobType.ToString()
                    + "' State:'" + debugJob.JobState.ToString()
                    + "' JobName:'" + debugJob.JobName + "'.");
          }
          if (JobInstallationInProgress)
          {
            throw new VatServiceException("Invalid VarJob event '" + jobResult.ToString()
              + "' received as there was no job installation in progress."
              + " DebugJob Type:'" + debugJob.JobType.ToString()
              + "' State:'" + debugJob.JobState.ToString() + "' JobName:'" + debugJob.JobName + "'.");
          }

          break;
        case Debug.JobResult.Error:
          if ((JobRemovingInProgess ||
              IsJobRemoved))
          {
            return false;
          }
          // Error requires ProcessingNewData to be clear.
          if (!(((int)JobState.PollingStarted == ((int)(JobState & JobState.PollingStarted))) &&
                ((int)JobState.SingleShot == ((int)(JobState & JobState.SingleShot))) &&
                ((int)JobState.ProcessingNewData != ((int)(JobState & JobState.ProcessingNewData)))
                ))
          {
            throw new VatServiceException("Invalid VarJob state '" + JobState.ToString()
              + "' for result event '" + jobResult.ToString()
              + "' received ! Expected job state:'"
              + Debug.JobState.Installed.ToString()
              + "'. DebugJob Type:'" + debugJob.JobType.ToString() + "' State:'" + debugJob.JobState.ToString()
              + "' JobName:'" + debugJob.JobName + "'.");
          }
          if (JobInstallationInProgress)
          {
            throw new VatServiceException("Invalid VarJob event '" + jobResult.ToString()
              + "' received as there was no job installation in progress."
              + " DebugJob Type:'" + debugJob.JobType.ToString()
              + "' State:'" + debugJob.JobState.ToString() + "' JobName:'" + debugJob.JobName + "'.");
          }
          break;

        case Debug.JobResult.Removed:
          // Force jobs skip the state check for Removed. Other jobs must have PollingStarted set,
          // with SingleShot and ProcessingNewData both clear.
          if (VatJob.Force != VarJobType)
          {
            if (!(((int)JobState.PollingStarted == ((int)(JobState & JobState.PollingStarted))) &&
                  ((int)JobState.SingleShot != ((int)(JobState & JobState.SingleShot))) &&
                  ((int)JobState.ProcessingNewData != ((int)(JobState & JobState.ProcessingNewData)))
                  ))
            {
              throw new VatServiceException("Invalid VarJob state '" + JobState.ToString()
                + "' for result event '" + jobResult.ToString() + "' received ! Expected job state:'"
                + Debug.JobState.ReadyForStartup.ToString()
                + "'. DebugJob Type:'" + debugJob.JobType.ToString()
                + "' State:'" + debugJob.JobState.ToString() +
                "' JobName:'" + debugJob.JobName + "'.");
            }
          }
          // Removed is rejected while installation is flagged as in progress, for every job type.
          if (JobInstallationInProgress)
          {
            throw new VatServiceException("Invalid VarJob event '" + jobResult.ToString()
              + "' received as there was no job installation in progress."
              + " DebugJob Type:'" + debugJob.JobType.ToString()
              + "' State:'" + debugJob.JobState.ToString() + "' JobName:'" + debugJob.JobName + "'.");
          }
          break;
      }
      return true;
    }
    #endregion
  }
}
