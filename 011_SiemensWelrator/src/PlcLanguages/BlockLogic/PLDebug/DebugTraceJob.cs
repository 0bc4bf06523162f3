/*
 * Wraps an underlying trace job, reached by casting the base TisJob, as a debug trace job. Most
 * configuration properties forward to that job: getters return zero, false or null while it is
 * absent, and most setters dereference it directly. Append and Bind maintain a local list of debug
 * values, and Install pushes the start and end triggers down before the base install runs.
 * StartReading creates a trace reader whose asynchronous callback either hands new data to
 * OnDelayResultNotification on the thread pool or routes errors to SendErrorMessage; both
 * callbacks marshal themselves onto the device synchronizer thread. TraceState is reset by Start
 * and copied from the underlying job by ProcessJobResults and Recreate.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Lang.Debug.DOL;
    using Siemens.Welrator.Lang.Debug.DOLExternal;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.PlcLanguages.TisServer;
    using BroadcastConfiguration = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.BroadcastConfiguration;
    using TraceTimestamps = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TraceTimestamps;
    using TriggerEvent = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerEvent;
    using TriggerMode = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerMode;

    public class DebugTraceJob : DebugJob, IDebugTraceJob, IDebugDistributedTraceJob
    {
        /// <summary>
        /// Set only by StartTrace and cleared by StopReading and Dispose; GetNextBuffer returns
        /// null while it is null.
        /// </summary>
        private ITisTraceReader m_traceReader;

        private DebugTrigger m_StartTrigger;

        private DebugTrigger m_EndTrigger;

        private DebugValueList m_ValueList;

        /// <summary>
        /// Created with no due time, so it fires only after OnDelayResultNotification re-arms it
        /// with a 200 ms single shot because the sync lock was busy.
        /// </summary>
        private Timer m_DelayResultTimer;

        /// <summary>
        /// Holds the latest new-data result from the reader callback; each success overwrites it,
        /// so a delayed notification sends only the most recent result.
        /// </summary>
        private JobResultArgs m_DelayResultArgs;

        /// <summary>
        /// Taken from the device synchronizer in Init, passed with every Invoke from the two
        /// callbacks, and released in Dispose when non-zero.
        /// </summary>
        private int m_ReadTraceSynchronizerJobId;

        /// <summary>
        /// Null when TisJob is null; a TisJob of another kind makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private ITisTraceJob TisTraceJob => (ITisTraceJob)TisJob;

        /// <summary>
        /// Guards the marshal step in both callbacks. TryEnter never blocks, so a callback arriving
        /// while another holds the lock either skips its error result or falls back to the timer
        /// for a delayed result.
        /// </summary>
        private object m_ReadTraceJobSyncObject = new object();
        public DebugTraceJob()
        {
            m_traceReader = null;
            // All flags are false and all counters zero until Start, Recreate or result processing
            // replaces the state.
            TraceState = new TraceState(false, false, false, 0, 0, 0, 0, 0, 0, 0, 0);
            m_DelayResultTimer = new Timer(OnDelayResultNotification);
            m_DelayResultArgs = new JobResultArgs();
        }

        public uint TraceNumber
        {
            get => TisTraceJob?.TraceNumber ?? 0;
            set => TisTraceJob.TraceNumber = value;
        }

        public UInt64 ModificationTimeStamp
        {
            get => TisTraceJob?.ModificationTimeStamp ?? 0;
            set => TisTraceJob.ModificationTimeStamp = value;
        }
        public uint Samples
        {
            get => TisTraceJob?.Samples ?? 0;
            set => TisTraceJob.Samples = value;
        }

        public TraceTimestamps RequestedTimestamps
        {
            get
            {
                // Maps the underlying enum member by member; a missing job and an unmapped value
                // both fall back to COUNTER.
                TisServer.TraceTimestamps? ts = TisTraceJob?.RequestedTimestamps;

                if (ts != null)
                {
                    switch (ts)
                    {
                        case TisServer.TraceTimestamps.COUNTER: return TraceTimestamps.COUNTER;
                        case TisServer.TraceTimestamps.REAL_TIME: return TraceTimestamps.REAL_TIME;
                        case TisServer.TraceTimestamps.RELATIVE: return TraceTimestamps.RELATIVE;
                        case TisServer.TraceTimestamps.RELATIVE_TIME: return TraceTimestamps.RELATIVE_TIME;
                    }
                }

                return TraceTimestamps.COUNTER;
            }

            set
            {
                switch (value)
                {
                    case TraceTimestamps.COUNTER:
                        TisTraceJob.RequestedTimestamps = TisServer.TraceTimestamps.COUNTER;
                        break;
                    case TraceTimestamps.REAL_TIME:
                        TisTraceJob.RequestedTimestamps = TisServer.TraceTimestamps.REAL_TIME;
                        break;
                    case TraceTimestamps.RELATIVE:
                        TisTraceJob.RequestedTimestamps = TisServer.TraceTimestamps.RELATIVE;
                        break;
                    case TraceTimestamps.RELATIVE_TIME:
                        TisTraceJob.RequestedTimestamps = TisServer.TraceTimestamps.RELATIVE_TIME;
                        break;
                    default:
                        // The message is an interpolated string, so the rejected value
                        // appears in the text.
                        throw new ArgumentOutOfRangeException("value", $"Can not convert value {value} to TisServer.TraceTimestamps");
                }
            }
        }

        public bool IsContinuing
        {
            get => TisTraceJob?.IsJobContinuing ?? false;
            set => TisTraceJob.IsJobContinuing = value;
        }
        public uint MaxSamples => TisTraceJob?.MaxSamples ?? 0;

        public IDebugValueList DebugValueList => m_ValueList;
        /// <summary>
        /// Works even without an underlying job: tisValue then stays null and the DebugValue is
        /// initialised without it. When the job exists, E_INITIALIZING maps to INITIALIZING, any
        /// other failure maps to ERROR, and nothing is added to the list.
        /// </summary>
        public AppendJobResult Append(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue)
        {
            debugTraceValue = null;

            if (dataAddress is null)
            {
                return AppendJobResult.ADDRESS_INVALID;
            }

            // The list is created lazily, so DebugValueList stays null until Append gets past the
            // null-address check or Recreate installs a rebuilt list.
            if (m_ValueList is null)
            {
                m_ValueList = new DebugValueList();
            }

            ITisValue tisValue = null;

            if (TisTraceJob != null)
            {
                // Requires the concrete DebugDataAddress type; any other IDebugDataAddress
                // implementation throws InvalidCastException.
                var result = TisTraceJob.Append(((DebugDataAddress)dataAddress).GetTisDataAddressMonitor(), out tisValue);

                if (result != TisResult.S_OK)
                {
                    if (result == TisResult.E_INITIALIZING)
                    {
                        return AppendJobResult.INITIALIZING;
                    }
                    else
                    {
                        return AppendJobResult.ERROR;
                    }
                }
            }

            var value = new DebugValue();
            value.DataAddress = dataAddress;
            value.Init(tisValue, this, (DebugDevice)Device);

            m_ValueList.Append(value);

            debugTraceValue = value;

            return AppendJobResult.S_OK;
        }

        /// <summary>
        /// Attaches a caller's address to an existing value and never appends. Each element is
        /// tested in list order against both conditions, and the first element meeting either one
        /// wins. The first condition is that it is already bound to this same address via ==. The
        /// second is that it is unbound and its address overlaps the new one as Equal. Returns
        /// ADDRESS_INVALID when nothing matches or when no list or underlying job exists.
        /// </summary>
        public AppendJobResult Bind(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue)
        {
            debugTraceValue = null;

            if (dataAddress is null || m_ValueList is null)
            {
                return AppendJobResult.ADDRESS_INVALID;
            }

            if (TisTraceJob is null)
            {
                return AppendJobResult.ADDRESS_INVALID;
            }

            foreach (DebugValue value in m_ValueList)
            {
                if (value.BindTraceCookie == dataAddress)
                {
                    debugTraceValue = value;

                    return AppendJobResult.S_OK;
                }

                if (value.BindTraceCookie == null && value.DataAddress.Overlap(dataAddress) == AddressCollision.Equal)
                {
                    value.DataAddress = dataAddress;
                    // Re-initialises with the value's existing TisValue, so the rebound value
                    // stays tied to the same underlying value.
                    value.Init(value.TisValue, this, (DebugDevice)Device);

                    debugTraceValue = value;
                    // Setting the cookie stops this value from being rebound to another equal
                    // address, and a repeat Bind with the same object then returns it through the
                    // first branch.
                    value.BindTraceCookie = dataAddress;

                    return AppendJobResult.S_OK;
                }
            }

            return AppendJobResult.ADDRESS_INVALID;
        }

        public Byte[] ClientData
        {
            get => TisTraceJob?.ClientData;
            // Unlike the other setters, this one ignores the assignment when there is no
            // underlying job.
            set
            {
                if (TisTraceJob != null)
                {
                    TisTraceJob.ClientData = value;
                }
            }
        }

        public uint PostEndSamples
        {
            get => TisTraceJob?.PostEndSamples ?? 0;
            set => TisTraceJob.PostEndSamples = value;
        }

        public uint Reduction
        {
            get => TisTraceJob?.Reduction ?? 0;
            set => TisTraceJob.Reduction = value;
        }

        public uint Displacement
        {
            get => TisTraceJob?.Displacement ?? 0;
            set => TisTraceJob.Displacement = value;
        }

        public IDebugTrigger StartTrigger
        {
            get => m_StartTrigger;

            set => m_StartTrigger = (DebugTrigger)value;
        }

        public IDebugTrigger EndTrigger
        {
            get => m_EndTrigger;

            set => m_EndTrigger = (DebugTrigger)value;
        }

        public ITraceResultBuffer GetNextBuffer()
        {
            // Returns null when no reader exists or the reader has no further buffer; each
            // non-null buffer is wrapped in a new DebugTraceResultBuffer.
            ITisTraceResultBuffer buf = m_traceReader?.GetNextTraceResultBuffer();

            if (buf == null)
            {
                return null;
            }

            DebugTraceResultBuffer dbgBuf = new DebugTraceResultBuffer(buf);

            return dbgBuf;
        }

        public TraceState TraceState { get; private set; }

        private TisResult StartTrace(bool startAtCurrent, out UInt64 readJobId)
        {
            // The reader is created from the current TracingDone flag, so the state from the last
            // Start, Recreate or result processing affects how reading begins.
            m_traceReader = TisTraceJob.CreateTraceReader(TraceState.TracingDone, startAtCurrent, 50);

            // Results from the reader arrive asynchronously in OnAsyncTraceReaderResult.
            return m_traceReader.StartReading(OnAsyncTraceReaderResult, out readJobId);
        }

        /// <summary>
        /// Returns false, with readJobId left at 0, in three cases: when the connection is not
        /// legitimate for write access, when there is no underlying job, or when JobState lacks the
        /// STARTED flag.
        /// </summary>
        public bool StartReading(bool startAtCurrent, out UInt64 readJobId)
        {
            readJobId = 0;

            IMessageCell msg = Device.LegitimateConnection(NeededProtectionLevel.WRITE);
            if (msg != null)
            {
                return false;
            }

            if (TisTraceJob == null)
            {
                return false;
            }

            if ((JobState & JobState.STARTED) == 0)
            {
                return false;
            }

            // Disposes and drops any earlier reader before StartTrace replaces the field.
            StopReading();

            TisResult result = StartTrace(startAtCurrent, out readJobId);

            // TIS result may be > 0, in this case the job was started, but the last error was not reseted.
            return (result == TisResult.S_OK);
        }

        /// <summary>
        /// Returns false only when there is no reader to dispose.
        /// </summary>
        public bool StopReading()
        {
            if (m_traceReader == null)
            {
                return false;
            }

            m_traceReader.Dispose();
            m_traceReader = null;

            return true;
        }

        /// <summary>
        /// Rebuilds local state from an existing job identified by jobRid: the value list, the
        /// three triggers and TraceState. E_TRACE_NOT_AVIALABLE_ANYMORE is reported through
        /// SendErrorMessage, yet the rebuild still continues. S_OK and the installing, stop and
        /// cyclic-idle results also continue, and every other result returns false.
        /// </summary>
        public bool Recreate(uint jobRid)
        {
            if (TisTraceJob == null)
            {
                return false;
            }

            IMessageCell msg = Device.LegitimateConnection(NeededProtectionLevel.WRITE);
            if (msg != null)
            {
                SendErrorMessage(msg);
                return false;
            }

            TisResult tisResult = TisTraceJob.Recreate(jobRid);

            if (tisResult == TisResult.E_TRACE_NOT_AVIALABLE_ANYMORE)
            {
                SendErrorMessage(tisResult);
            }
            else
            {
                if (tisResult != TisResult.S_OK && tisResult != TisResult.E_JOB_IS_INSTALLING && tisResult != TisResult.E_JOB_SHORT_STOP && tisResult != TisResult.E_JOB_LONG_STOP && tisResult != TisResult.E_JOB_IS_CYCLIC_IDLE)
                {
                    return false;
                }
            }

            ITisValueList tisList = TisTraceJob.GetValueList(false, out int changes);

            DebugValueList debugList = new DebugValueList();

            // m_ValueList is replaced only after the rebuild succeeds. A later trigger failure
            // returns false with the new list already in place.
            if (!debugList.Recreate(tisList, this))
            {
                return false;
            }

            m_ValueList = debugList;

            // The general trigger, the start trigger and the end trigger are recreated in that
            // order, and the first failure stops the sequence.
            if (!((DebugTrigger)Trigger).Recreate(TisJob.Trigger))
            {
                return false;
            }

            if (!((DebugTrigger)StartTrigger).Recreate(TisTraceJob.StartTrigger))
            {
                return false;
            }

            if (!((DebugTrigger)EndTrigger).Recreate(TisTraceJob.EndTrigger))
            {
                return false;
            }

            // This is the same field-by-field copy that ProcessJobResults makes.
            TraceState = new TraceState(
                TisTraceJob.TraceState.StartTriggerFired,
                TisTraceJob.TraceState.EndTriggerFired,
                TisTraceJob.TraceState.TracingDone,
                TisTraceJob.TraceState.QualifiedSamples,
                TisTraceJob.TraceState.LostSamples,
                TisTraceJob.TraceState.EndSample,
                TisTraceJob.TraceState.EndReduction,
                TisTraceJob.TraceState.TimeAtStart,
                TisTraceJob.TraceState.TimeAtStop,
                TisTraceJob.TraceState.TimeAtSync,
                TisTraceJob.TraceState.MeasurementCount);

            return true;
        }

        public uint MaxNumberOfMeasurements
        {
            get => TisTraceJob?.NumberOfMeasurements ?? 0;
            set => TisTraceJob.NumberOfMeasurements = value;
        }

        public bool OverwriteOnMaxNumberOfMeasurements
        {
            get => TisTraceJob?.OverwriteMeasurements ?? false;
            set => TisTraceJob.OverwriteMeasurements = value;
        }

        public BroadcastConfiguration BroadcastConfiguration
        {
            // Each get builds a new object from the job's three fields and returns null when there
            // is no job or no configuration.
            get
            {
                var mConfig = TisTraceJob?.BroadcastConfiguration;
                if (mConfig != null)
                {
                    return new BroadcastConfiguration(mConfig.TraceGroupIdentifier,
                        mConfig.NetworkInterface, mConfig.PortNumber);
                }
                return null;
            }

            set
            {
                if (value != null)
                {
                    TisTraceJob.BroadcastConfiguration = new Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.BroadcastConfiguration(
                        value.TraceGroupIdentifier, value.NetworkInterface, value.PortNumber);
                }
                else
                {
                    TisTraceJob.BroadcastConfiguration = null;
                }
            }
        }

        /// <summary>
        /// Only the managed path releases the synchronizer id, the timer and the reader. Nulling
        /// the timer field makes the re-arm check in OnDelayResultNotification skip it afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_ReadTraceSynchronizerJobId != 0)
                {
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

        internal override void Init(DebugDevice device, JobType type)
        {
            base.Init(device, type);

            // The start and end triggers are created only when absent, so a repeated Init keeps
            // existing trigger objects.
            if (m_StartTrigger is null)
            {
                m_StartTrigger = new DebugTrigger();
                m_StartTrigger.Init(device, this);
            }

            if (m_EndTrigger is null)
            {
                m_EndTrigger = new DebugTrigger();
                m_EndTrigger.Init(device, this);
            }

            // The base trigger defaults to the cyclic execution poll event with OB context 1 and
            // continuous mode with 300.
            Trigger.Event = TriggerEvent.CyclicExecutionPoll;
            Trigger.OBContext = 1;
            Trigger.SetMode(TriggerMode.Continuous, 300);

            m_ReadTraceSynchronizerJobId = device.Synchronizer.CreateJobId();
        }

        /// <summary>
        /// Aborts with an error message when there is no underlying job. For each trigger the
        /// underlying job has, the local trigger is applied to it; E_INVALID_START_CONDITION and
        /// other failures send different message keys and return before base.Install.
        /// </summary>
        public override void Install()
        {
            TisResult result;

            if (TisTraceJob == null)
            {
                SendErrorMessage("BL_INT_ERROR");
                return;
            }

            if (TisTraceJob.StartTrigger != null)
            {
                result = m_StartTrigger.SetTisTrigger(TisTraceJob.StartTrigger);
                if (result == TisResult.E_INVALID_START_CONDITION)
                {
                    SendErrorMessage("BL_TR_COND");
                    return;
                }

                if (result != TisResult.S_OK)
                {
                    SendErrorMessage("BL_DEBUG");
                    return;
                }
            }

            if (TisTraceJob.EndTrigger != null)
            {
                result = m_EndTrigger.SetTisTrigger(TisTraceJob.EndTrigger);
                if (result == TisResult.E_INVALID_START_CONDITION)
                {
                    SendErrorMessage("BL_TR_COND");
                    return;
                }

                if (result != TisResult.S_OK)
                {
                    SendErrorMessage("BL_DEBUG");
                    return;
                }
            }

            base.Install();
        }

        public override void Remove()
        {
            // Checks the connection for this job type before anything is changed.
            IMessageCell msg = Device.LegitimateConnection(JobType, true);
            if (msg != null)
            {
                SendErrorMessage(msg);
                return;
            }

            // Reading stops before the base removal.
            StopReading();

            base.Remove();
        }

        public override void Start()
        {
            // Clears the flags and counters before starting so values from a previous run are not
            // reported.
            TraceState = new TraceState(false, false, false, 0, 0, 0, 0, 0, 0, 0, 0);

            base.Start();
        }

        /// <summary>
        /// Ignores tisArgs and copies TraceState from the underlying job, which is dereferenced
        /// without a null check.
        /// </summary>
        internal override void ProcessJobResults(JobResultArgs tisArgs)
        {
            TraceState = new TraceState(
                TisTraceJob.TraceState.StartTriggerFired,
                TisTraceJob.TraceState.EndTriggerFired,
                TisTraceJob.TraceState.TracingDone,
                TisTraceJob.TraceState.QualifiedSamples,
                TisTraceJob.TraceState.LostSamples,
                TisTraceJob.TraceState.EndSample,
                TisTraceJob.TraceState.EndReduction,
                TisTraceJob.TraceState.TimeAtStart,
                TisTraceJob.TraceState.TimeAtStop,
                TisTraceJob.TraceState.TimeAtSync,
                TisTraceJob.TraceState.MeasurementCount);
        }

        /// <summary>
        /// Does nothing once disposed. Stop and cyclic-idle results are turned into data instead of
        /// errors when the job can be read: a successful Read becomes a NEW_DATA result carrying
        /// the change count, which is processed and sent. Every other result, and a failed Read,
        /// goes to the base handler.
        /// </summary>
        protected override void SendErrorMessage(TisResult tisResult, Int64 tisErrorCode = 0, params string[] parameters)
        {
            if (IsDisposed)
            {
                return;
            }

            if (tisResult == TisResult.E_JOB_SHORT_STOP || tisResult == TisResult.E_JOB_LONG_STOP || tisResult == TisResult.E_JOB_IS_CYCLIC_IDLE)
            {
                int changes = 0;
                TisResult result = TisResult.S_OK;

                if (TisTraceJob != null)
                {
                    result = TisTraceJob.Read(out changes);
                }

                // If reading fails, this function may have been called as response of a previous error reading jobs.
                if (result == TisResult.S_OK)
                {
                    JobResultArgs args = new JobResultArgs();

                    args.Result = JobResult.NEW_DATA;
                    args.Changes = changes;

                    ProcessJobResults(args);
                    SendJobResult(args);

                    return;
                }
            }

            // The job name replaces the caller's parameters in the base call.
            base.SendErrorMessage(tisResult, tisErrorCode, JobName);
        }
        /// <summary>
        /// Runs on a reader thread. S_OK stores the result and queues OnDelayResultNotification
        /// rather than calling it here. Not-ready, done and stopped results end silently. Any other
        /// result is marshalled through the synchronizer, which calls this method again with
        /// InvokeRequired false, so it then reaches SendErrorMessage.
        /// </summary>
        private void OnAsyncTraceReaderResult(object o, TisResultArgs args)
        {
            JobResultArgs errArgs;

            switch (args.Result)
            {
                case TisResult.S_OK:
                    errArgs = new JobResultArgs();
                    errArgs.Result = JobResult.NEW_DATA;
                    // errArgs is new, so after += Changes equals args.ValuesChanged.
                    errArgs.Changes += args.ValuesChanged;
                    errArgs.TimeStamp = args.TimeStamp;
                    m_DelayResultArgs = errArgs;

                    // Avoid dead lock in OnDelayResultNotification
                    ThreadPool.QueueUserWorkItem(OnDelayResultNotification);
                    return;

                case TisResult.E_TRACE_NOT_YET_READY:
                case TisResult.E_TRACE_DONE:
                case TisResult.E_TRACE_STOPPED:
                case TisResult.E_JOB_IS_STOPPED:
                    // The connection is disconnected. Does not expect any job results anymore.
                    return;
            }

            DebugDevice device = Device as DebugDevice;
            // Checked after the silent cases, so a successful result is queued even when the job
            // is being disposed; OnDelayResultNotification repeats this check.
            if (IsDisposed || device == null)
            {
                // This function is executed in its own thread. It is possible that the trace job will be disposed while we are waiting inside here (for example calling Dispose() inside a notification handler).
                return;
            }

            if (device.Synchronizer.InvokeRequired)
            {
                if (Monitor.TryEnter(m_ReadTraceJobSyncObject))
                {
                    try
                    {
                        if (device != null)
                        {
                            device.Synchronizer.Invoke(new TisResultHandler(OnAsyncTraceReaderResult), new object[] { o, args }, m_ReadTraceSynchronizerJobId);
                        }
                    }
                    finally
                    {
                        Monitor.Exit(m_ReadTraceJobSyncObject);
                    }
                }
                return;
            }

            SendErrorMessage(args.Result, args.ErrorCode);
        }

        /// <summary>
        /// Called from the thread pool, the timer or the synchronizer. Off the synchronizer thread
        /// it marshals itself through Invoke, and when the lock is busy it re-arms the timer so it
        /// retries once after 200 ms. On the synchronizer thread it sends the stored result only
        /// while the device is ONLINE_VALID; in any other state the result is dropped.
        /// </summary>
        private void OnDelayResultNotification(object state)
        {
            DebugDevice device = Device as DebugDevice;

            if (IsDisposed || device == null)
            {
                // This function is executed in its own thread. It is possible that the trace job will be disposed while we are waiting inside here (for example calling Dispose() inside a notification handler).
                return;
            }

            if (device.Synchronizer.InvokeRequired)
            {
                if (Monitor.TryEnter(m_ReadTraceJobSyncObject))
                {
                    try
                    {
                        device.Synchronizer.Invoke(new WaitCallback(OnDelayResultNotification), new object[] { state }, m_ReadTraceSynchronizerJobId);
                    }
                    finally
                    {
                        Monitor.Exit(m_ReadTraceJobSyncObject);
                    }
                }
                else
                {
                    // Copied to a local because Dispose may null the field on another thread
                    // between the check and the call.
                    Timer timer = m_DelayResultTimer;
                    if (timer != null)
                    {
                        timer.Change(200, Timeout.Infinite);
                    }
                }
                return;
            }

            if (Device.ConnectionState != ConnectionState.ONLINE_VALID)
            {
                return;
            }

            // Read once so that the processed args and the sent args are the same object even if a
            // new reader result replaces the field meanwhile.
            JobResultArgs ObJobResultArgs = m_DelayResultArgs;

            ProcessJobResults(ObJobResultArgs);
            SendJobResult(ObJobResultArgs);
        }
    }
}
