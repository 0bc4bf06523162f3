/*
 * Wraps one Tis job behind the IDebugJob interface and turns its results into JobResultArgs raised
 * through JobResultAsync. The device is bound in Init, which may create the Tis job right away.
 * Install otherwise creates it lazily, runs failsafe, connection, permission and trigger checks,
 * and then installs it. Asynchronous Tis callbacks enter OnJobResultAsync, which may pass them
 * through the device synchronizer. The callback then reports to the failsafe service, maps the
 * result, and for online force jobs writes audit log entries. All feedback goes through
 * SendJobResult, which stays silent once the job is disposed.
 */
using System;
using System.Collections.Generic;
using Aut = Siemens.Automation;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;

using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics;
using Siemens.Automation.Features;
using Siemens.Automation.Umac.BL;
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.PlcLanguages.PLInterface.PLOnlineAccess;
using Siemens.Automation.Security.AuditLog.Categories;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// This class is the base for all deriving debug jobs
    /// </summary>
    public class DebugJob : IDebugJob, IDisposable, IDebugJobId
    {
        #region Fields

        /// <summary>
        /// Created by Init or Install with OnJobResultAsync as its callback; null until then and
        /// again after Dispose, so every member checks it before use.
        /// </summary>
        private ITisJob m_TisJob;
        private DebugDevice m_Device;
        private DebugTrigger m_Trigger;
        private JobType m_Type;
        private Boolean m_IsDisposed;
        /// <summary>
        /// Value-change counts that arrived on a foreign thread and have not yet been handed to the
        /// synchronizer; changed only through Interlocked so concurrent callbacks add up correctly.
        /// </summary>
        private Int32 m_Changes;
        /// <summary>
        /// Job number seen at JobInstallDone while pending; later compared against the current job
        /// number to tell an install from a replacement in the audit log.
        /// </summary>
        private UInt16 m_LastInstallJobNumber;
        /// <summary>
        /// Lets only one callback at a time hand accumulated OK results to the synchronizer.
        /// </summary>
        private Object m_JobSyncObject;

        /// <summary>
        /// Id taken from the device synchronizer in Init; zero means none was taken, which Dispose
        /// uses to skip the release.
        /// </summary>
        private Int32 m_SynchronizerJobId;
        private IDebugFeedbackService m_FeedbackService;
        private IAuditLogWriter m_AuditLogWriter;

        /// <summary>
        /// Static, so one value is shared by every job: when a save command fails for one job,
        /// saving stops for all of them.
        /// </summary>
        private static Boolean m_SaveValuesFromTISJobInIECPLPlugin;

        #endregion
        #region Properties

        internal static Boolean SaveValuesFromTISJobInIECPLPlugin
        {
            get { return m_SaveValuesFromTISJobInIECPLPlugin; }
            set { m_SaveValuesFromTISJobInIECPLPlugin = value; }
        }


        internal ITisJob TisJob
        {
            get { return m_TisJob; }
            set { m_TisJob = value; }
        }

        internal Boolean IsDisposed
        {
            get { return m_IsDisposed; }
        }

        /// <summary>
        /// Casts Device to DebugDevice, so it depends on Init having stored a device; a null result
        /// means no failsafe handling at all.
        /// </summary>
        protected IDebugFailsafeService FailsafeService
        {
            get { return ((DebugDevice)Device).FailsafeService; }
        }

        internal IDebugFeedbackService FeedbackService
        {
            get { return m_FeedbackService; }
        }

        internal IAuditLogWriter AuditLogWriter
        {
            get { return m_AuditLogWriter; }
        }

        #endregion
        #region IDebugJob Implementation

        /// <summary>
        /// Constructor
        /// </summary>
        public DebugJob()
        {
            // The device stays null until Init runs, so Init must come before any member that uses
            // the device, its synchronizer or the feedback service.
            m_TisJob = null;
            m_Device = null;
            m_Trigger = null;
            m_Type = JobType.None;
            m_IsDisposed = false;
            m_Changes = 0;

            m_JobSyncObject = new Object();

            // Subscribed for the job's whole life, so every result raised through SendJobResult
            // also reaches the plugin hand-off until Dispose clears the event.
            JobResultAsync += SendTISJobForPrintingToIECPLPlugin;
        }


        /// <summary>
        /// Gets and Sets the JobName, only for ForcePlus and WatchPlus
        /// </summary>
        public String JobName
        {
            get
            {
                // Only Plus Tis jobs carry a name; for any other job, or before a Tis job exists,
                // the getter returns null and the setter does nothing.
                ITisPlusJob job = m_TisJob as ITisPlusJob;
                if (job != null)
                {
                    return job.Name;
                }
                return null;
            }
            set
            {
                ITisPlusJob job = m_TisJob as ITisPlusJob;
                if (job != null)
                {
                    job.Name = value;
                }
            }
        }

        /// <summary>
        /// Gets the JobType of a IDebugJob object.
        /// </summary>
        public JobType JobType
        {
            get
            {
                // Caches the type on first use; while both the cached type and the Tis job are
                // unset, each call returns None and looks again.
                if (m_Type == JobType.None)
                {
                    if (m_TisJob != null)
                    {
                        m_Type = m_TisJob.JobType;

                        // Both device-level force variants are reported as
                        // ForceDeviceLevelCombined, so permission and failsafe checks treat them
                        // as one type.
                        if (m_Type == JobType.ForceDeviceLevel || m_Type == JobType.ForceDeviceLevelAlt)
                        {
                            m_Type = JobType.ForceDeviceLevelCombined;
                        }
                    }
                }
                return m_Type;
            }
        }

        /// <summary>
        /// Eventhandling for asynchronous job events
        /// </summary>
        public event JobResultHandler JobResultAsync;

        /// <summary>
        /// Gets the IDebugDevice interface of the device.
        /// </summary>
        public IDebugDevice Device
        {
            get { return m_Device; }
        }

       
        /// <summary>
        /// Gets the actual state of the job.
        /// </summary>
        public virtual JobState JobState
        {
            get
            {
                JobState jobState = JobState.None;
                if (m_TisJob != null)
                {
                    jobState = m_TisJob.State;
                }
                return jobState;
            }
        }

        /// <summary>
        /// Gets or Sets the actual Trigger Condition of the job.
        /// </summary>
        public IDebugTrigger Trigger
        {
            get { return m_Trigger; }
            set
            {
                // Changing the trigger is refused while the Tis job is pending or activated.
                if (JobState.HasAnyFlag(JobState.Pending, JobState.Activated))
                {
                    throw new DebugServiceException("Not allowed in current job state " + this.JobState.ToString());
                }

                // A null value gets a fresh default trigger; a value that is not a DebugTrigger
                // leaves m_Trigger null.
                if (value != null)
                {
                    m_Trigger = value as DebugTrigger;
                 }
                else
                {
                    m_Trigger = new DebugTrigger();
                }
                // Binds the trigger to this job and its device before any Tis trigger is handed
                // over.
                m_Trigger.Init(m_Device, this);

                // For non-Plus devices the Tis job's trigger is passed to SetTisTrigger here;
                // Install passes it again for every device before installing.
                if (!Device.IsPlusDevice)
                {
                    if (m_TisJob != null && m_TisJob.Trigger != null)
                    {
                        m_Trigger.SetTisTrigger(this.m_TisJob.Trigger);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the job.
        /// </summary>
        public virtual void Start()
        {
            // Permission is checked before anything is sent to the PLC; a refusal is reported and
            // the job is not started.
            IMessageCell errorCell = GetPermissionForTrigger();

            if (errorCell != null)
            {
                SendErrorMessage(errorCell);
                return;
            }

            // Defaults to Error, so starting a job that has no Tis job yet is reported as a
            // failure.
            var tisResult = TisResult.Error;
            if (m_TisJob != null)
            {
                tisResult = m_TisJob.Start();
            }
            //Only send feedback messages in the case of an error
            if (tisResult != TisResult.OK)
            {
                SendErrorMessage(tisResult);
            }
        }

        /// <summary>
        /// Stops the job.
        /// </summary>
        public virtual void Stop()
        {
            // As in Start: with no Tis job the Error default is reported.
            var tisResult = TisResult.Error;
            if (m_TisJob != null)
            {
                tisResult = m_TisJob.Stop();
            }
            //Only send feedback messages in the case of an error
            if (tisResult != TisResult.OK)
            {
                SendErrorMessage(tisResult);
            }
        }

        /// <summary>
        /// Installs the job.
        /// </summary>
        public virtual void Install()
        {
            // The order matters: silent exits for a disposed or offline job come first, then
            // failsafe, connection and permission checks, and only then is the Tis job created,
            // filled, triggered and installed.
            if (IsDisposed)
            {
                // job is dead - no feedback messages      
                return;
            }

            if (Device.ConnectionState == ConnectionState.Offline)
            {
                // Do nothing
                return;
            }

            // A false result means FailsafePreInstallCheck has already sent its own error result,
            // so nothing more is reported here.
            if (!FailsafePreInstallCheck())
            {
                //return immediately as promised failsafe service has sent results
                return;
            }

            // Uses the JobType property, so both device-level force variants are checked as the
            // combined type.
            IMessageCell errorCell;
            errorCell = Device.LegitimateConnection(this.JobType, true);
            if (errorCell != null)
            {
                SendErrorMessage(errorCell);
                return;
            }

            errorCell = GetPermissionForTrigger();
            if (errorCell != null)
            {
                SendErrorMessage(errorCell);
                return;
            }

            var tisResult = TisResult.Error;
            String errorMessage = null;

            // Covers a job whose Init ran while the device was offline or had no Tis device, so no
            // Tis job was created then.
            if (m_TisJob == null)
            {
                if (m_Device.TisDevice != null)
                {
                    if (m_Type == JobType.OptimizedStatus)
                    {
                        m_TisJob = m_Device.TisDevice.CreateJob(TisJobType.OptimizedStatus, OnJobResultAsync);
                    }
                    else
                    {
                        // The cast reuses the numeric value of the JobType as a TisJobType, so
                        // both enums must agree for each type created here.
                        m_TisJob = m_Device.TisDevice.CreateJob((TisJobType)this.m_Type, OnJobResultAsync);
                    }
                }
                if (m_TisJob != null)
                {
                    // FillJob is where derived jobs put their data into the new Tis job; a
                    // non-null return is a message id and stops the install.
                    errorMessage = FillJob();
                    if (errorMessage != null)
                    {
                        SendErrorMessage(errorMessage);
                        return;
                    }
                }
                else
                {
                    SendErrorMessage("BL_INT_ERROR");
                    return;
                }

            }

            // A trigger condition the Tis layer rejects gets a specific message; any other non-OK
            // result is reported as an invalid trigger condition with its own title.
            if (m_TisJob.Trigger != null)
            {
                tisResult = m_Trigger.SetTisTrigger(m_TisJob.Trigger);
                if (tisResult == TisResult.TriggerConditionFailed)
                {
                    SendErrorMessage("BL_TR_COND");
                    return;
                }
                else if (tisResult != TisResult.OK)
                {
                    SendErrorMessage("BL_TR_COND_INVALID", titleId: "BL_TR_COND_INVALID_TITLE");
                    return;
                }
            }

            // Success sends nothing here; completion arrives later through OnJobResultAsync as
            // JobInstallDone.
            tisResult = m_TisJob.Install();
            //Only send feedback messages in the case of an error
            if (tisResult != TisResult.OK)
            {
                SendErrorMessage(tisResult);
                return;
            }
        }

        /// <summary>
        /// Removes the job.
        /// </summary>
        public virtual void Remove()
        {
            var tisResult = TisResult.Error;
            if (m_TisJob != null)
            {
                tisResult = m_TisJob.Remove();
            }
            //Only send feedback messages in the case of an error
            if (tisResult != TisResult.OK)
            {
                SendErrorMessage(tisResult);
            }
        }

        /// <summary>
        /// Reads the job.
        /// </summary>
        /// <returns>Number of changed values.</returns>
        public virtual ulong Read()
        {
            // Returns zero when there is no Tis job; the Tis result of Read is ignored here and
            // only the reported count is returned.
            Int32 valuesChanged = 0;

            if (m_TisJob != null)
            {
                m_TisJob.Read(out valuesChanged);
            }

            return (ulong)valuesChanged;
        }

        public UInt32 JobRid
        {
            get
            {
                // Only Plus jobs have a Rid; classic jobs and a missing Tis job give 0.
                ITisPlusJob plusJob = m_TisJob as ITisPlusJob;
                if (plusJob != null)
                {
                    return plusJob.Rid;
                }
                else
                {
                    return 0;
                }
            }
        }

        public UInt16 JobNumber
        {
            get
            {
                if (m_TisJob != null)
                {
                    return m_TisJob.JobNumber;
                }
                else
                {
                    return 0;
                }
            }
        }

        public JobCut JobCut
        {
            get
            {
                // Online force and multiscene force jobs take effect immediately; every other type
                // is tied to OB1.
                if (this.JobType == JobType.OnlineForce || this.JobType == JobType.MultisceneForce)
                {
                    return JobCut.Immediate;
                }
                else
                {
                    return JobCut.OB1;
                }
                
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases resources.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because all cleanup happens in Dispose(true); there is no
            // finalizer-only work.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            // A second call does nothing, so disposing twice is harmless.
            if (m_IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                m_Trigger = null;
                // Dropping all subscribers, including the plugin hand-off added in the
                // constructor, means no result can be raised after disposal.
                JobResultAsync = null;
                // Releases the synchronizer id only when Init acquired one.
                if (m_SynchronizerJobId != 0)
                {
                    m_Device.Synchronizer.ReleaseJobId(m_SynchronizerJobId);
                }
                // Unregisters the job from its device before the Tis job is disposed.
                m_Device.RemoveJob(this);
                if (m_TisJob != null)
                {
                    m_TisJob.Dispose();
                    m_TisJob = null;
                }
            }
            m_IsDisposed = true;
        }
        #endregion

        /// <summary>
        /// Derived jobs return the entries the failsafe service must inspect; the base job has
        /// none.
        /// </summary>
        protected virtual IFailsafeEntry[] GetFailsafeEntries()
        {
            return null;
        }

        internal virtual void Init(DebugDevice device, JobType type)
        {
            m_Device = device;
            m_Type = type;
            // Keeps a trigger already set before Init; otherwise a default trigger bound to this
            // device is created.
            if (m_Trigger == null)
            {
                m_Trigger = new DebugTrigger();
                m_Trigger.Init(m_Device, this);
            }

            // The Tis job is created here only when the device is online and has a Tis device;
            // otherwise Install creates it later.
            if (m_TisJob == null && m_Device != null && m_Device.TisDevice != null && m_Device.ConnectionState == ConnectionState.Online)
            {
                if (type == JobType.OptimizedStatus)
                {
                    m_TisJob = m_Device.TisDevice.CreateJob(TisJobType.OptimizedStatus, OnJobResultAsync);
                }
                else
                {
                    m_TisJob = m_Device.TisDevice.CreateJob((TisJobType)type, OnJobResultAsync);
                }
            }

            // A synchronizer id is taken on every Init and is released in Dispose.
            m_SynchronizerJobId = m_Device.Synchronizer.CreateJobId();

            m_FeedbackService = new DebugFeedbackService(m_Device.DebugService.FeedbackContext);
			
            // The audit log writer stays null unless the feature is enabled; AuditLogOnForce is
            // only reached under the same check.
            if (FeatureSet.Current.IsEnabled("Security-AuditLog"))
            {
                m_AuditLogWriter = m_Device.DebugService.AuditLogWriter;
            }
        }

        /// <summary>
        /// Base jobs need no filling and report success with null.
        /// </summary>
        internal virtual String FillJob()
        {
            return null;
        }

        internal virtual void OnJobResultAsync(Object o, TisResultArgs args)
        {
            // Callbacks can still arrive after disposal or after the device has gone offline; both
            // are dropped without feedback.
            if (m_IsDisposed)
            {
                // job is dead - no feedback messages
                return;
            }

           // Add offline cancel incase tis call is delayed to access plugin and dlls are released.
            if (m_Device.ConnectionState != ConnectionState.Online)
            {
                return;
            }

            // Successful optimized status results bypass the synchronizer, the failsafe
            // notification and the audit log; a Read is done at once and its count is added to the
            // callback's count.
            if (m_Type == JobType.OptimizedStatus && (args.Result == TisResult.OK))
            {
                JobResultArgs jobResultArgs = new JobResultArgs();
                jobResultArgs.Result = JobResult.ForceStatus;
                jobResultArgs.Changes = args.ValuesChanged;
                jobResultArgs.TimeStamp = args.TimeStamp;
                Int32 valuesChanged = 0;
                var jobc = this.m_TisJob;
                if (jobc != null)
                {
                    TisResult tisResult = jobc.Read(out valuesChanged);
                    if (tisResult != TisResult.OK)
                    {
                        SendErrorMessage(tisResult);
                        return;
                    }
                }
                // Example: the callback reports 4 changed values and Read reports 2, so the raised
                // result carries 6 changes.
                jobResultArgs.Changes += valuesChanged;
                ProcessJobResults(jobResultArgs);
                SendJobResult(jobResultArgs);
                return;
            }

            // Callbacks on a foreign thread are handed to the synchronizer, which calls this
            // method again; the rest of the method runs only on a call where InvokeRequired is
            // false.
            if (m_Device.Synchronizer.InvokeRequired)
            {
                if (args.Result == TisResult.OK)
                {
                    // This is a synchronization context only for
                    // multiplexed results - all others go to the
                    // exclusion concept
                    Interlocked.Add(ref m_Changes, args.ValuesChanged);
                    // If another callback holds the lock, this one returns at once; its count
                    // stays in m_Changes and is collected by the next call that does hand off.
                    if (Monitor.TryEnter(m_JobSyncObject))
                    {
                        try
                        {
                            // Takes the whole accumulated count and resets it to zero, so changes
                            // from skipped callbacks are delivered together. Example: 3 and 5
                            // pending gives 8.
                            args.ValuesChanged = Interlocked.Exchange(ref m_Changes, 0);
                            m_Device.Synchronizer.Invoke(
                                    new TisResultHandler(OnJobResultAsync), new Object[] { o, args },
                                m_SynchronizerJobId);
                        }
                        finally
                        {
                            Monitor.Exit(m_JobSyncObject);
                        }
                    }
                }
                else
                {
                    // Non-OK results are always handed on, with no lock, and carry whatever change
                    // count is pending; they pass no synchronizer job id.
                    args.ValuesChanged = Interlocked.Exchange(ref m_Changes, 0);
                    m_Device.Synchronizer.Invoke(
                            new TisResultHandler(OnJobResultAsync),
                            new Object[] { o, args });
                }
                return;
            }

            // Every result that reaches here is reported to the failsafe service with the current
            // job state; an error from it replaces the normal result and skips the audit log.
            if (FailsafeService != null)
            {
                IMessageCell errorCell = FailsafeService.JobStateChanged(m_SynchronizerJobId, JobType, m_Trigger.Event, m_Trigger.TriggerMode, JobState, GetFailsafeEntries());
                if (errorCell != null)
                {
                    SendJobResult(new JobResultArgs() { Result = JobResult.Error, ErrorMessage = errorCell });
                    return;
                }
            }

            // Install, remove, suspend and disable notifications map directly to job results; OK
            // triggers a Read; anything else becomes an error message with the callback's error
            // code.
            switch (args.Result)
            {
                case TisResult.JobInstallDone:
                    {
                        // delayed message
                        SendJobResult(new JobResultArgs() { Result = JobResult.InstallDone });
                        break;
                    }
                case TisResult.JobRemoveDone:
                    {
                        SendJobResult(new JobResultArgs() { Result = JobResult.RemoveDone });
                        break;
                    }
                case TisResult.JobSuspended:
                    {
                        SendJobResult(new JobResultArgs() { Result = JobResult.Suspended });
                        break;
                    }
                case TisResult.JobDisabled:
                    {
                        SendJobResult(new JobResultArgs() { Result = JobResult.Disabled });
                        break;
                    }
                case TisResult.OK:
                    {
                        Int32 valuesChanged = 0;
                        if (m_TisJob != null)
                        {
                            TisResult tisResult = m_TisJob.Read(out valuesChanged);
                            if (tisResult != TisResult.OK)
                            {
                                SendErrorMessage(tisResult);
                                return;
                            }
                        }
                        // Example: Read reports 2 changed values and the callback carried 3 from
                        // the synchronizer hand-off, so the result reports 5.
                        valuesChanged += args.ValuesChanged;
                        JobResultArgs jobResultArgs = new JobResultArgs();
                        jobResultArgs.Result = JobResult.ForceStatus;
                        jobResultArgs.Changes = valuesChanged;
                        jobResultArgs.TimeStamp = args.TimeStamp;
                        ProcessJobResults(jobResultArgs);
                        SendJobResult(jobResultArgs);
                        break;
                    }
                default:
                    {
                        SendErrorMessage(args.Result, args.ErrorCode);
                        break;
                    }
            }

            // Audit entries are only written for online force jobs and only with the feature
            // enabled, which is also when m_AuditLogWriter was set in Init.
            if (FeatureSet.Current.IsEnabled("Security-AuditLog") && this.JobType == JobType.OnlineForce)
            {
                switch (args.Result)
                {
                    // Remembers the job number at install time; the following OK while pending
                    // compares against it.
                    case TisResult.JobInstallDone:
                        if (JobState.HasFlag(JobState.Pending))
                        {
                            m_LastInstallJobNumber = m_TisJob.JobNumber;
                        }
                        break;

                    case TisResult.JobRemoveDone:
                        if (JobState.HasFlag(JobState.None))
                        {
                            AuditLogOnForce(ForceActivity.Stopped);
                        }
                        break;

                    // Example: install done with job number 5, then OK with number 5 logs
                    // Installed; OK with number 7 logs Replaced.
                    case TisResult.OK:
                        if (JobState.HasFlag(JobState.Pending))
                        {
                            if (m_LastInstallJobNumber == m_TisJob.JobNumber)
                            {
                                AuditLogOnForce(ForceActivity.Installed);
                            }
                            else
                            {
                                AuditLogOnForce(ForceActivity.Replaced);
                            }
                        }
                        break;
                }
            }

            
        }

        /// <summary>
        /// Hook for derived jobs to process a successful result before it is raised; the base job
        /// does nothing.
        /// </summary>
        internal virtual void ProcessJobResults(JobResultArgs tisArgs)
        {
        }

        internal virtual Boolean DetachValue(DebugValue val)
        {
            throw new System.NotImplementedException("Not Implemented");
        }
        #region own methods
        /// <summary>
        /// Classic jobs report their OamError, Plus jobs their OmsErrorCode; with no Tis job or
        /// another kind the result is 0.
        /// </summary>
        private Int64 GetTisJobErrorCode()
        {
            ITisClassicJob classicJob = this.TisJob as ITisClassicJob;
            if (classicJob != null)
            {
                return classicJob.OamError;
            }

            ITisPlusJob plusJob = this.TisJob as ITisPlusJob;
            if (plusJob != null)
            {
                return plusJob.OmsErrorCode;
            }
            return 0;
        }

        /// <summary>
        /// This method sends an error message out of the library. The Tis-ResultCode is translated
        /// to an OMS+ Error-Message.
        /// </summary>
        /// <param name="tisResult">can be converted to a PL-ResultCode. This is not the DCOM-ErrorCode (e.g. BL_CPU_N_EXIST).</param>
        /// <param name="tisErrorCode">the DCOM-ErrorCode</param>
        /// <param name="parameters">string-parameters for the ErrorMessage (only K-Bus)</param>
        protected virtual void SendErrorMessage(TisResult tisResult, Int64 tisErrorCode = 0, params String[] parameters)
        {
            if (IsDisposed)
            {
                // job is dead - no feedback messages
                return;
            }

            // An explicit error code wins; zero means the Tis job's own error code is used
            // instead.
            tisErrorCode = (tisErrorCode != 0) ? tisErrorCode : GetTisJobErrorCode();
            // The JobType property is cast to TisJobType, so both device-level force variants go
            // to the feedback service as the combined type.
            IMessageCell errorMessage = m_FeedbackService.LogTisResult(tisResult, tisErrorCode, (TisJobType)JobType, parameters);
            SendErrorMessage(errorMessage);

        }

        /// <summary>
        /// This will get the Id of the error message and sends it throughout the OMS+ mechanism to the Feedback-View.
        /// </summary>
        /// <param name="messageId">the full qualified name of the MessageId I.E. "BL_ERR_SCAN_TIMEOUT_WARN"; PLCC-OmsPlusTexts</param>
        /// <param name="titleId">the full qualified name of the Title-Id I.E. "TITLE_MONITOR_READ"; PLCC-OmsPlusTexts</param>
        protected void SendErrorMessage(String messageId, DisplayStrategy displayStrategy = 0, String titleId = null)
        {
            if (IsDisposed)
            {
                // job is dead - no feedback messages
                return;
            }

            // The message id and optional title are logged through the feedback service created in
            // Init, and the returned cell is raised as an error result.
            IMessageCell errorMessage = m_FeedbackService.LogError(messageId, displayStrategy, titleId);
            SendErrorMessage(errorMessage);
        }

        protected void SendErrorMessage(IMessageCell errorMessage)
        {
            if (IsDisposed)
            {
                // job is dead - no feedback messages
                return;
            }

            // A null cell means no error, which lets callers pass permission and connection check
            // results straight through.
            if (errorMessage != null)
            {
                SendJobResult(new JobResultArgs() { Result = JobResult.Error, ErrorMessage = errorMessage });
            }
        }

        protected void SendJobResult(JobResultArgs args)
        {
            if (IsDisposed)
            {
                // job is dead - no feedback messages
                return;
            }

            // All job results, errors included, end here; with no subscribers nothing happens.
            JobResultAsync?.Invoke(this, args);
        }

        protected Boolean FailsafePreInstallCheck()
        {
            // With no failsafe service every job may be installed.
            if (FailsafeService != null)
            {
                CanJobResult result = FailsafeService.CanJob(JobType);
                // AllowedWithoutTest skips the pre-install check entirely.
                if (result == CanJobResult.AllowedWithoutTest)
                {
                    return true;
                }

                if (result == CanJobResult.Allowed)
                {
                    IFailsafeEntry[] entries = GetFailsafeEntries();
                    var plusDevice = ((DebugDevice)Device);
                    NeededProtectionLevel requiredLevel = plusDevice.GetNeededProtectionLevel(JobType);
                    // The pre-install check gets the synchronizer job id, the trigger event and
                    // mode, the job's failsafe entries and the protection level the device needs
                    // for this job type.
                    IMessageCell msgCell = FailsafeService.PreInstall(m_SynchronizerJobId, JobType, m_Trigger.Event,
                        m_Trigger.TriggerMode, entries, requiredLevel);

                    if (msgCell != null)
                    {
                        JobResultArgs failsafeJobCheckError = new JobResultArgs();
                        failsafeJobCheckError.Result = JobResult.Error;
                        failsafeJobCheckError.ErrorMessage = msgCell;
                        // This failsafe message is delayed because it originates from a TIA facility (e. g. Unlocker),
                        // that is not open (e. g. Unlocker job pending).
                        msgCell.FlushDelayed(m_Device.DebugService.FeedbackContext);
                        SendJobResult(failsafeJobCheckError);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                // A NotAllowed result is always reported with the BL_DEBUG_FAILSAFE message and
                // stops the install.
                if (result == CanJobResult.NotAllowed)
                {
                    JobResultArgs failsafeJobCheckError = new JobResultArgs();
                    failsafeJobCheckError.Result = JobResult.Error;
                    failsafeJobCheckError.ErrorMessage = m_Device.DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_DEBUG_FAILSAFE");
                    SendJobResult(failsafeJobCheckError);
                    return false;
                }
            }

            // Any other CanJob result lets the install go on.
            return true;
        }


        protected IMessageCell GetPermissionForTrigger()
        {
            // Watch and multiscene force jobs always need an online session permission; the device
            // is cast to IDebugDeviceOnlinePermission for this.
            if (this.JobType == JobType.Watch)
            {
                return ((IDebugDeviceOnlinePermission)m_Device).GetPermissionForOnlineSession(JobType.Watch);
            }
            if (this.JobType == JobType.ForceDeviceLevelCombined)
            {
                // Device-level force jobs need permission only when their trigger names a call
                // path, a block DB or an instance DB; without any of these null is returned and
                // the job is allowed.
                if (Trigger.CallPath != null && Trigger.CallPath.Length > 0 || Trigger.BlockDB != 0 || Trigger.InstanceDB != 0)
                {
                    return ((IDebugDeviceOnlinePermission)m_Device).GetPermissionForOnlineSession(JobType.ForceDeviceLevelCombined);
                }
            }
            if (this.JobType == JobType.MultisceneForce)
            {
                return ((IDebugDeviceOnlinePermission)m_Device).GetPermissionForOnlineSession(JobType.MultisceneForce);
            }
            return null;
        }

        private void SendTISJobForPrintingToIECPLPlugin(Object sender, JobResultArgs args)
        {
                // Runs for every raised job result while the shared flag is set; with the flag off
                // it does nothing.
                if (SaveValuesFromTISJobInIECPLPlugin)
                {
                    IDlc dlc = m_Device.DebugService;

                    var workingContext = dlc.WorkingContext;
                    // Loads the command processor from the debug service's working context to run
                    // the plugin command.
                    var processCommandObject = workingContext.DlcManager.Load(DlcIds.Platform.CommonServices.CommandProcessor, userCreated: true) as ICommandProcessor;

                    var cmd = processCommandObject.CreateCommand("IECPL.Plugin.SaveValuesFromTISJobInternal");
                    if (cmd.CommandObjects == null)
                    {
                        cmd.CommandObjects = new List<Object>();
                    }
                    
                    // The command gets this job and the result args, in that order, as its command
                    // objects.
                    cmd.CommandObjects.Add(this);
                    cmd.CommandObjects.Add(args);

                    processCommandObject.Execute(cmd);
                    // Any non-OK return turns saving off for every job, because the flag is
                    // static.
                    if (cmd.CommandResult.ReturnCode != CommandReturnCodes.OK)
                    {
                        SaveValuesFromTISJobInIECPLPlugin = false;
                    }
                }
        }

        /// <summary>
        /// Installed and Replaced entries list the forced values after the PLC name and address;
        /// Stopped entries carry only the PLC name and address.
        /// </summary>
        private void AuditLogOnForce(ForceActivity action)
        {
            String eventDescription = String.Empty;

            switch (action)
            {
                case ForceActivity.Installed:
                    eventDescription = AuditLogOnForceJobInstalled(GetAuditLogPlcNameAndIpText(), GetAuditLogValuesText(GetDebugValueListFromTisValueList()));
                    break;


                case ForceActivity.Replaced:
                    eventDescription = AuditLogOnForceJobReplaced(GetAuditLogPlcNameAndIpText(), GetAuditLogValuesText(GetDebugValueListFromTisValueList()));
                    break;

                case ForceActivity.Stopped:
                    eventDescription = AuditLogOnForceJobStopped(GetAuditLogPlcNameAndIpText());
                    break;
            }

            // Every entry is written as a success in the PlcForce category.
            m_AuditLogWriter.Success(EventCategory.PlcForce, eventDescription);
        }

        internal enum ForceActivity
        {
            Installed,
            Replaced,
            Stopped
        }

        private DebugValueList GetDebugValueListFromTisValueList()
        {
            // The Tis job is cast to ITisModifyJob; with no Tis job the null-conditional call
            // leaves the value list null, and Recreate gets that null.
            ITisValueList tisValueList = ((ITisModifyJob)this.TisJob)?.GetValueList(false, out Int32 size);
            var debugValueList = new DebugValueList();
            debugValueList.Recreate(tisValueList, this);
            
            return debugValueList;
        }

        private String AuditLogOnForceJobInstalled(String plcNameAndIpText, String valueListText)
        {
            StringBuilder logText = new StringBuilder();

            logText.Append("Force job installed");
            logText.Append(plcNameAndIpText);
            logText.Append(valueListText);

            return logText.ToString();
        }

        private String AuditLogOnForceJobReplaced(String plcNameAndIpText, String valueListText)
        {
            StringBuilder logText = new StringBuilder();

            logText.Append("Force job replaced");
            logText.Append(plcNameAndIpText);
            logText.Append(valueListText);

            return logText.ToString();
        }

        private String AuditLogOnForceJobStopped(String plcNameAndIpText)
        {
            StringBuilder logText = new StringBuilder();

            logText.Append("Force job stopped");
            logText.Append(plcNameAndIpText);

            return logText.ToString();
        }

        private String GetAuditLogValuesText(DebugValueList valueList)
        {
            StringBuilder logText = new StringBuilder();

            logText.AppendLine();

            // A null or empty list gives a placeholder instead of a heading; each listed value
            // goes on its own indented line as address : output, and null parts are appended as
            // empty text.
            if (valueList != null && valueList.GetSize() > 0)
            {
                logText.Append("\t\t Forced variables (Address : Value):");
                foreach (DebugValue value in valueList)
                {
                    logText.AppendLine();
                    logText.Append("\t\t ");
                    logText.Append(value?.DataAddress?.AbsDispString);
                    logText.Append(" : ");
                    logText.Append(value?.OutputString);
                }
            }
            else
            {
                logText.Append("<Forced variables not found>");
            }

            return logText.ToString();
        }

        protected private String GetAuditLogPlcNameAndIpText()
        {
            // Missing device, PLC info, connection, node or address parts fall back to placeholder
            // texts instead of throwing.
            String plcName = this.m_Device?.PlcInfo?.Name ?? "<PLC name not found>";

            String fullIOName = this.m_Device?.Connection?.Node?.Address?.Identifier ?? "<IP not found>";

            // fullIOName looks like: \\PLC4_L2_PUT_TCP_1_SM_TCP3x_1_SM_CP4216 NIC Option_1_SM_TCP4_1_IE_SwitchPort
            int start = fullIOName.IndexOf("TCP_", StringComparison.InvariantCulture);
            int ipStart = start + "TCP_".Length;
            // Finds the first "_SM" after "TCP_". With the sample identifier the text between them
            // is "1", so the address written is 1.
            int ipEnd = fullIOName.IndexOf("_SM", ipStart, StringComparison.InvariantCulture);
            String plcIP = fullIOName;
            // When either marker is missing, the whole identifier is written as the address.
            if (start != -1 && ipEnd != -1)
            {
                // Extract IP values only like: _PUT_TCP_1 found from TCP_
                plcIP = fullIOName.Substring(ipStart, ipEnd - ipStart);
            }

            // Produces " on target PLC: <name> with address <address>", appended directly after
            // the action text of the audit entry.
            StringBuilder logText = new StringBuilder();
            logText.Append(" on target PLC: ");
            logText.Append(plcName);
            logText.Append(" with address ");
            logText.Append(plcIP);

            return logText.ToString();
        }
        #endregion
    }
}
