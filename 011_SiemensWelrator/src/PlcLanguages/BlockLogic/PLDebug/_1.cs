/*
 * Wraps a diagnostics TIS job so a caller can recreate it, read result buffers from the controller
 * in the background, and cancel a pending upload. StartReading checks legitimation and job state,
 * then queues StartReadingAsync on the thread pool. StartReadingAsync moves itself onto the device
 * synchronizer and creates a buffer reader. It then either starts reading on an existing upload
 * connection or begins a connect, whose OnConnect callback legitimates the connection in
 * StartUpload and starts reading. Reader results arrive in OnAsyncTraceReaderResult, and new data
 * is handed to OnDelayResultNotification, which delivers it on the synchronizer thread. A lock
 * object and an AutoResetEvent keep the pool thread in step with the connect callback, and two
 * small wrapper classes adapt a TIS profiling buffer and its time info to the debug interfaces.
 */
using System;
using System.Threading;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.TisServer;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.TisServer;
using Object = System.Object;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    ///   The DebugTODiagnosticsJob class definition
    /// </summary>
    public class DebugTODiagnosticsJob : DebugJob, IDebugTODiagnosticsJob
    {
        /// <summary>
        /// Set only by AssociateWith; Install dereferences it, so AssociateWith must be called
        /// before Install.
        /// </summary>
        private DebugTraceJob m_TraceJob;
        /// <summary>
        /// A null TisJob gives null here, which Recreate and StartReading check for; a TisJob of
        /// another type throws InvalidCastException.
        /// </summary>
        private ITisTODiagnosticsJob TisTODiagnosticsJob => (ITisTODiagnosticsJob)TisJob;
        /// <summary>
        /// Holds the reader for the current read. Null means no read is active, so StopReading
        /// returns false and GetNextBuffer returns null.
        /// </summary>
        private ITisTODiagnosticsReader m_BufferReader = null;
        /// <summary>
        /// Each successful reader result overwrites this, so a notification that runs later
        /// delivers only the most recent data.
        /// </summary>
        private JobResultArgs m_DelayResultArgs = new JobResultArgs();
        /// <summary>
        /// The single-callback Timer constructor leaves the timer unstarted; it is armed only as a
        /// one-shot 200 ms retry of OnDelayResultNotification.
        /// </summary>
        private Timer m_DelayResultTimer;
        /// <summary>
        /// The pool thread holds this lock while it waits for the synchronizer call and the
        /// connect. Callbacks only TryEnter it, so they never block on it.
        /// </summary>
        readonly object m_ReadJobSyncObject = new object();

        private readonly IConnectionService m_ConnectionService;
        private readonly ICoreObject m_ControllerTarget;
        private readonly IOMSConnection m_ClientOMSConnection;
        private readonly ILegitimationService m_LegitimationService;
        private readonly DebugService m_DebugService;
        /// <summary>
        /// Set by OnConnect on every path, releasing the pool thread that waits in
        /// StartReadingAsync.
        /// </summary>
        private readonly AutoResetEvent m_AutoResetEvent;
        /// <summary>
        /// False only after StartReadingAsync has begun a connect, telling the pool thread to wait
        /// for OnConnect.
        /// </summary>
        private bool m_bConnection;
        /// <summary>
        /// Filled by OnConnect. It is cleared by CloseConnection, or by
        /// ConnectionStateChangeHandler when the device leaves the Positive state.
        /// </summary>
        private IOMSConnection m_UploadConnection;

        public DebugTODiagnosticsJob(IConnectionService connectionService,
                                     ICoreObject controllerTarget,
                                     IOMSConnection connection,
                                     ILegitimationService legitimationService,
                                     DebugService debugService)
        {
            m_DelayResultTimer = new Timer(OnDelayResultNotification);
            m_ConnectionService = connectionService;
            m_ControllerTarget = controllerTarget;
            m_ClientOMSConnection = connection;
            m_LegitimationService = legitimationService;
            m_DebugService = debugService;
            m_AutoResetEvent = new AutoResetEvent(false);
        }

        #region Public Methods

        #region IDebugTraceJob
        /// <summary>
        /// Only a DebugTraceJob is accepted; null or any other job type throws
        /// ArgumentNullException, and the field is left null.
        /// </summary>
        public void AssociateWith(IDebugJob traceJob)
        {
            m_TraceJob = traceJob as DebugTraceJob;
            if (m_TraceJob == null)
            {
                throw new ArgumentNullException(nameof(m_TraceJob));
            }
        }

        /// <summary>
        /// Returns false when there is no TIS job, or when legitimation yields feedback, which is
        /// reported first. Success and the four ProfilingDB results return true silently.
        /// </summary>
        public bool Recreate(uint jobRid)
        {
            if (TisTODiagnosticsJob == null)
            {
                return false;
            }

            IMessageCell feedback = Device.LegitimateConnection(NeededProtectionLevel.LevelA);
            if (feedback != null)
            {
                SendErrorMessage(feedback);
                return false;
            }

            TisResult result = TisTODiagnosticsJob.Recreate(jobRid);
            switch(result)
            {
                case TisResult.Success:
                case TisResult.ProfilingDBNotChanged:
                case TisResult.ProfilingDBChanged:
                case TisResult.ProfilingDBConflict:
                case TisResult.ProfilingDBSetChanged:
                    break;
                // The error is reported but the method still returns true; any result not listed
                // falls to default and returns false without a message.
                case TisResult.TargetInformationNotAvail:
                    SendErrorMessage(result);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A true result means only that the start was queued. readJobId is always 0 here, and
        /// unlike Recreate a legitimation failure is not reported.
        /// </summary>
        public bool StartReading(bool startAtCurrent, out ulong readJobId)
        {
            readJobId = 0;
            IMessageCell feedback = Device.LegitimateConnection(NeededProtectionLevel.LevelA);
            if (feedback != null)
            {
                return false;
            }

            if (TisTODiagnosticsJob == null)
            {
                return false;
            }

            // Reading requires the PDTready bit in the job state flags.
            if ((JobState & JobState.PDTready) == 0)
            {
                return false;
            }

            ThreadPool.QueueUserWorkItem(StartReadingAsync, startAtCurrent);
            return true;
        }

        /// <summary>
        /// Runs twice per start. On the pool thread it re-invokes itself on the synchronizer and
        /// waits; on the synchronizer thread it does the actual work.
        /// </summary>
        void StartReadingAsync(object state)
        {
            DebugDevice device = Device as DebugDevice;
            if (device.Synchronizer.InvokeRequired)
            {
                Monitor.Enter(m_ReadJobSyncObject);
                try
                {
                    device.Synchronizer.Invoke(new WaitCallback(StartReadingAsync),
                                               new object[] { state });
                    // After Invoke returns, a false flag means a connect was begun, so the thread
                    // blocks until OnConnect signals the event.
                    if (!m_bConnection)
                    {
                       m_AutoResetEvent.WaitOne();
                    }
                }
                finally
                {
                    Monitor.Exit(m_ReadJobSyncObject);
                }
                return;
            }

            // Shutdown running job
            ulong readJobId = 0;

            // Disposes any previous reader so that only one reader is active at a time.
            StopReading();

            // Start select job asynchronously
            const int numBuffers = 50; //*** hard coded buffer count ***
            // The second argument passes through the caller's startAtCurrent flag, boxed as the
            // work-item state.
            m_BufferReader = TisTODiagnosticsJob.CreateReader(true, (bool)state, numBuffers);

            TisResult result = TisResult.NotSpecificated;
            // Set before the branches so that if CreateReader returns null, the waiting pool
            // thread does not block.
            m_bConnection = true;
            if (m_BufferReader != null)
            {
                // An existing upload connection is reused, and reading starts immediately without
                // a new connect.
                if (m_UploadConnection != null)
                {
                    m_bConnection = true;
                    result = m_BufferReader.StartReading(OnAsyncTraceReaderResult, m_UploadConnection, out readJobId);
                }

                else
                {
                    m_bConnection = m_ConnectionService == null;
                    result = TisResult.Success;
                    // If m_ConnectionService is null, no connect is begun and OnConnect never
                    // runs. m_bConnection is then true, so the pool thread does not wait.
                    m_ConnectionService?.BeginTryConnectToOnline(m_ControllerTarget, "OMS",
                        OnlineConnectionModes.ForceReconnect, null,
                        OmsSessionType.Internal, OnConnect, m_BufferReader);
                }
            }
        }

        public bool StopReading()
        {
            if (m_BufferReader == null)
            {
                return false;
            }
            m_BufferReader.Dispose();
            m_BufferReader = null;
            return true;
        }

        /// <summary>
        /// Returns null when no read is active or no buffer is ready; wrapping throws if the buffer
        /// lacks time info.
        /// </summary>
        public IDebugProfilingResultBuffer GetNextBuffer()
        {
            if (m_BufferReader == null)
            {
                return null;
            }
            ITisProfilingResultBuffer buffer = m_BufferReader.GetNextTODiagnosticsResultBuffer();
            if (buffer == null)
            {
                return null;
            }
            DebugTODiagnosticsResultBuffer debugBuffer = new DebugTODiagnosticsResultBuffer(buffer);
            return debugBuffer;
        }

        /// <summary>
        /// Abort the job directly
        /// </summary>
        public bool AbortReading()
        {
            // Cancels through the upload session; false also covers the case of no session or a
            // failed abort, both mapped to SystemResourceExhausted.
            if (m_ControllerTarget == null || m_ConnectionService == null)
                return false;
            TisResult result = CancelUploadInternal();
            return ((TisResult.Success == result));
        }
        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Subscribes to connection-state changes; Dispose removes the same handler.
        /// </summary>
        internal override void Init(DebugDevice device, JobType type)
        {
            base.Init(device, type);
            device.ConnectionStateChanged += new DeviceResultHandler(ConnectionStateChangeHandler);
        }

        /// <summary>
        /// Links this TIS job to the associated trace job's TIS job before installing it.
        /// </summary>
        public override void Install()
        {
            TisTODiagnosticsJob.AssociateWith(m_TraceJob.TisJob);
            TisTODiagnosticsJob.Install();
        }

        /// <summary>
        /// Called by the reader for each result. Data is handed off to a pool thread,
        /// communication-channel results are ignored, and other errors are reported on the
        /// synchronizer thread.
        /// </summary>
        void OnAsyncTraceReaderResult(Object o, TisResultArgs args)
        {
            switch (args.Result)
            {
                case TisResult.Success:
                    JobResultArgs resultArgs = new JobResultArgs() { Result = JobResult.Newdata };
                    resultArgs.Changes += args.ValuesChanged;
                    resultArgs.TimeStamp = args.TimeStamp;
                    m_DelayResultArgs = resultArgs;
                    // Delivery is queued rather than done inline, so the reader's callback thread
                    // returns at once.
                    ThreadPool.QueueUserWorkItem(OnDelayResultNotification);
                    break;
                case TisResult.CommunicationPathFailed:
                case TisResult.CommunicationChannelAlreadyUsed:
                case TisResult.CommunicationChannelNotStarted:
                case TisResult.CommunicationChannelNotAvailable:
                    break;
                default:
                    DebugDevice device = Device as DebugDevice;
                    if (IsDisposed || device == null)
                    {
                        return;
                    }
                    if (device.Synchronizer.InvokeRequired)
                    {
                        // If the lock is busy, because a read start is waiting, this error is
                        // dropped instead of waiting for the lock.
                        if (Monitor.TryEnter(m_ReadJobSyncObject))
                        {
                            try
                            {
                                device.Synchronizer.Invoke(new TisResultHandler(OnAsyncTraceReaderResult),
                                                           new Object[] {o, args});
                            }
                            finally
                            {
                                Monitor.Exit(m_ReadJobSyncObject);
                            }
                        }
                        return;
                    }

                    // Takes the 7 bits starting at bit 40 of the error code. For example,
                    // 0x3E0000000000 yields 62, so no message is sent for it.
                    byte errorCode = (byte)(((long)(args.ErrorCode) >> 40) & 0x7f);
                    if (errorCode != 62)
                    {
                        SendErrorMessage ( args.Result, args.ErrorCode );
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops the retry timer and the reader before closing the upload connection and
        /// unsubscribing from the device.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ( m_DelayResultTimer != null )
                {
                    m_DelayResultTimer.Dispose();
                    m_DelayResultTimer = null;
                }
                if (m_BufferReader != null)
                {
                    m_BufferReader.Dispose();
                    m_BufferReader = null;
                }
                if (m_AutoResetEvent != null)
                {
                    m_AutoResetEvent.Dispose();
                }
                CloseConnection();
                // A new delegate over the same method and target compares equal, so this removes
                // the handler added in Init.
                Device.ConnectionStateChanged -= new DeviceResultHandler(ConnectionStateChangeHandler);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reached from the thread-pool queue or from the retry timer, and delivers results only on
        /// the synchronizer thread.
        /// </summary>
        void OnDelayResultNotification(Object state)
        {
            DebugDevice device = Device as DebugDevice;
            if (IsDisposed || device == null)
            {
                return;
            }

            if (device.Synchronizer.InvokeRequired)
            {
                if (Monitor.TryEnter(m_ReadJobSyncObject))
                {
                    try
                    {
                        device.Synchronizer.Invoke(new WaitCallback(OnDelayResultNotification), new Object[] { state });
                    }
                    finally
                    {
                        Monitor.Exit(m_ReadJobSyncObject);
                    }
                }
                else
                {
                    // Reads the field once, since Dispose may set it to null, and retries the
                    // delivery once after 200 ms.
                    var timer = m_DelayResultTimer;
                    timer?.Change(200, Timeout.Infinite);
                }
                return;
            }

            // Don't process if disconnected
            if (Device.ConnectionState != ConnectionState.Positive)
            {
                return;
            }

            // Reads whatever result was stored last, so several quick successes collapse into one
            // delivery.
            JobResultArgs resultArgs = m_DelayResultArgs;
            // Process the job result -> self updating base members -> DebugJobResult
            ProcessJobResults(resultArgs);
            SendJobResult(resultArgs);
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Aborts the upload session's pending requests on behalf of the client connection's
        /// session.
        /// </summary>
        TisResult CancelUploadInternal()
        {
            var uploadSession = m_UploadConnection?.ClientSession;

            if (uploadSession == null)
            {
                return TisResult.SystemResourceExhausted;
            }

            var callResult = uploadSession.AbortPendingRequests(m_ClientOMSConnection.ClientSession);
            return (callResult.Failed ? TisResult.SystemResourceExhausted : TisResult.Success);
        }

        /// <summary>
        /// Completion callback of the connect; the reader travels as the async state. A result that
        /// is not an IOMSConnection leaves the upload connection null.
        /// </summary>
        private void OnConnect(IAsyncResult asyncResult)
        {
            ITisTODiagnosticsReader reader = asyncResult.AsyncState as ITisTODiagnosticsReader;
            m_UploadConnection = m_ConnectionService?.EndTryConnectToOnline(asyncResult) as IOMSConnection;

            DebugDevice device = Device as DebugDevice;
            if (device == null)
            {
                CloseConnection();
                m_AutoResetEvent.Set();
                return;
            }

            // StartUpload must run on the synchronizer thread; the event is set afterward in both
            // cases.
            if (device.Synchronizer.InvokeRequired)
            {
                device.Synchronizer.Invoke(new Action<ITisTODiagnosticsReader>(StartUpload),
                                           new object[] { reader });
            }
            else
            {
                StartUpload(reader);
            }
            m_AutoResetEvent.Set();
        }

        /// <summary>
        /// Abandons the upload if the job was disposed during the connect, or if legitimation
        /// fails, which is also reported.
        /// </summary>
        private void StartUpload(ITisTODiagnosticsReader reader)
        {
            if (IsDisposed)
            {
                CloseConnection();
                return;
            }
            if (m_UploadConnection != null && !TryLegitimate())
            {
                IMessageCell feedback = m_DebugService.FeedbackContext.Log("FeedbackBlocklogic",
                                           "BL_CANNOT_LEGITIMATE",
                                           DisplayStrategy.MessageWindow);
                SendErrorMessage(feedback);
                CloseConnection();
                return;
            }
            if (reader != null)
            {
                ulong readJobId;
                reader.StartReading(OnAsyncTraceReaderResult, m_UploadConnection, out readJobId);
            }
        }

        /// <summary>
        /// Only OnlineException maps to false; any other exception propagates to the caller.
        /// </summary>
        private bool TryLegitimate()
        {
            try
            {
                return m_LegitimationService.Legitimate(m_UploadConnection, NeededProtectionLevel.LevelA, true);
            }
            catch (OnlineException)
            {
                return false;
            }
        }

        /// <summary>
        /// Closes the upload connection through the connection service and clears it; it does
        /// nothing when no connection is held.
        /// </summary>
        private void CloseConnection()
        {
            if (m_UploadConnection != null)
            {
                m_ConnectionService?.CloseConnection(m_UploadConnection);
                m_UploadConnection = null;
            }
        }

        /// <summary>
        /// This method is invoked if the device state changed, e.g. due to an error during 
        /// background communication by the job.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void ConnectionStateChangeHandler(object sender, DeviceResultArgs args)
        {
            if (IsDisposed)
            {
                return;
            }

            // On any state other than Positive, the upload connection is disposed rather than
            // closed, and is then forgotten.
            if (m_UploadConnection != null && args.ConnectionState != ConnectionState.Positive)
            {
                m_ConnectionService.DisposeConnection(m_UploadConnection);
                m_UploadConnection = null;
            }
        }
       
        #endregion
    }

    /// <summary>
    /// Copies the four timing values once at construction, so later changes to the source buffer's
    /// time info do not show here.
    /// </summary>
    internal class CTimeInfo : ITimeInfo
    {
        public ulong StartTime { get; }
        public ulong PerformanceCounterFrequency { get; }
        public ulong StartPerformanceCount { get; }
        public ulong EndPerformanceCount { get; }

        public CTimeInfo(ITisProfilingResultBuffer buffer)
        {
            StartTime = buffer.TimeInfo.StartTime;
            PerformanceCounterFrequency = buffer.TimeInfo.PerformanceCounterFrequency;
            StartPerformanceCount = buffer.TimeInfo.StartPerformanceCount;
            EndPerformanceCount = buffer.TimeInfo.EndPerformanceCount;
        }
    }

    /// <summary>
    /// Buffer forwards to the wrapped TIS buffer on every read, while TimeInfo is a snapshot taken
    /// at construction.
    /// </summary>
    internal class DebugTODiagnosticsResultBuffer: IDebugProfilingResultBuffer
    {
        private readonly ITisProfilingResultBuffer m_TisResultBuffer;
        public ReadOnlyMemory<byte> Buffer => m_TisResultBuffer.Buffer;

        public ITimeInfo TimeInfo { get; }

        public DebugTODiagnosticsResultBuffer(ITisProfilingResultBuffer resultBuffer)
        {
            m_TisResultBuffer = resultBuffer ?? throw new ArgumentNullException(nameof(resultBuffer));
            if (resultBuffer.TimeInfo == null)
            {
                // Rejects a buffer without time info, because CTimeInfo reads all four of its
                // values.
                throw new ArgumentNullException();
            }

            TimeInfo = new CTimeInfo(m_TisResultBuffer);
        }
    }
}
