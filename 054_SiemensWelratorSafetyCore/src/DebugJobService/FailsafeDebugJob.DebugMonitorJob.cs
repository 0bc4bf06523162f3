using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.DebugJobService
{
  /// <summary>
  /// Wraps one monitor job on one debug device. It installs and removes the job when the connection
  /// state changes and raises OnGetMonitoredValue with the current raw value. It owns and disposes
  /// the device, the job and the value.
  /// </summary>
  internal class FailsafeDebugJob: IFailsafeDebugJob, IDisposable
  {
    #region Private fields

    private IDebugDevice m_DebugDevice;
    private IDebugMonitorJob m_MonitorJob;
    private IDebugValue m_MonitoredValue;

    #endregion

    #region Constructors

    public FailsafeDebugJob(IDebugDevice device, IDebugMonitorJob monitorJob)
    {
      m_DebugDevice = device ?? throw new System.ArgumentNullException(nameof(device));
      m_MonitorJob = monitorJob ?? throw new System.ArgumentNullException(nameof(monitorJob));

      // Register an event handler on device
      m_DebugDevice.ConnectionStateChanged += OnConnectionStateChanged;
      // add an event handler for continous hit result
      m_MonitorJob.JobResultAsync += OnMonitorJobResult;
    }

    #endregion

    #region Public types/Events

    public event EventHandler<FailsafeMonitorJobEventArgs> OnGetMonitoredValue;

    #endregion

    #region Properties/(indexers)

    /// <summary>
    /// The job counts as running while it is Starting or Running. After Dispose this is always
    /// false.
    /// </summary>
    bool IFailsafeDebugJob.IsMonitorJobRunning => m_MonitorJob != null && (m_MonitorJob.JobState & (JobState.Starting | JobState.Running)) != 0;

    #endregion

    #region IFailsafeDebugJob Members

    /// <summary>
    /// Add a failsafe operand to the monitor job
    /// </summary>
    bool IFailsafeDebugJob.Append(IDebugDataAddress dataAddress)
    {
      if (dataAddress == null)
        return false;

      // The monitored value is overwritten on each call, so only the operand from the last Append
      // is reported.
      var previousValue = m_MonitoredValue;
      bool appended = m_MonitorJob.Append(dataAddress, out m_MonitoredValue) == AppendJobResult.Success;
      previousValue?.Dispose();
      return appended;
    }

    /// <summary>
    /// Install the job
    /// </summary>
    void IFailsafeDebugJob.InstallJob()
    {
      // Skips the install if the job is already active, so a repeated Connected event does not
      // install it twice.
      if (((IFailsafeDebugJob)this).IsMonitorJobRunning)
        return;

      // ReSharper disable once PossibleNullReferenceException
      m_MonitorJob.Install();
    }

    /// <summary>
    /// Remove a job
    /// </summary>
    void IFailsafeDebugJob.RemoveJob()
    {
      // Removing applies only to an active job. A job that is idle stays as it is.
      if (!((IFailsafeDebugJob)this).IsMonitorJobRunning)
        return;

      // ReSharper disable once PossibleNullReferenceException
      m_MonitorJob.Remove();
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Release the debug device, the monitor job and the monitored value
    /// </summary>
    void IDisposable.Dispose()
    {
      // Handlers are detached before disposing, so no callbacks arrive on disposed objects. A
      // second Dispose does nothing.
      if (m_DebugDevice != null)
      {
        m_DebugDevice.ConnectionStateChanged -= OnConnectionStateChanged;
        m_DebugDevice.Dispose();
        m_DebugDevice = null;
      }

      if (m_MonitorJob != null)
      {
        // Deregister an event handler
        m_MonitorJob.JobResultAsync -= OnMonitorJobResult;
        m_MonitorJob.Dispose();
        m_MonitorJob = null;
      }

      m_MonitoredValue?.Dispose();
      m_MonitoredValue = null;
    }

    #endregion

    #region EventHandlers

    /// <summary>
    /// Evaluate connection state of failsafe debug device.
    /// </summary>
    private void OnConnectionStateChanged(object sender, DeviceResultArgs args)
    {
      // Only Idle and Connected act. Other states leave the job as it is.
      switch (args.ConnectionState)
      {
        case ConnectionState.Idle:
          ((IFailsafeDebugJob)this).RemoveJob();
          break;
        case ConnectionState.Connected:
          ((IFailsafeDebugJob)this).InstallJob();
          break;
      }
    }

    /// <summary>
    /// Evaluate the received monitor job result and process the 'standard' and 'continued result' events.
    /// </summary>
    private void OnMonitorJobResult(object sender, JobResultArgs args)
    {

      // Results that arrive before any Append, or results marked NotApplicable, raise no event.
      if (m_MonitoredValue == null || args.Result == JobResult.NotApplicable)
        return;
      // ReSharper disable once PossibleNullReferenceException
      int currentVal = m_MonitoredValue.RawValueInteger;

      // The first argument flags whether the value changed. The event is raised for every
      // applicable result, not only on changes.
      var jobresult = new FailsafeMonitorJobEventArgs(
          args.Result == JobResult.DataChanged, currentVal);
      {
        OnGetMonitoredValue?.Invoke(this, jobresult);
      }
    }
    #endregion
  }
}
