/*
 * Drives cyclic monitoring of a variable table. A Switch records whether monitoring is on
 * (IsActive) and whether it may be toggled (Enabled), and the table's device and job events feed
 * back into that state. Start switches on and, if the device is not ready, first connects or goes
 * online; it leaves flags set so that the later Online event re-enters Start and installs the
 * monitor jobs. Stop switches off and removes the jobs. An Offline event resets the pending flags,
 * clears the shown monitor values of the visible rows and reports the stop.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Views;
using Siemens.Welrator.Lang.VAT.VatService.DOLInternal;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
  using Siemens.Welrator.Lang.VatService.OnlineServices.GoOnlineSupport;

  internal class Monitoring : IMonitoring
  {
    private Action<MonitorStateChangeResultArgs> FireMonitorStateChanged { get; }

    private IVarTableInternal Table { get; }

    private int MonitorWaitTime { get; }

    private IWorkingContext ViewWorkingContext { get; }

    /// <summary>
    /// Marks a start that is still waiting for a connection; the Online handler resumes Start only
    /// while it is true.
    /// </summary>
    private bool m_StartMonitorJob;
    /// <summary>
    /// True once the device is known to be connected, which lets Start skip the connect step;
    /// cleared on Offline.
    /// </summary>
    private bool m_ReadyForMonitor;
    /// <summary>
    /// Marks that the current connection attempt was made for Start, so the Online event should
    /// resume monitoring.
    /// </summary>
    private bool m_NewConnectionInitiatedMonitor;
    private bool m_IsOnline;
    /// <summary>
    /// Set by the Disconnecting event so that the following Offline event reports no FullyStopped.
    /// </summary>
    private bool m_Disconnecting;

    /// <summary>
    /// switch to de/activate monitor
    /// </summary>
    private ISwitch MonitorSwitch { get; set; }

    /// <summary>
    /// Gets a value indicating whether the monitor value is cyclic.
    /// </summary>
    public bool MonitorCyclicIsActive
    {
      get
      {
        return this.MonitorSwitch.IsActive;
      }
    }

    public Monitoring(
      IVarTableInternal table,
      IWorkingContext viewWorkingContext,
      int monitorWaitTime,
      Action<MonitorStateChangeResultArgs> fireMonitorStateChanged)
    {
      if (table == null)
      {
        throw new ArgumentNullException(nameof(table));
      }

      if (fireMonitorStateChanged == null)
      {
        throw new ArgumentNullException(nameof(fireMonitorStateChanged));
      }

      if (viewWorkingContext == null)
      {
        throw new ArgumentNullException(nameof(viewWorkingContext));
      }

      this.Table = table;
      this.Table.MonitorWaitTime = monitorWaitTime;
      this.MonitorWaitTime = monitorWaitTime;
      this.FireMonitorStateChanged = fireMonitorStateChanged;
      this.ViewWorkingContext = viewWorkingContext;
      // The switch starts enabled and inactive, follows the table's Monitor notification for
      // enabled changes, and reports both enabled and active changes as MonitorStateChange.
      this.MonitorSwitch = new Switch(true, this.Table.Monitor, this.OnMonitorEnabled, this.OnMonitorSwitched);
      // The table reads the cyclic state through this callback, so it sees the live switch value
      // on each read.
      this.Table.SetMonitorCyclicIsActivIndicator(() => { return this.MonitorSwitch.IsActive; });

      this.Table.DeviceResultEvent += this.OnConnectionStateChange;
      this.Table.MonitorJobResultEvent += this.OnVarJobResult;
    }

    /// <summary>
    /// Indicates, if the given table state allows Monitor-Statechanges to be made
    /// </summary>
    /// <remarks>Not allowed: between start/stop jobs, plc-device operaton, monitor is switched off, offline, ...</remarks>
    /// <returns>Monitor allowed or not</returns>
    public bool IsAllowed()
    {
      // if the VarTable is a reference table then monitoring is not allowed
      if (this.Table.IsOpenedInReferenceProject())
      {
        return false;
      }

      // or monitor is switched out
      if (!this.MonitorSwitch.Enabled)
      {
        return false;
      }

      // or jobs are not stopped/fully executed
      if (!(this.Table.AllMonitorJobsInstalled() && this.Table.AllMonitorJobsRemoved()))
      {
        // A state change is refused while job installation or job removal is still unfinished.
        return false;
      }

      return true;
    }

    /// <summary>
    /// starts the monitoring with the current connection/plc-device. Operation may be delayed until connection/plc-device are properly armed.
    /// </summary>
    public void Start()
    {
      // During an optimization-level change the request is dropped, not queued.
      if (this.Table.IsMonOptLevelChangeInProgress)
      {
        // displaying of optimization level will change after monitor change is finished
        return;
      }

      if (!this.Table.IsMonitoring)
      {
        this.MonitorSwitch.SwitchOn();
        // Records the pending start so that the Online handler can resume it once a connection
        // exists.
        this.m_StartMonitorJob = true;

        if (!this.m_ReadyForMonitor)
        {
          // True means a connection is underway or was just opened by go-online; the jobs are left
          // to the Online handler, which calls Start again with m_ReadyForMonitor set.
          if (this.ConnectVatDevicesForMonitor())
          {
            // The switch is disabled only when the visible range holds lines to monitor;
            // OnVarJobResult enables it again on an Ok or OverviewFinished result.
            if (this.Table.VarLineCollection.Count > 0 && this.Table.CurrentTopRow != this.Table.CurrentBottomRow && this.Table.ContainsLinesToMonitor)
            {
              this.MonitorSwitch.Disable();
            }

            this.m_StartMonitorJob = true;
            return;
          }
          else
          {
            // Only an already connected device, flagged by ConnectVatDevicesForMonitor, falls
            // through to start the jobs now; otherwise the switch stays on with no jobs.
            if (!this.m_ReadyForMonitor)
            {
              return;
            }
          }
        }

        if (this.Table.VarLineCollection.Count > 0 && this.Table.CurrentTopRow != this.Table.CurrentBottomRow && this.Table.ContainsLinesToMonitor)
        {
          this.MonitorSwitch.Disable();
        }

        this.Table.StartJobs(VatJob.Monitor, this.MonitorWaitTime);
      }
    }

    /// <summary>
    /// Stops monitoring and restores current connection/plc-device if desired
    /// </summary>
    public void Stop()
    {
      if (this.Table.IsMonOptLevelChangeInProgress)
      {
        // displaying of optimization level will change after monitor change is finished
        return;
      }

      // Unlike Start, this checks the switch state rather than Table.IsMonitoring.
      if (this.MonitorCyclicIsActive)
      {
        if (this.Table.VarLineCollection.Count > 0 && this.Table.CurrentTopRow != this.Table.CurrentBottomRow && this.Table.ContainsLinesToMonitor)
        {
          this.MonitorSwitch.Disable();
        }

        this.MonitorSwitch.SwitchOff();
        this.Table.StopJobs(VatJob.Monitor);

        // The notification goes out only when the visible range has no lines to monitor, the case
        // in which the switch was not disabled above.
        if (this.Table.VarLineCollection.Count > 0 && this.Table.CurrentTopRow != this.Table.CurrentBottomRow && !this.Table.ContainsLinesToMonitor)
        {
          this.FireMonitorStateChanged(new MonitorStateChangeResultArgs(MonitorState.MonitorStateChange));
        }
      }
    }

    /// <summary>
    /// Returns true only while a connection is in progress or after a successful go-online command.
    /// An already connected device returns false but sets m_ReadyForMonitor. A disposing table or a
    /// missing device returns false.
    /// </summary>
    private bool ConnectVatDevicesForMonitor()
    {
      bool deviceConnected = false;
      bool deviceConnecting = false;

      // Cleared first, so a flag left by an earlier attempt cannot make the Online handler resume
      // monitoring.
      this.m_NewConnectionInitiatedMonitor = false;

      if (!this.IsActive)
      {
        return false;
      }

      if (this.Table.Device == null)
      {
        return false;
      }

      IVatDeviceInternal device = (IVatDeviceInternal)this.Table.Device;
      if (device.IsConnecting())
      {
        this.m_NewConnectionInitiatedMonitor = true;
        deviceConnecting = true;
      }
      else
      {
        if (!device.IsConnected())
        {
          if (VarTableView.GoOnlineIfMonitorStarts)
          {
            var serviceFunctions = (IVatServiceFunctions)this.Table.Service;
            var goOnlineSupport = new GoOnlineSupport(serviceFunctions.CommandProcessor, serviceFunctions.OnlineService, this.ViewWorkingContext, this.OnConnectionStateChangeOffline);
            deviceConnected = goOnlineSupport.ExecuteGoOnlineCommandFor(device);
            // Set even when the go-online command returned false, so a later Online event can
            // still resume the start.
            this.m_NewConnectionInitiatedMonitor = true;
          }
        }
        else
        {
          this.m_ReadyForMonitor = true;
        }
      }

      return deviceConnected || deviceConnecting;
    }

    private bool IsActive
    {
      get
      {
        return !(this.Table.IsDisposing || this.Table.IsDisposed);
      }
    }

    private void OnConnectionStateChangeOnline()
    {
      if (!this.IsActive)
      {
        return;
      }

      this.m_IsOnline = true;

      // Monitoring resumes only when a start is pending, the connection was opened for it, and all
      // visible operands are ready.
      if (this.m_StartMonitorJob && this.m_NewConnectionInitiatedMonitor && this.Table.AllVisibleOperandsReadyForTIS())
      {
        // The flags are set before Start so that it goes straight to StartJobs. m_StartMonitorJob
        // is cleared after Start returns, because Start sets it again.
        this.m_ReadyForMonitor = true;
        this.m_NewConnectionInitiatedMonitor = false;
        this.Start();
        this.m_StartMonitorJob = false;
      }
    }

    private void OnConnectionStateChangeDisconnecting()
    {
      if (!this.IsActive)
      {
        return;
      }

      this.m_Disconnecting = true;
    }

    private void OnConnectionStateChangeOffline()
    {
      if (!this.IsActive)
      {
        return;
      }

      // All pending start state is dropped, and the switch is turned off and enabled so that
      // monitoring can be started again later.
      this.m_StartMonitorJob = false;
      this.MonitorSwitch.SwitchOff();
      this.m_NewConnectionInitiatedMonitor = false;
      this.m_ReadyForMonitor = false;
      this.MonitorSwitch.Enable();

      // An announced disconnect suppresses FullyStopped once; a drop after having been online
      // reports it.
      if (this.m_Disconnecting)
      {
        this.m_Disconnecting = false;
      }
      else
      {
        if (this.m_IsOnline)
        {
          this.FireMonitorStateChanged(new MonitorStateChangeResultArgs(MonitorState.FullyStopped));
        }
      }

      this.m_IsOnline = false;

      List<IVarLine> changedLines = new List<IVarLine>();

      // clean the monitor value
      for (int i = this.Table.CurrentTopRow, count = Math.Min(this.Table.CurrentBottomRow, this.Table.VarLineCollection.Count); i < count; i++)
      {
        // Rows from CurrentTopRow up to the smaller of CurrentBottomRow and the line count are
        // cleared; for example top 2, bottom 10 and 6 lines clears rows 2 to 5 without indexing
        // past the end.
        IVarLine varLine = this.Table.VarLineCollection[i];
        if (varLine != null)
        {
          ((VarLine)varLine).CleanMonitorValue();
          changedLines.Add(varLine);
        }
      }

      this.MonitorSwitch.Enable();
      // TemporaryStopped is sent on every Offline event while the table is active, after
      // FullyStopped where that applies.
      this.FireMonitorStateChanged(new MonitorStateChangeResultArgs(MonitorState.TemporaryStopped));
    }

    private void OnVarJobResult(object sender, JobResultArgs args)
    {
      if (args.Result == JobResult.OverviewFinished || args.Result == JobResult.Ok)
      {
        this.MonitorSwitch.Enable();
      }
    }

    private void OnConnectionStateChange(object sender, DeviceResultArgs args)
    {
      switch (args.ConnectionState)
      {
        case ConnectionState.Offline:
          this.OnConnectionStateChangeOffline();
          break;
        case ConnectionState.Online:
          this.OnConnectionStateChangeOnline();
          break;
        case ConnectionState.Disconnecting:
          this.OnConnectionStateChangeDisconnecting();
          break;
      }
    }

    private void OnMonitorEnabled()
    {
      this.FireMonitorStateChanged(new MonitorStateChangeResultArgs(MonitorState.MonitorStateChange));
    }

    private void OnMonitorSwitched()
    {
      this.FireMonitorStateChanged(new MonitorStateChangeResultArgs(MonitorState.MonitorStateChange));
    }
  }
}
