using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.InterfaceMessages;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.PLInterface.OMS.UMAC;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL
{
  // Inside the namespace, so that it is found before the namespace Siemens.Welrator.Lang.TisServer.
  using TisServer = Siemens.Welrator.PlcLanguages.TisServer;

  /// <summary>
  /// an instance of this class is created and registered on client side,
  /// always on TriggerOnEvent
  /// used for tracing to access csv files
  /// </summary>
  public class DebugLongTermTraceJob : DebugJob, IDebugDistributedTraceJob
  {
    #region protected member

    private TisServer.ITisTraceJob TisTraceJob { get { return (TisServer.ITisTraceJob)TisJob; } }

    #endregion

    #region member variables

    private TisServer.ITisTraceReader m_traceReader;
    private DebugTrigger m_StartTrigger;
    private DebugTrigger m_EndTrigger;
    private DebugValueList m_ValueList;
    private DebugValueList m_ValueListReSortedByClient;
    private Timer m_DelayResultTimer;
    private JobResultArgs m_DelayResultArgs;
    private int m_ReadTraceSynchronizerJobId;
    private object m_ReadTraceJobSyncObject = new object();

    #endregion

    #region c`tor  / d`tor

    /// <summary>c'tor.</summary>
    public DebugLongTermTraceJob()
    {
      m_traceReader = null;
      TraceState = new TraceState(false);
      //Create the timer.
      m_DelayResultTimer = new System.Threading.Timer(OnDelayResultNotification);
      m_DelayResultArgs = new JobResultArgs();

      // Registered for the whole lifetime of the job; it is not removed in Dispose.
      JobResultAsync += OnJobResultAsync;
    }
    #endregion

    #region public interface

    /// <summary>
    /// TraceNumber for distributed Tracing.
    /// </summary>
    public uint TraceNumber
    {
      // Getters return 0 or false while no TIS job exists. Setters need the TIS job and throw a
      // NullReferenceException without it.
      get { return TisTraceJob?.TraceNumber ?? 0; }

      set
      {
        TisTraceJob.TraceNumber = value;
      }
    }

    /// <summary>
    /// The job's modification time stamp.
    /// </summary>
    public ulong ModificationTimeStamp
    {
      get { return TisTraceJob?.ModificationTimeStamp ?? 0; }

      set
      {
        TisTraceJob.ModificationTimeStamp = value;
      }
    }

    /// <summary>
    /// Number of samples (last, first = after trigger or quasistatic).
    /// </summary>
    public uint Samples
    {
      get
      {
        return TisTraceJob?.Samples ?? 0;
      }

      set
      {
        TisTraceJob.Samples = value;
      }
    }

    /// <summary>
    /// Timestamps setting of requested timestamps by evaluation.
    /// </summary>
    public TraceTimestamps RequestedTimestamps
    {
      get
      {
        var tisTs = TisTraceJob?.RequestedTimestamps;
        if (tisTs != null)
        {

          switch (tisTs)
          {
            case TisServer.TraceTimestamps.None: return TraceTimestamps.None;
            case TisServer.TraceTimestamps.Sampling: return TraceTimestamps.Sampling;
            case TisServer.TraceTimestamps.Qualified: return TraceTimestamps.Qualified;
            case TisServer.TraceTimestamps.Both: return TraceTimestamps.Both;
          }
        }

        return TraceTimestamps.None;
      }

      set
      {
        switch (value)
        {
          case TraceTimestamps.None: TisTraceJob.RequestedTimestamps = TisServer.TraceTimestamps.None; break;
          case TraceTimestamps.Sampling: TisTraceJob.RequestedTimestamps = TisServer.TraceTimestamps.Sampling; break;
          case TraceTimestamps.Qualified: TisTraceJob.RequestedTimestamps = TisServer.TraceTimestamps.Qualified; break;
          case TraceTimestamps.Both: TisTraceJob.RequestedTimestamps = TisServer.TraceTimestamps.Both; break;
          // The message names the value that could not be converted.
          default: throw new ArgumentOutOfRangeException("value", $"Can not convert value {value} to TisServer.TraceTimestamps");
        }
      }
    }

    /// <summary>
    /// Property to set if job is to be continued after tracing has finished.
    /// </summary>
    public bool IsContinuing
    {
      get { return TisTraceJob?.IsJobContinuing ?? false; }

      set
      {
        TisTraceJob.IsJobContinuing = value;
      }
    }

    /// <summary>
    /// Buffer size of Trace buffer.
    /// </summary>
    public uint MaxSamples
    {
      get
      {
        return TisTraceJob?.MaxSamples ?? 0;
      }
    }

    /// <summary>
    /// The debug value list.
    /// </summary>
    public IDebugValueList DebugValueList { get { return m_ValueList; } }

    /// <summary>
    /// Appends one debug value to the job.
    /// </summary>
    /// <param name="dataAddress">debug data address</param>
    /// <param name="debugTraceValue">result value</param>
    /// <returns>result</returns>
    public AppendJobResult Append(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue)
    {
      debugTraceValue = null;
      if (dataAddress == null)
      {
        return AppendJobResult.ErrorInvalidDataAddress;
      }
      if (m_ValueList == null)
      {
        m_ValueList = new DebugValueList();
      }

      TisServer.ITisValue value = null;

      // Without a TIS job the value is still added, but with a null TisValue.
      if (TisTraceJob != null)
      {
        TisServer.TisResult tisRet =
          TisTraceJob.Append(((DebugDataAddress)dataAddress).GetTisDataAddressMonitor(), out value);
        if (tisRet != TisServer.TisResult.TisOK)
        {
          if (tisRet == TisServer.TisResult.TisTooMuchDataAddresses)
          {
            return AppendJobResult.ErrorTooMuchValues;
          }

          return AppendJobResult.Error;
        }
      }

      DebugValue debugValue = new DebugValue();
      debugValue.DataAddress = dataAddress;
      debugValue.Init(value, this, (DebugDevice)Device);
      m_ValueList.Append(debugValue);

      debugTraceValue = debugValue;
      return AppendJobResult.OK;
    }

    /// <summary>
    /// Binds a debug trace value to the trace job. This mechanism will tag a specific value in the trace job, which can be polled
    /// later on (the exact mechanism how the result values are polled is implementation specific). The bind tag <see cref="DebugValue.BindTraceCookie"/> is
    /// set to the given parameter <paramref name="dataAddress"/> as soon as an unbound value has the same data address.
    /// </summary>
    /// <returns>result</returns>
    /// <param name="dataAddress">the data address to bind. This is probably the value which sets the start trigger or end trigger.</param>
    /// <param name="debugTraceValue">the debug result value which is re-ordered. Is returned, and could be null.</param>
    public AppendJobResult Bind(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue)
    {
      debugTraceValue = null;
      // Bind only works after at least one Append has created the value list.
      if (dataAddress == null || m_ValueList == null)
      {
        return AppendJobResult.ErrorInvalidDataAddress;
      }

      if (TisTraceJob == null)
      {
        return AppendJobResult.ErrorInvalidDataAddress;
      }

      if (m_ValueListReSortedByClient == null)
      {
        m_ValueListReSortedByClient = new DebugValueList();
      }

      System.Diagnostics.Debug.Assert(m_ValueListReSortedByClient.GetSize() <= m_ValueList.GetSize());
      // Once every value has been bound, further binds are refused, even for an address that is
      // already bound.
      if (m_ValueListReSortedByClient.GetSize() >= m_ValueList.GetSize())
      {
        //do not create a tag, because we have already created all tags possible
        return AppendJobResult.ErrorInvalidDataAddress;
      }

      int i = 0;
      // i counts the elements already visited, so after the increment i - 1 is the index of the
      // current value; ElementAt(i - 1) returns that same element from the list.
      foreach (DebugValue value in m_ValueList)
      {
        i++;
        if (value.BindTraceCookie == dataAddress)
        {
          //do not create a tag, which is already created
          debugTraceValue = value;
          return AppendJobResult.OK;
        }
        else if (value.BindTraceCookie == null)
        {
          // Only an unbound value at exactly the same address qualifies. Partly overlapping
          // addresses are skipped, and the first match in list order wins.
          if (value.DataAddress.Overlap(dataAddress) == AddressCollision.SameAdress)
          {
            //we have found a data address candidate (value). We now ensure that we re-order the trace value
            //list, and also re-sort the debug value (without change the tis value result address of value, so
            //transparent internal byte offsets are not changed).
            //note: a cleaner implementation would have changed the DebugValue.DataAddress too. The current
            //implementation creates a bit confusion. But note, that we can not simply change the selected
            //DebugValue.DataAddress and set value.TisResult.DataAddress, because the TisValue.DataAddress
            //is the pivot element and it affects the sorting order of other DebugValue's.
            //fixing the debug value Data Address (without changing the byte offsets) is nessacary to get
            //correct offsets in the GetBuffer mechanism.

            DebugValue dv = m_ValueList.ElementAt(i - 1);
            // Bound values are added to the second list in bind order. That list is the client's
            // ordering and replaces m_ValueList only when every value is bound.
            m_ValueListReSortedByClient.Append(dv);

            //init
            value.DataAddress = dataAddress;
            // Re-init with the existing TisValue keeps the byte offsets inside the trace buffer,
            // while the value now reports the caller's address.
            value.Init(value.TisValue, this, (DebugDevice)Device);

            debugTraceValue = value;
            value.BindTraceCookie = dataAddress;

            // Example: with 3 appended values, the third successful Bind makes both sizes 3 and
            // swaps the lists. Any Bind after that returns ErrorInvalidDataAddress through the
            // size check above.
            if (m_ValueListReSortedByClient.GetSize() == m_ValueList.GetSize())
            {
              //done, all values are tagged. There are no other debug values left.
              //we swap our new list with the old list.
              m_ValueList = m_ValueListReSortedByClient;
            }
            return AppendJobResult.OK;
          }
        }
      }

      return AppendJobResult.ErrorInvalidDataAddress;
    }

    /// <summary>
    /// Property to set client data. The client data is saved into the tracebuffer header and can be used for
    /// synchronizing tracebuffer with values, which are measured from a running plc program.
    /// </summary>
    public byte[] ClientData
    {
      get
      {
        return TisTraceJob?.ClientData;
      }

      set
      {
        // Unlike the other setters, this one silently ignores the value when there is no TIS job.
        if (TisTraceJob != null)
          TisTraceJob.ClientData = value;
      }
    }

    /// <summary>
    /// Post trigger samples. Defines the number of samples, which are recorded after the end trigger.
    /// </summary>
    public uint PostEndSamples
    {
      get
      {
        return TisTraceJob?.PostEndSamples ?? 0;
      }

      set
      {
        TisTraceJob.PostEndSamples = value;
      }
    }

    /// <summary>
    /// Gets or sets the reduction.
    /// </summary>
    /// <value>The reduction.</value>
    public uint Reduction
    {
      get
      {
        return TisTraceJob?.Reduction ?? 0;
      }

      set
      {
        TisTraceJob.Reduction = value;
      }
    }

    /// <summary>
    /// Gets or sets the displacement.
    /// </summary>
    /// <value>The displacement.</value>
    public uint Displacement
    {
      get
      {
        return TisTraceJob?.Displacement ?? 0;
      }

      set
      {
        TisTraceJob.Displacement = value;
      }
    }

    /// <summary>
    /// The starttrigger. Defines the unique startpoint of the trace job.
    /// </summary>
    public IDebugTrigger StartTrigger
    {
      get
      {
        return m_StartTrigger;
      }

      set
      {
        m_StartTrigger = (DebugTrigger)value;
      }
    }

    /// <summary>
    /// The endtrigger. Defines the unique end point of the trace job.
    /// </summary>
    public IDebugTrigger EndTrigger
    {
      get
      {
        return m_EndTrigger;
      }

      set
      {
        m_EndTrigger = (DebugTrigger)value;
      }
    }

    /// <summary>
    /// Retrieve a buffer of samples continuously. Returns null if no buffer is available.
    /// </summary>
    public ITraceResultBuffer GetNextBuffer()
    {
      if (m_traceReader == null)
      {
        return null;
      }

      Siemens.Welrator.PlcLanguages.TisServer.ITisTraceResultBuffer reader = m_traceReader.GetNextTraceResultBuffer();
      if (reader == null)
      {
        return null;
      }

      DebugTraceResultBuffer resultBuffer = new DebugTraceResultBuffer(reader);

      return resultBuffer;
    }

    /// <summary>
    /// Retrieve some state flags.
    /// </summary>
    public TraceState TraceState { get; private set; }

    private TisServer.TisResult StartLongTermTrace(bool startAtCurrent, out ulong readJobId)
    {
      // This value is overwritten by StartReading's out parameter; it only ensures readJobId is
      // set if CreateTraceReader throws.
      readJobId = TisTraceJob.Rid;
      // Reading starts at the current measurement or at the first one. Whether tracing is already
      // done is taken from the cached TraceState and not queried again.
      m_traceReader = TisTraceJob.CreateTraceReader(TraceState.TracingDone, startAtCurrent, 0);
      // Results from the reader are handled by OnAsyncTraceReaderResult.
      return m_traceReader.StartReading(OnAsyncTraceReaderResult, out readJobId);
    }

    private void StopOnCsvWriter()
    {
      if (TisTraceJob == null)
      {
        return;
      }

      if ((TisTraceJob.State & PlcLanguages.PLInterface.PLDebug.JobState.TisJob_DoneFlag) != 0)
      {
        this.Stop();
      }
    }

    private void HandleErrorMessageFromCsvWriter(LongTermTraceErrorEventArgs e)
    {
      StopReading();
      StopOnCsvWriter();

      DebugDevice target = Device as DebugDevice;
      // Target is dereferenced before the null-conditional, so a device that is not a DebugDevice
      // throws here. Called on the UI thread, no message is shown.
      if (target.Synchronizer.InvokeRequired)
      {
        target?.Synchronizer.Invoke(new CsvWriterErrorHandler(SynchronizeThreadFromCsvWriter), new object[] { e.MessageId });
      }
    }

    /// <summary>
    /// Aborts trace
    /// </summary>
    /// <param name="message"> messageId</param>
    private void SynchronizeThreadFromCsvWriter(string message)
    {
      SendErrorMessage(message, DisplayStrategy.MessageBox);
    }

    /// <summary>
    /// Start the synchronous reading of trace data buffer blocks. Returns true if successful, else false.
    /// </summary>
    /// <param name="startAtCurrent">true to start at current measurement, false to start at first measurement</param>
    /// <param name="readJobId">if the return value is true this is the reading job id which will be returned on the callback events from the csv writer</param>
    public bool StartReading(bool startAtCurrent, out ulong readJobId)
    {
      readJobId = 0;
      // A non-null cell means the connection lacks read permission, so reading is refused without
      // a message.
      IMessageCell messageCell = Device.LegitimateConnection(NeededProtectionLevel.ReadValues);

      if (messageCell != null)
      {
        return false;
      }

      if (TisTraceJob == null)
      {
        return false;
      }

      // Both conditions must hold: results are available, and the job is stopped or done.
      if ((JobState & PLDebug.JobState.ResultAvailable) == 0) // must be in exact used state
      {
        return false;
      }

      if ((JobState & (PLDebug.JobState.Stopped | PLDebug.JobState.Done)) == 0)
      {
        return false;
      }

      // reading is already active stop first
      StopReading();

      TisServer.TisResult tisRet = StartLongTermTrace(startAtCurrent, out readJobId);

      return tisRet == TisServer.TisResult.TisOK;
    }

    /// <summary>
    /// Stop the synchronous reading of trace data buffer blocks.
    /// </summary>
    public bool StopReading()
    {
      if (m_traceReader == null)
      {
        return false;
      }
      // After this GetNextBuffer returns null until reading is started again.
      m_traceReader.Dispose();
      m_traceReader = null;
      return true;
    }

    /// <summary>
    /// Recreate the PLLocalDebugJob from ExportPL.
    /// </summary>
    /// <param name="jobRid">Tis rid from the saved project.</param>
    /// <returns>true, if successful; false, if failed. (Call GetJobState for getting more information).</returns>
    public bool Recreate(uint jobRid)
    {
      int changes = 0;

      if (TisTraceJob == null)
      {
        return false;
      }

      IMessageCell target = Device.LegitimateConnection(NeededProtectionLevel.ReadValues);
      if (target != null)
      {
        SendErrorMessage(target);
        return false;
      }

      // Overflow states and attachment to another job still count as a successful recreate.
      // Insufficient memory is reported but also continues. Any other result aborts.
      switch (TisTraceJob.Recreate(jobRid))
      {
        case TisServer.TisResult.TisOK:
        case TisServer.TisResult.TisAttachedToForeignJob:
        case TisServer.TisResult.TisTraceRingOverflow:
        case TisServer.TisResult.TisInitTrigAlreadyDone:
        case TisServer.TisResult.TisLongTermBufferOverflow:
          break;
        case TisServer.TisResult.TisInsufficientMemory:
          SendErrorMessage(TisServer.TisResult.TisInsufficientMemory);
          break;
        default:
          return false;
      }

      var tisValueList = TisTraceJob.GetValueList(false, out changes);

      var valueList = new DebugValueList();

      // m_ValueList is replaced only if the whole list could be rebuilt.
      if (valueList.Recreate(tisValueList, this))
        m_ValueList = valueList;
      else
        return false;

      // The general trigger and the start and end triggers must all recreate. A failure part way
      // through leaves the earlier ones already updated.
      if (!((DebugTrigger)Trigger).Recreate(TisJob.Trigger))
        return false;

      if (!((DebugTrigger)StartTrigger).Recreate(TisTraceJob.StartTrigger))
        return false;

      if (!((DebugTrigger)EndTrigger).Recreate(TisTraceJob.EndTrigger))
        return false;

      // Refreshes the cached state from the controller so that StartReading's TracingDone matches
      // the recreated job.
      TraceState = new TraceState(TisTraceJob.TraceState.StartTriggerFired, TisTraceJob.TraceState.EndTriggerFired,
      TisTraceJob.TraceState.TracingDone, TisTraceJob.TraceState.QualifiedSamples, TisTraceJob.TraceState.LostSamples,
      TisTraceJob.TraceState.EndSample, TisTraceJob.TraceState.EndReduction, TisTraceJob.TraceState.TimeAtStart,
      TisTraceJob.TraceState.TimeAtStop, TisTraceJob.TraceState.TimeAtSync, TisTraceJob.TraceState.MeasurementCount);

      return true;
    }

    /// <summary>
    /// Maximum number of Measurements.
    /// </summary>
    public uint MaxNumberOfMeasurements
    {
      get
      {
        return TisTraceJob?.NumberOfMeasurements ?? 0;
      }

      set
      {
        TisTraceJob.NumberOfMeasurements = value;
      }
    }

    /// <summary>
    /// Determines if measurements are overwritten on Maximum number of Measurements or restart at first measurement.
    /// Setting is only usable with MaxNumberOfMeasurements.
    /// </summary>
    public bool OverwriteOnMaxNumberOfMeasurements
    {
      get
      {
        return TisTraceJob?.OverwriteMeasurements ?? false;
      }

      set
      {
        TisTraceJob.OverwriteMeasurements = value;
      }
    }

    /// <summary>
    /// Gets or sets the UDP broadcast configuration.
    /// If this property is set to a value different than null, then the trace results are written
    /// to the given group address using the specified network interface and port.
    /// </summary>
    public BroadcastConfiguration BroadcastConfiguration
    {
      get
      {
        var item = TisTraceJob?.BroadcastConfiguration;

        if (item != null)
        {
          // Each get returns a new copy, so changing it has no effect on the job.
          return new BroadcastConfiguration(item.TraceGroupIdentifier, item.NetworkInterface, item.PortNumber);
        }
        else
        {
          return null;
        }
      }
      set
      {
        // Null switches broadcast off; otherwise a copy is passed to the TIS job.
        if (value != null)
          TisTraceJob.BroadcastConfiguration = new Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.BroadcastConfiguration(value.TraceGroupIdentifier, value.NetworkInterface, value.PortNumber);
        else
          TisTraceJob.BroadcastConfiguration = null;
      }
    }

    #endregion

    #region override internal

    /// <summary>
    /// Disposes of the resources (other than memory) used by the <see cref="DebugJob"/>.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources - false to release unmanaged resources only</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // StopReading already disposes and clears the reader, so the reader check further down
        // finds null.
        StopReading();

        // Zero means Init never ran, so no synchronizer id was created.
        if (m_ReadTraceSynchronizerJobId != 0)
        {
          Device.ConnectionStateChanged -= new DeviceResultHandler(OnGoOffline);
          ((DebugDevice)Device).Synchronizer.ReleaseJobId(m_ReadTraceSynchronizerJobId);
        }

        if (m_DelayResultTimer != null)
        {
          m_DelayResultTimer.Dispose();
          m_DelayResultTimer = null;
        }

        if (m_traceReader != null)
        {
          m_traceReader.Dispose();
          m_traceReader = null;
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Initialize the DebugJob with all internal-information needed.
    /// </summary>
    internal override void Init(DebugDevice device, JobType type)
    {
      base.Init(device, type);

      // Losing the connection stops reading through OnGoOffline.
      Device.ConnectionStateChanged += new DeviceResultHandler(OnGoOffline);

      if (m_StartTrigger == null)
      {
        m_StartTrigger = new DebugTrigger();
        m_StartTrigger.Init(device, this);
      }

      if (m_EndTrigger == null)
      {
        m_EndTrigger = new DebugTrigger();
        m_EndTrigger.Init(device, this);
      }

      // This id tags the marshalled invokes of this job on the device synchronizer and is released
      // in Dispose.
      m_ReadTraceSynchronizerJobId = device.Synchronizer.CreateJobId();
    }

    /// <summary>
    /// Install the DebugJob on the PLC.
    /// </summary>
    public override void Install()
    {
      TisServer.TisResult tisRet = TisServer.TisResult.TisError;

      if (TisTraceJob == null)
      {
        SendErrorMessage("BL_INT_ERROR");
        return;
      }

      // Must run before the trigger copy below, because it sets the modes and events that
      // SetTisTrigger then writes to the TIS triggers; it dereferences TisTraceJob, so it runs
      // after the null check above.
      AddConfiguration();

      // Triggers are copied only when the TIS job owns one. A sequence error gets its own message;
      // any other failure gets a generic one, and both stop the install before base.Install.
      if (TisTraceJob.StartTrigger != null)
      {
        tisRet = m_StartTrigger.SetTisTrigger(TisTraceJob.StartTrigger);
        if (tisRet == TisServer.TisResult.TisTrigerSequenceInvalid)
        {
          SendErrorMessage("BL_TR_COND");
          return;
        }
        else if (tisRet != TisServer.TisResult.TisOK)
        {
          SendErrorMessage("BL_DEBUG");
          return;
        }
      }

      if (TisTraceJob.EndTrigger != null)
      {
        tisRet = m_EndTrigger.SetTisTrigger(TisTraceJob.EndTrigger);
        if (tisRet == TisServer.TisResult.TisTrigerSequenceInvalid)
        {
          SendErrorMessage("BL_TR_COND");
          return;
        }
        else if (tisRet != TisServer.TisResult.TisOK)
        {
          SendErrorMessage("BL_DEBUG");
          return;
        }
      }
      base.Install();
    }

    /// <summary>
    /// Remove the DebugJob from the PLC.
    /// </summary>
    public override void Remove()
    {
      // Removal is refused on an illegitimate connection; reading keeps running in that case.
      IMessageCell err = Device.LegitimateConnection(JobType, true);

      if (err != null)
      {
        SendErrorMessage(err);
        return;
      }

      StopReading();

      base.Remove();
    }

    /// <summary>
    /// Start the DebugJob on the PLC.
    /// </summary>
    public override void Start()
    {
      // Clears the cached flags so that results from a previous run do not show before the first
      // new result.
      TraceState = new TraceState(false);
      base.Start();
    }

    /// <summary>
    /// Update the JobResultArgs properties with the given information.
    /// </summary>
    internal override void ProcessJobResults(JobResultArgs tisArgs)
    {
      // The args are not modified; the state is always read from the TIS job, which must be
      // non-null here.
      TraceState = new TraceState(
        TisTraceJob.TraceState.StartTriggerFired, TisTraceJob.TraceState.EndTriggerFired,
        TisTraceJob.TraceState.TracingDone, TisTraceJob.TraceState.QualifiedSamples, TisTraceJob.TraceState.LostSamples,
        TisTraceJob.TraceState.EndSample, TisTraceJob.TraceState.EndReduction, TisTraceJob.TraceState.TimeAtStart,
        TisTraceJob.TraceState.TimeAtStop, TisTraceJob.TraceState.TimeAtSync, TisTraceJob.TraceState.MeasurementCount);
    }

    /// <summary>
    /// Outputs a warning or error message.
    /// </summary>
    protected override void SendErrorMessage(TisServer.TisResult tisResult, long tisErrorCode = 0, params string[] parameters)
    {
      if (IsDisposed)
      {
        return;
      }

      switch (tisResult)
      {
        // These states mean data is still present. The job is read, a result with Error is sent,
        // and no message is shown. If the read fails, control falls through to the normal message.
        case TisServer.TisResult.TisTraceRingOverflow:
        case TisServer.TisResult.TisInitTrigAlreadyDone:
        case TisServer.TisResult.TisLongTermBufferOverflow:
          {
            int changes = 0;
            if (TisTraceJob != null)
            {
              var res = TisTraceJob.Read(out changes);
              if (res != TisServer.TisResult.TisOK)
              {
                break;
              }
            }
            var arg = new JobResultArgs();
            arg.Result = JobResult.Error;
            arg.Changes = changes;
            ProcessJobResults(arg);
            SendJobResult(arg);

            return;
          }
      }
      // JobName is passed as the only message parameter; the caller's parameters are not used.
      base.SendErrorMessage(tisResult, tisErrorCode, JobName);
    }
    #endregion

    #region private code
    private void OnGoOffline(object sender, DeviceResultArgs args)
    {
      if (IsDisposed)
      {
        return;
      }

      if (args.ConnectionState == ConnectionState.Offline)
      {
        StopReading();
      }
    }

    private void OnJobResultAsync(object sender, JobResultArgs args)
    {
      if (IsDisposed)
      {
        return;
      }
      Type tt = sender.GetType();
      // Only events raised by an instance of this exact class are handled; subclasses and other
      // senders are ignored.
      if (tt != typeof(DebugLongTermTraceJob))
      {
        return; //our csv-writer does not send job notifications, because it is implemented async!
      }
      switch (args.Result)
      {
        case JobResult.EndOfData:
          break;
        case JobResult.ResultsAvailable:
          break;
        case JobResult.EndOfDataTimeout:
          break;
        case JobResult.Warning:
          break;
        case JobResult.Disconnected:
          break;
        case JobResult.Error:
          break;
        default:
          // Any result outside the listed values throws on the event thread.
          throw new ArgumentOutOfRangeException("args", args.Result, "illegal JobResult");
      }
    }

    private void OnAsyncTraceReaderResult(object o, TisServer.TisResultArgs args)
    {
      switch (args.Result)
      {
        // Success is only stored and handed to the thread pool, so the reader thread never waits
        // for the UI. Only the latest args are kept, and a later success overwrites an earlier
        // one.
        case TisServer.TisResult.TisOK:
          {
            var arg = new JobResultArgs();
            arg.Result = JobResult.ResultsAvailable;
            arg.Changes += args.ValuesChanged;
            arg.TimeStamp = args.TimeStamp;

            m_DelayResultArgs = arg;

            System.Threading.ThreadPool.QueueUserWorkItem(OnDelayResultNotification);


            return;
          }
        // File and directory errors from the writer are dropped here without a message.
        case TisServer.TisResult.TisFileCreationFailed:
        case TisServer.TisResult.TisFileCreationNoPermission:
        case TisServer.TisResult.TisDirectoryCreationFailed:
        case TisServer.TisResult.TisFileAlreadyExists:
          {
            return;
          }
        default:
          {
            break;
          }
      }

      DebugDevice target = Device as DebugDevice;
      if (IsDisposed || target == null)
      {
        return;
      }

      // Pruefen, ob asynchroner Funktionsaufruf von anderem Thread erfolgte
      // Invoke fuehrt Ausgabe im ui-Thread durch!

      if (target.Synchronizer.InvokeRequired)
      {
        // If another marshal of this job is in progress, this error is dropped and not queued.
        if (System.Threading.Monitor.TryEnter(m_ReadTraceJobSyncObject))
        {
          try
          {
            if (target != null)
            { target.Synchronizer.Invoke(new TisServer.TisResultHandler(OnAsyncTraceReaderResult), new object[] { o, args }, m_ReadTraceSynchronizerJobId); }
          }
          finally
          {
            System.Threading.Monitor.Exit(m_ReadTraceJobSyncObject);
          }
        }

        return;
      }

      SendErrorMessage(args.Result, args.ErrorCode);
    }

    private void OnDelayResultNotification(object state)
    {
      DebugDevice target = Device as DebugDevice;
      if (IsDisposed || target == null)
      {
        return;
      }

      if (target.Synchronizer.InvokeRequired)
      {
        // When busy, the timer retries after 200 ms in one shot, so a notification is delayed and
        // not lost.
        if (System.Threading.Monitor.TryEnter(m_ReadTraceJobSyncObject))
        {
          try
          {
            target.Synchronizer.Invoke(new System.Threading.WaitCallback(OnDelayResultNotification), new object[] { state }, m_ReadTraceSynchronizerJobId);
          }
          finally
          {
            System.Threading.Monitor.Exit(m_ReadTraceJobSyncObject);
          }
        }
        else
        {
          m_DelayResultTimer?.Change(200, Timeout.Infinite);
        }

        return;
      }

      // Results are published only while the connection is validated; otherwise this notification
      // is discarded.
      if (Device.ConnectionState != ConnectionState.OnlineValidated)
      {
        return;
      }

      // Local copy, because a newer success result may replace the field during processing.
      var arg = m_DelayResultArgs;

      ProcessJobResults(arg);
      SendJobResult(arg);
    }

    private void AddConfiguration()
    {
      // Fires once, with count 1, at the start of the cycle. Replaces any mode the caller put on
      // the start trigger before Install.
      m_StartTrigger.SetMode(TriggerMode.ConditionOnce, 1);
      m_StartTrigger.Event = TriggerEvent.CycleStart;

      // Fires once, with count 1, at the end of the cycle, with an equality condition whose
      // operands are both null.
      m_EndTrigger.SetMode(TriggerMode.ConditionOnce, 1);
      m_EndTrigger.Event = TriggerEvent.CycleEnd;
      m_EndTrigger.SetSimpleComparisonCondition(TriggerConditionType.ComparatorEquals, null, null);

      // Trigger auf Modul (oder wie zurück gegeben)
      Trigger.Event = TriggerEvent.CycleEnd;
      Trigger.SetMode(TriggerMode.ContinuousAllOff, 1);

      // Fixed sample count for every install; any Samples value set earlier through the property
      // is overwritten here because Install calls this first.
      TisTraceJob.Samples = 1000;
    }

    private delegate void CsvWriterErrorHandler(string message);
    #endregion
  }
}
