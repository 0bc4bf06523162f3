/*
 * Represents one trace measurement stored on an S7-1500 PLC and loads it into the editor's trace
 * record. The static CreateDeviceMeasurementLogics groups the PLC's measurement headers into
 * identifiers and lets a creator build logic objects, each then attached to its header. A read
 * then runs asynchronously through the device's measurements manager. Its success callback assigns
 * DebugTraceMeasurement, and that setter reads client data, updates job state and times, binds the
 * signals and copies the result buffer into the sample provider. Deletion is also asynchronous.
 * Only one async operation is tracked at a time, in m_DebugTraceAsyncOperationToken, which both
 * callbacks and StopReading clear.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.TechTrace.Device.Plc.Interfaces.Strategy;
using Siemens.TechTrace.Device.Plc.S71500.Base.Services;
using Siemens.TechTrace.Device.Plc.S71500.ClientData;
using Siemens.TechTrace.Device.Plc.S71500.Configuration.Standard;
using Siemens.TechTrace.Device.Plc.S71500.Helper;
using Siemens.TechTrace.Editor.Common;
using Siemens.TechTrace.Editor.Common.DataBinding;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Standard
{
  internal class DeviceMeasurementLogic : DeviceOnlineLogic<ITraceRecord>, ITraceDeviceMeasurementLogic
  {
    #region Fields and Constants
    private const string s_PropertyResourcePrefix = "Property_TraceDeviceLogic";

    /// <summary>
    /// Descriptors for the properties this logic exposes through its property container. The
    /// DebugTraceMeasurement entry is what the read callback assigns through.
    /// </summary>
    protected static readonly IEnumerable<HostedPropertyDescriptor> m_DeviceMeasurementLogicPropertyDescriptors = new PEList<HostedPropertyDescriptor>(3)
      {
        MetaDataHelper.CreateDescriptor(typeof(CultureVariant.Resources), typeof(DeviceMeasurementLogic), s_PropertyResourcePrefix,
                                        TraceDeviceLogicPropertyAdapterId.PvcContentDescriptions),
        MetaDataHelper.CreateDescriptor(typeof(CultureVariant.Resources), typeof(DeviceMeasurementLogic), s_PropertyResourcePrefix, nameof(DebugTraceMeasurement))
      };
    private readonly Action<DebugTraceReadMeasurementResult> m_CancelProgressWindow;
    private readonly IDeviceTraceHelper m_DeviceTraceHelper;
    private readonly List<TraceSignal> m_DebugTraceSignals;
    /// <summary>
    /// Set by AttachToMeasurement. It lets StartReadMeasurement begin a read and lets the read
    /// callback publish its result.
    /// </summary>
    private bool m_TraceMeasurementClientDataPending;
    /// <summary>
    /// Holds the sample number and timestamp of the last written sample, so each following sample
    /// in HandleTraceBuffer can be checked for order.
    /// </summary>
    private int m_PreviousSampleIndex;
    private ulong m_PreviousSampleTimestamp;
    /// <summary>
    /// Token of the running read or delete. A non-null value blocks a new read through the
    /// interface's StartReadMeasurement.
    /// </summary>
    private IDebugTraceAsyncOperationToken m_DebugTraceAsyncOperationToken;
    private Action<ITraceDeviceMeasurementLogic> m_TraceMeasurementDeleter;
    private IDebugTraceMeasurementHeader m_DebugTraceMeasurementHeader;
    private IDebugTraceMeasurement m_DebugTraceMeasurement;
    private readonly IDebugStandardTrace m_DebugStandardTrace;
    #endregion

    #region Properties

    protected override string ClassName => nameof(DeviceMeasurementLogic);

    protected IConfigurationContainer Configuration => base.Configuration as IConfigurationContainer;

    public IDebugTraceMeasurementHeader DebugTraceMeasurementHeader
    {
      get
      {
        CheckDisposed();
        return m_DebugTraceMeasurementHeader;
      }
    }

    public IDebugTraceMeasurement DebugTraceMeasurement
    {
      get
      {
        CheckDisposed();
        return m_DebugTraceMeasurement;
      }
      set
      {
        CheckDisposed();
        // The loading work below runs only when the assigned measurement differs from the stored
        // one and is not null.
        if (UpdateField(ref m_DebugTraceMeasurement, value))
        {
          if (value != null)
          {
            ulong accuUsBegin = 0UL;
            // Client data is read first because the following steps use the configuration and
            // trace record it fills.
            ClientDataReader clientDataReader = new ClientDataReader(m_DebugTraceMeasurement.ClientData);
            ReadClientData(clientDataReader);
            TraceOnlineRecord.JobState = m_DeviceTraceHelper.HandleTraceState(m_DebugTraceMeasurement.TraceState, false, Configuration.DeviceConfigurationTrigger);
            // accuUsBegin is passed by reference and receives the activation time, while the
            // return value is the signal start time. Both are in microseconds and are converted
            // for the record.
            ulong usSignalStart = m_DeviceTraceHelper.HandleTraceTime(
                m_DebugTraceMeasurement.TraceState, 0, false, ref accuUsBegin);
            TraceOnlineRecord.TimeStamp = Editor.Interfaces.Presentation.TraceTime.ConvertTraceTime(usSignalStart);
            TraceOnlineRecord.ActivationTime = Editor.Interfaces.Presentation.TraceTime.ConvertTraceTime(accuUsBegin);
            TraceOnlineRecord.CycleTimeInNs = Configuration.DeviceConfigurationSampleEvent.GetEditorCycleTime();
            // The signals must be rebuilt and bound to this measurement before HandleTraceBuffer,
            // because the buffer loop writes one column per entry of m_DebugTraceSignals.
            BuildDebugTraceSignals(DebugDeviceProvider, address => BindDebugAddress(m_DebugTraceMeasurement, address));
            HandleTraceBuffer();
            OnDeviceDataChanged(EventArgs.Empty);
            OnObjectChanged();
          }
        }
      }
    }

    #endregion

    #region Constructor

    public DeviceMeasurementLogic(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation,
                                  IDebugService debugService, Action<ITraceDeviceMeasurementLogic> traceMeasurementDeleter,
                                  Action<DebugTraceReadMeasurementResult> cancelProgressWindow)
    : base(m_DeviceMeasurementLogicPropertyDescriptors, workingContext, deviceInformation, debugService)
    {
      ExceptionHelper.ThrowIfNull(debugService, nameof(debugService));
      m_TraceMeasurementDeleter = traceMeasurementDeleter;
      m_CancelProgressWindow = cancelProgressWindow;
      m_DeviceTraceHelper = DeviceTraceHelper.Instance;
      m_DebugStandardTrace = DebugStandardTrace.Instance;
      m_DebugTraceSignals = new List<TraceSignal>();
      // Passed to StandardClientDataProvider so that reading client data keeps the existing record
      // name.
      KeepRecordName = true;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Builds two maps from the headers. One maps each period (job name plus activation time) to
    /// its trace identifiers, and the other maps each trace identifier (job name, three-digit
    /// number and saving time) to its header. The creator receives the period map, and each logic
    /// it returns is attached to the header whose identifier equals its configuration name.
    /// </summary>
    public static void CreateDeviceMeasurementLogics(TraceMeasurementsCreatorDelegate traceMeasurementCreator,
      IEnumerable<IDebugTraceMeasurementHeader> debugTraceMeasurementHeaders)
    {
      PEDictionary<string, ICollection<string>> traceMeasurementIdsPerPeriod =
        new PEDictionary<string, ICollection<string>>(debugTraceMeasurementHeaders.Count());
      PEDictionary<string, Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugTraceMeasurementHeader> traceMeasurementIds =
        new PEDictionary<string, IDebugTraceMeasurementHeader>();
      foreach (IDebugTraceMeasurementHeader traceHeader in
        debugTraceMeasurementHeaders)
      {
        string jobName = traceHeader.JobName;
        uint number = traceHeader.Number;
        DateTime beginTime = Editor.Interfaces.Presentation.TraceTime.ConvertTraceTime(traceHeader.ActivationTime).ToLocalTime();
        DateTime endTime = Editor.Interfaces.Presentation.TraceTime.ConvertTraceTime(traceHeader.SavingTime).ToLocalTime();
        // Times are converted to local time with millisecond precision, for example job Trace1
        // with number 7 gives Trace1_007 followed by the saving time. Headers that share a job
        // name and activation time land in the same period.
        string periodIdentifier = $"{jobName} {beginTime:yyyy-MM-dd HH.mm.ss.fff}";
        string traceIdentifier = $"{jobName}_{number:D3} {endTime:yyyy-MM-dd HH.mm.ss.fff}";
        // When two headers produce the same trace identifier, the first header is kept. The
        // identifier is still added to its period list a second time.
        if (!traceMeasurementIds.ContainsKey(traceIdentifier))
          traceMeasurementIds.Add(traceIdentifier, traceHeader);

        if (traceMeasurementIdsPerPeriod.TryGetValue(periodIdentifier, out ICollection<string> foundTraceMeasurementId))
        {
          foundTraceMeasurementId.Add(traceIdentifier);
        }
        else
        {
          traceMeasurementIdsPerPeriod.Add(periodIdentifier, new PEList<string> { traceIdentifier });
        }
      }

      Editor.Interfaces.Strategy.ITraceDeviceMeasurementLogic[] traceMeasurements =
        traceMeasurementCreator(traceMeasurementIdsPerPeriod);
      if (traceMeasurements != null)
      {
        foreach (Editor.Interfaces.Strategy.ITraceDeviceMeasurementLogic measurement in traceMeasurements)
        {
          // The cast throws InvalidCastException if the creator returns a logic of any other type.
          DeviceMeasurementLogic traceMeasurement = (DeviceMeasurementLogic)measurement;
          string configurationName = traceMeasurement.Configuration.ConfigurationName;
          traceMeasurement.AttachToMeasurement(configurationName, traceMeasurementIds[configurationName]);
        }
      }
    }

    #region ITraceDeviceMeasurementLogic impl

    void ITraceDeviceMeasurementLogic.ReadRecord(ITraceRecord record, bool readOnly)
    {
      CheckDisposed();
      ReadRecord(record);
    }

    bool ITraceDeviceMeasurementLogic.IsReadOnly
    {
      get
      {
        CheckDisposed();
        return false;
      }
    }

    bool ITraceDeviceMeasurementLogic.ReadMeasurementHandlingEnabled
    {
      get
      {
        CheckDisposed();
        return true;
      }
    }

    /// <summary>
    /// Cancels any running read, then asks the manager to delete this measurement's header. It
    /// returns true once the delete is issued, and the result arrives in
    /// DebugTraceDeleteMeasurementCallbackHandler.
    /// </summary>
    bool ITraceDeviceMeasurementLogic.RemoveMeasurement()
    {
      CheckDisposed();
      StopReading();
      if (DebugDeviceProvider.DebugDevice.TryGetMeasurementsManager(out IDebugTraceMeasurementsManager measurementsManager))
      {
        PEList<IDebugTraceMeasurementHeader> traceMeasurementHeader = new PEList<IDebugTraceMeasurementHeader>
        {
          m_DebugTraceMeasurementHeader
        };
        m_DebugTraceAsyncOperationToken = measurementsManager.Delete(traceMeasurementHeader, DebugTraceDeleteMeasurementCallbackHandler);
        return true;
      }

      return false;
    }

    bool ITraceDeviceMeasurementLogic.StartReadMeasurement()
    {
      CheckDisposed();
      // A read starts only after AttachToMeasurement has run and while no other read or delete is
      // pending. Otherwise it returns false without contacting the device.
      if (m_TraceMeasurementClientDataPending && m_DebugTraceAsyncOperationToken == null)
      {
        if (DebugDeviceProvider.DebugDevice.TryGetMeasurementsManager(out IDebugTraceMeasurementsManager measurementsManager))
        {
          m_DebugTraceAsyncOperationToken = measurementsManager.Read(m_DebugTraceMeasurementHeader, DebugTraceReadMeasurementCallbackHandler);
          return true;
        }
      }

      return false;
    }

    bool ITraceDeviceMeasurementLogic.StopReadMeasurement()
    {
      CheckDisposed();
      StopReading();
      return true;
    }

    /// <summary>
    /// Unlike the interface method, this overload does not check the pending flag or a running
    /// operation. It overwrites the token with the new read.
    /// </summary>
    internal void StartReadMeasurement(int operationId)
    {
      CheckDisposed();
      if (DebugDeviceProvider.DebugDevice.TryGetMeasurementsManager(out IDebugTraceMeasurementsManager measurementsManager))
      {
        m_DebugTraceAsyncOperationToken = measurementsManager.Read(m_DebugTraceMeasurementHeader, operationId, DebugTraceReadMeasurementCallbackHandler);
      }
    }
    #endregion

    protected override IClientDataProvider CreateClientDataProvider()
    {
      return new StandardClientDataProvider(Configuration, TraceOnlineRecord, KeepRecordName);
    }

    /// <summary>
    /// The finally block guarantees that base disposal runs even if cancelling the read or deleting
    /// the ident depository throws.
    /// </summary>
    protected override void OnDispose()
    {
      try
      {
        StopReading();
        m_TraceMeasurementDeleter = null;

        DeleteIdentDepository();
      }
      finally
      {
        base.OnDispose();
      }
    }

    /// <summary>
    /// Resets the loaded measurement, stores the header and marks the record as loading. It then
    /// requires the configuration name and record name to equal jobName and the record to be
    /// non-empty.
    /// </summary>
    protected void AttachToMeasurement(string jobName, IDebugTraceMeasurementHeader debugTraceMeasurementHeader)
    {
      if (Disposed)
      {
        throw new ObjectDisposedException(nameof(DeviceMeasurementLogic));
      }
      m_DebugTraceMeasurement = null;
      m_DebugTraceMeasurementHeader = debugTraceMeasurementHeader;
      m_TraceMeasurementClientDataPending = true;
      TraceOnlineRecord.JobState = TraceJobState.Loading;
      ExceptionHelper.ThrowIfNotEqual(Configuration.ConfigurationName, jobName, "ConfigurationName");
      ExceptionHelper.ThrowIfNotEqual(TraceOnlineRecord.RecordName, jobName, "RecordName");
      ExceptionHelper.ThrowIfNotEqual(TraceOnlineRecord.IsEmptyTrace, false, "IsEmptyTrace");
    }

    /// <summary>
    /// Creates one TraceSignal per configured signal, including signals that could not be bound,
    /// and sorts the list by column index. Sample values are then written in the sample provider's
    /// column order.
    /// </summary>
    private void BuildDebugTraceSignals(DebugDeviceProvider debugDevice, Func<IDebugDataAddress, IDebugTraceValue> getDebugTraceValue)
    {
      m_DebugTraceSignals.Clear();

      ITraceSampleProvider sampleProvider = TraceOnlineRecord.SampleProvider;
      foreach (DeviceConfigurationSignal signal in Configuration.Signals)
      {
        IDebugTraceValue debugTraceValue = m_DebugStandardTrace.GetDebugTraceValue(debugDevice, signal, getDebugTraceValue);
        m_DebugStandardTrace.AddDebugTraceSignal(sampleProvider, debugTraceValue, signal, m_DebugTraceSignals);
      }

      m_DebugTraceSignals.Sort(m_DebugStandardTrace.CompareTraceSignals);
    }

    private static IDebugTraceValue BindDebugAddress(IDebugTraceMeasurement traceMeasurement, IDebugDataAddress address)
    {
      // Any bind result other than Success yields null, so GetDebugTraceValue disposes the address
      // and the signal gets invalid values.
      AppendJobResult appendJobResult = traceMeasurement.Bind(address, out IDebugTraceValue traceValue);
      if (appendJobResult != AppendJobResult.Success)
      {
        traceValue = null;
      }

      return traceValue;
    }

    /// <summary>
    /// On success, the measurement is assigned through the property container rather than the
    /// field, so the DebugTraceMeasurement setter runs and the buffer is loaded. On failure,
    /// reading stops and the progress window is closed with the result. The token is cleared in
    /// both cases.
    /// </summary>
    private void DebugTraceReadMeasurementCallbackHandler(DebugTraceReadMeasurementResult result, IMessageCell feedbackEntry, IDebugTraceMeasurement measurement)
    {
      if (result == DebugTraceReadMeasurementResult.Success)
      {
        if (m_TraceMeasurementClientDataPending)
        {
          ((Siemens.Automation.Basics.DataBinding.IPropertyContainer)this)["DebugTraceMeasurement"].PropertyValue = measurement;
        }
      }
      else
      {
        StopReading();
        m_CancelProgressWindow(result);
      }

      m_DebugTraceAsyncOperationToken = null;
    }

    private void DebugTraceDeleteMeasurementCallbackHandler(DebugTraceDeleteMeasurementsResult result, IMessageCell feedbackEntry)
    {
      // The token is cleared first so a later read can start whatever the outcome.
      m_DebugTraceAsyncOperationToken = null;
      if (result == DebugTraceDeleteMeasurementsResult.Success)
      {
        m_TraceMeasurementDeleter((ITraceDeviceMeasurementLogic)this);
      }
      else if (feedbackEntry == null || !feedbackEntry.AlreadyDisplayed)
      {
        LogListMessage(CommonIds.FeedbackService_RuntimeErrorDeleteMeasurement,
                       CommonIds.FeedbackService_RuntimeErrorDeleteMeasurement_FeedbackNumber,
                       feedbackEntry?.Text);
      }
    }

    /// <summary>
    /// Copies every sample from the measurement's large buffer into the record's sample provider.
    /// Each sample gets its timestamp and one value or invalid marker per signal. A final
    /// end-trigger sample is added when one exists, and then the writer is closed.
    /// </summary>
    private void HandleTraceBuffer()
    {
      ITraceResultBuffer debugTraceResultBuffer = m_DebugTraceMeasurement.LargeBuffer;
      ITraceSampleProvider sampleProvider = TraceOnlineRecord.SampleProvider;
      using (ITraceSampleWriter sampleWriter = sampleProvider.CreateWriter())
      {
        sampleWriter.Reset();
        sampleProvider.SampleLimit = Configuration.DeviceConfigurationSampleEvent.Duration;

        bool firstSampleHandled = false;
        long firstSampleValue = (long)debugTraceResultBuffer.FirstSample;
        // This holds the offset of the last sample rather than its absolute number, so the loop
        // covers FirstSample to LastSample inclusive.
        long lastSampleValue = (long)debugTraceResultBuffer.LastSample - firstSampleValue;

        #region first loop over all samples that should be handled

        for (int sampleIndex = 0; sampleIndex <= lastSampleValue; sampleIndex++)
        {
          ulong timestamp;
          debugTraceResultBuffer.GetTimestampAt(sampleIndex, out timestamp);

          // Maps the buffer position to the written sample number. For example, FirstSample 10 and
          // LastSample 12 give buffer positions 0 to 2 and sample numbers 9, 10 and 11.
          int currentSampleIndex = sampleIndex + (int)firstSampleValue - 1;
          // The first sample has no predecessor, so it is written without the order check.
          if (firstSampleHandled)
          {
            if (!m_DebugStandardTrace.ValidateSampleData(timestamp, currentSampleIndex, m_PreviousSampleTimestamp, m_PreviousSampleIndex, FeedbackService))
            {
              // An out-of-order sample marks the job as skipped and leaves at once. The writer is
              // disposed by the using block without Close(true).
              TraceOnlineRecord.JobState = TraceJobState.Skipped;
              return;
            }
          }
          else
            firstSampleHandled = true;

          m_PreviousSampleIndex = currentSampleIndex;
          m_PreviousSampleTimestamp = timestamp;

          sampleWriter.WriteSampleStart(m_PreviousSampleIndex, m_PreviousSampleTimestamp);
          foreach (TraceSignal traceSignal in m_DebugTraceSignals)
          {
            // A signal without a bound debug value, or whose value could not be read or has an
            // unhandled type, still occupies its column as an invalid value.
            if (traceSignal.DebugRecordSignal == null ||
                !m_DebugStandardTrace.TransferSampleValue(sampleWriter, traceSignal, debugTraceResultBuffer, sampleIndex))
            {
              sampleWriter.WriteInvalidValue();
            }
          }

          sampleWriter.WriteSampleEnd();
        }
        #endregion

        #region End Sample Data (additional to all samples)
        TraceState traceState = m_DebugTraceMeasurement.TraceState;
        // The end trigger's sample number and timestamp are written as an extra base sample only
        // when the trigger fired and the sample number is positive.
        if (traceState.EndTriggerFired && (traceState.EndSample > 0))
        {
          sampleWriter.WriteSampleBase((int)traceState.EndSample, traceState.EndTriggerTimestamp);
        }
        #endregion

        sampleWriter.Close(true);
      }
    }

    /// <summary>
    /// Cancels the pending read or delete, if any, and clears the token so a new operation can be
    /// started.
    /// </summary>
    private void StopReading()
    {
      if (m_DebugTraceAsyncOperationToken != null)
      {
        m_DebugTraceAsyncOperationToken.Cancel();
        m_DebugTraceAsyncOperationToken = null;
      }
    }
    #endregion

  }
}
