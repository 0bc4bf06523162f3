/*
 * Runs one monitoring job for a variable table: it checks table lines, appends their debug
 * addresses to device debug jobs, installs and starts those jobs, and turns their asynchronous
 * results into client notifications. With the smart trigger on a device that is not a plus device,
 * it uses two cyclic running jobs and a DIAG state job while the PLC runs or starts, and a polling
 * job while it is stopped or halted; ApplyDeviceConditionChanged switches between the two sets.
 * Each debug job created here reports through DebugJobResultAsync, and OnDebugJobResultInternal
 * dispatches the results by kind. After a read, the optimization level may drop to None and the
 * jobs are rebuilt in step with the table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.Lang.VatService.Helpers.Timer;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
    /// <summary>
    /// Members used here but not declared here, such as VatDevice, DebugDevice, ValueList, Table,
    /// VarLineListNotInJobPduSize and the progress flags JobInstallationInProgress,
    /// JobRemovingInProgess and IsJobRemoved, come from the base classes. Most methods below test
    /// and set these shared flags, so the order in which they are set matters.
    /// </summary>
    internal class VarMonitorJob : VarJob
    {
        /// <summary>
        /// Optimization level given to every debug monitor job this class creates. It starts as the
        /// constructor argument and is set to None only by CheckAndAdaptJobMonOptLevel, so jobs
        /// rebuilt after a level change get None.
        /// </summary>
        MonitoringOptimizationLevel m_MonOptLevel;

        /// <summary>
        /// Main debug monitor job. With the smart trigger on a non-plus device it fires cyclically
        /// on PlcRunning and gets every operand range except ZEROPOINT and Others. In all other
        /// cases it holds every line and uses the table trigger's event and mode.
        /// </summary>
        IDebugMonitorJob m_RunningDebugMonitorJob;
        /// <summary>
        /// Second running job, created only in smart mode on a non-plus device. It fires cyclically
        /// on PlcStop and gets the ZEROPOINT and Others ranges, as routed by AppendLineToDebugJob.
        /// </summary>
        IDebugMonitorJob m_RunningDebugMonitorJobExtension;
        /// <summary>
        /// DIAG state job for smart mode. Each running job that reports installed is appended to it
        /// in OnDebugJobInstalled, and Start installs it once all expected running jobs are
        /// installed.
        /// </summary>
        IDebugStateJob m_RunningDebugStateJob;
        /// <summary>
        /// Job used in smart mode while the PLC is stopped or halted. It has mode Once with event
        /// Cyclic, and after each read TimerEventProcessorStartPolling installs it again, so values
        /// keep arriving while polling.
        /// </summary>
        IDebugMonitorJob m_PollingDebugMonitorJob;
        /// <summary>
        /// One-shot job created only while a level change restarts monitoring. OnDebugJobRead
        /// handles its read before any other read, and OnDebugJobInstalled treats its install event
        /// separately.
        /// </summary>
        IDebugMonitorJob m_RunningDebugMonitorHelperJob;

        /// <summary>
        /// True while the polling job is the active smart job. InstallSmartJob sets it, and polling
        /// removal, StopPollingJob and Dispose clear it. It tells the read, removal and
        /// level-change code which set of jobs is meant.
        /// </summary>
        bool m_IsPolling;
        /// <summary>
        /// Set by ApplyDeviceConditionChanged when the PLC leaves run or startup, and cleared when
        /// the new polling job reports installed or by StopPollingJob. While set, reads, removals
        /// and polling timer ticks are ignored.
        /// </summary>
        bool m_IsApplyingDeviceConditionChangedStop;
        /// <summary>
        /// Set by ApplyDeviceConditionChanged when the PLC enters run or startup, and cleared when
        /// all expected running jobs report installed or by StopStandardJob. While set, reads,
        /// removals and start-timer ticks are ignored.
        /// </summary>
        bool m_IsApplyingDeviceConditionChangedRun;
        /// <summary>
        /// Fixed at construction. It is true only when the table trigger equals the predefined
        /// Smart trigger.
        /// </summary>
        bool m_IsTriggerSmart;

        /// <summary>
        /// This counter and the next two count install, remove and read events from the smart
        /// running jobs. Each is compared with m_NumOfInstalledMonitorJobs, so a step runs only
        /// once every installed job has reported, and then the counter goes back to 0.
        /// </summary>
        int m_JobInstalledEventsReceived;
        int m_JobRemovedEventsReceived;
        int m_JobReadEventsReceived;
        /// <summary>
        /// Number of smart jobs InstallSmartJob actually installed, that is, jobs holding at least
        /// one value: 0 to 2 running jobs, or 0 to 1 polling job.
        /// </summary>
        int m_NumOfInstalledMonitorJobs;

        /// <summary>
        /// Single-shot timer that calls Start again JobStartWaitTime after a cyclic read. Remove,
        /// Dispose and the device-condition switch stop it and set it to null.
        /// </summary>
        ISynchronizedSingleshotTimer m_TimerStartMonitor;
        /// <summary>
        /// Single-shot timer that installs the polling job again JobStartWaitTime after each
        /// polling read.
        /// </summary>
        ISynchronizedSingleshotTimer m_TimerPollingMonitorValues;

        /// <summary>
        /// Last seen PLC state, true for running or starting. It is captured in the constructor and
        /// then changed only in ApplyDeviceConditionChanged. InstallSmartJob and
        /// AppendLineToDebugJob use it to choose between the running jobs and the polling job.
        /// </summary>
        bool m_PlcIsStartingOrRunning;

        /// <summary>
        /// Set once the optimization check has run, or at once if the level is already None. The
        /// check therefore runs at most once until Dispose resets it.
        /// </summary>
        bool m_CheckMonOptLevelAlreadyDone;
        /// <summary>
        /// True while a level change waits for the running jobs it removed. OnDebugJobRemoved and
        /// OnDebugJobError then only count events toward the restart and skip their usual cleanup.
        /// </summary>
        bool m_RemoveOnMonOptLevelChange;
        /// <summary>
        /// Chosen by RestartJobAfterMonOptLevelChange. When true, the helper job's read leads to
        /// CreateAndInstallMainJob; when false, that read ends the level change.
        /// </summary>
        bool m_InstallMainJobAfterHelperJob;
        /// <summary>
        /// While true, Install and Remove return at once, except that Install still runs for the
        /// rebuilt main job (see the next field).
        /// </summary>
        bool m_MonOptLevelChangeInProgress;
        /// <summary>
        /// Lets Install through during a level change so the rebuilt main job can be installed. Its
        /// install event clears this flag and MonOptLevelChangeInProgress and confirms the restart
        /// to the table.
        /// </summary>
        bool m_InstallationOfMainJobAfterMonOptLevelChangeInProgess;

        /// <summary>
        /// Sum of Changes from the running jobs' reads in one round. The combined notification
        /// reports it in place of the last job's own count.
        /// </summary>
        int m_ValuesChangedCounterSmartTrigger;
        /// <summary>
        /// This field and the next hold the expected and received removal or error events after
        /// InitRestartJobAfterMonOptLevelChange removes the installed running jobs. The restart
        /// runs when they are equal.
        /// </summary>
        int m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected;
        int m_NumberOfDebugJobsRemovedOnMonOptLevelChangeReceived;

        #region Properties

        /// <summary>
        /// Because it is declared with new, this hides the base member: code holding a VarJob
        /// reference gets the base value. The smart override reports Cyclic because the smart
        /// running jobs are created with cyclic mode whatever the table trigger says.
        /// </summary>
        public new TriggerMode DebugTriggerMode
        {
            get
            {
                if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
                {
                    return TriggerMode.Cyclic;
                }
                else
                {
                    return VarTrigger.DebugTriggerMode;
                }
            }
        }

        public bool IsTriggerSmart
        {
            get
            {
                return m_IsTriggerSmart;
            }
        }

        internal bool MonOptLevelChangeInProgress
        {
            get
            {
                return m_MonOptLevelChangeInProgress;
            }
            set
            {
                m_MonOptLevelChangeInProgress = value;
            }
        }

        internal bool IsPolling
        {
            get
            {
                return m_IsPolling;
            }
        }

        #endregion Properties

        #region Construction

        /// <summary>
        /// The base constructor runs before the null check, so the base gets varTrigger even when
        /// it is null. VatDevice is dereferenced without a null check. Creation of the debug jobs
        /// happens here, and the constructor throws VatServiceException if it fails.
        /// </summary>
        public VarMonitorJob(PlcLanguages.VatService.Businesslogic.IVarTableInternal varTable, IVatDeviceInternal vatDevice, int waitTime, IVarTrigger varTrigger, MonitoringOptimizationLevel monOptLevel, JobResultHandler varJobResultAsync)
            : base(varTable, vatDevice, varTrigger, VatJob.VarMonitor, waitTime)
        {
            if (varTrigger == null)
            {
                throw new ArgumentNullException("varTrigger", "An unexpected error occured. The VarTrigger for the Table is invalid.");
            }

            m_PlcIsStartingOrRunning = VatDevice.CurrentOperatingState.IsRunning || VatDevice.CurrentOperatingState.IsStarting;

            m_MonOptLevel = monOptLevel;
            // A cyclic table trigger gives Cyclic execution; any other trigger gives Once.
            this.VarJobExecutionMode = (VarTrigger.Cyclic) ? ExecutionMode.Cyclic : ExecutionMode.Once;

            // This handler must be assigned before CreateDebugMonitorJob runs, because every
            // created job subscribes DebugJobResultAsync.
            DebugJobResultAsync = new JobResultHandler(OnDebugJobResult);
            if (varJobResultAsync != null)
            {
                JobResultAsync += varJobResultAsync;
            }
            // Must be set before CreateDebugMonitorJob, which reads IsTriggerSmart to decide
            // whether the extension, DIAG and polling jobs are built. The comparison uses ==
            // against the predefined Smart trigger.
            m_IsTriggerSmart = VarTrigger == PlcLanguages.VatService.Businesslogic.VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.Smart);

            if (!CreateDebugMonitorJob())
            {
                throw new VatServiceException("Could not create " + VarJobType.ToString() + " job.");
            }

            FireJobLimitation = true;
        }

        #endregion Construction

        #region PublicMethods

        /// <summary>
        /// Adds one line to the debug jobs and returns how that went. Early exits return Denied
        /// without storing anything on the value. After AppendLineToDebugJob runs, its result is
        /// written to the value, and only Success and LimitExceeded put the line into ValueList.
        /// Any result not handled below throws.
        /// </summary>
        public AppendJobResult Append(IVarLine line)
        {
            AppendJobResult result = AppendJobResult.Denied;

            if (line == null)
            {
                return result;
            }

            // The jobs are created again when the main job is gone, as after a Change or Once run
            // or a level change. In smart mode they are also created again when both the extension
            // and the polling job are missing, as after a device-condition teardown.
            if (m_RunningDebugMonitorJob == null || (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice && m_RunningDebugMonitorJobExtension == null && m_PollingDebugMonitorJob == null))
            {
                if (!CreateDebugMonitorJob())
                {
                    return result;
                }
            }

            VarValue value = line.GetValue(VarJobType) as VarValue;
            if (value == null)
            {
                return result;
            }

            IDebugDataAddress debugAddress = null;
            VarAddress varAddress = line.Address as VarAddress;
            if (varAddress == null)
            {
                return result;
            }

            // do not monitor area CPU
            if (!varAddress.CanMonitor())
            {
                result = AppendJobResult.Denied;
                return result;
            }

            // A line that carries OldData uses the debug address stored there and skips the
            // CanUseInOnlineJobs and IsFitFor checks. Without OldData, the address must pass both
            // checks.
            if (((VarLine)line).OldData != null)
            {
                if (((VarLine)line).OldData.DebugDataAddress == null)
                {
                    return result;
                }
                else
                {
                    debugAddress = ((VarLine)line).OldData.DebugDataAddress;
                }
            }
            else
            {
                if (varAddress.DebugDataAddress == null)
                {
                    return result;
                }

                // Address of invalid address type
                if (!varAddress.CanUseInOnlineJobs)
                {
                    return result;
                }

                // Only the listed results deny the line. Every other CounterArgument falls through
                // and the address is accepted.
                CounterArgument CheckResult = varAddress.IsFitFor(this.VarJobType);
                switch (CheckResult)
                {
                    case CounterArgument.MonitorJobExceedsLimitOfAssignedHardware:
                        {
                            // HW component does not support
                            result = AppendJobResult.Denied;
                            return result;
                        }
                    case CounterArgument.MonitoringIsDeniedForOperandRangeZ_S_P:
                    case CounterArgument.MonitoringIsDeniedForSEGMENTs:
                    case CounterArgument.MonitoringIsDeniedForPIQandPII:
                        {
                            // do not allow monitoring for this range
                            result = AppendJobResult.Denied;
                            return result;
                        }
                }
                debugAddress = varAddress.DebugDataAddress;
            }

            // not checked row don't append in job
            if (!value.Checked)
            {
                return result;
            }

            IDebugValue debugValue = null;

            // The result is stored on the value whatever it is, so the line shows why it is or
            // isn't monitored.
            result = AppendLineToDebugJob(line, out debugValue);
            value.AppendJobResult = result;

            switch (result)
            {
                case AppendJobResult.Success:
                    {
                        // Single-shot jobs fill only the single-shot slot and don't attach this
                        // job to the value. Cyclic jobs set the value and attach the job so it can
                        // be detached later.
                        if (SingleShot)
                        {
                            value.SetDebugValueSingleShot(debugValue);
                        }
                        else
                        {
                            value.SetDebugValue(debugValue);
                            value.AttachJob(this);
                        }

                        if (ValueList == null)
                        {
                            ValueList = new List<IVarLine>();
                        }
                        ValueList.Add(value.Line);

                        this.IsJobRemoved = false;
                        break;
                    }
                // A line that went over the job limit is still kept in ValueList and attached, but
                // with a null debug value. It is also recorded in VarLineListNotInJobPduSize, so
                // removal and error handling later set its AppendJobResult back to Success.
                case AppendJobResult.LimitExceeded:
                    {
                        if (SingleShot)
                        {
                            value.SetDebugValueSingleShot(null);
                        }
                        else
                        {
                            value.SetDebugValue(null);
                            value.AttachJob(this);
                        }

                        if (ValueList == null)
                        {
                            ValueList = new List<IVarLine>();
                        }
                        ValueList.Add(value.Line);

                        AddLineToVarLineListNotInJobPduSize(line);
                        FireJobLimitationExceeded(line);

                        FireJobLimitation = true;
                        this.IsJobRemoved = false;
                        break;
                    }
                // The switch sections are independent, so placing default before the Denied cases
                // changes nothing. Any unlisted result ends in a VatServiceException describing
                // the address and value.
                default:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("Exception while adding the address ").Append(line.Address.Operand.Display()).Append("(").Append(line.Address.Operand.AbsDispString).Append(")");
                        sb.Append(" and value ").Append(value.JobValue);
                        sb.Append(" to the Job ").Append(value.Job.ToString()).Append(".");
                        sb.Append("The AppendJobResult " + result.ToString() + " is not known by the VatService.");
                        throw new VatServiceException(sb.ToString());
                    }
                // These results leave the line out of ValueList but still mark the job as not
                // removed.
                case AppendJobResult.Denied:
                case AppendJobResult.AlreadyAdded:
                case AppendJobResult.InWork:
                    {
                        this.IsJobRemoved = false;
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Throws on a null line. It drops the line from ValueList and detaches its value. The
        /// debug jobs keep the address until they are rebuilt. The direct cast to VarValue throws
        /// InvalidCastException if MonitorValue has another type.
        /// </summary>
        public void RemoveLine(IVarLine line)
        {
            if (line == null)
            {
                throw new ArgumentNullException("line");
            }

            if (ValueList.Contains(line))
            {
                ValueList.Remove(line);
            }

            VarValue value = (VarValue)line.MonitorValue;
            if (value != null)
            {
                value.DetachVarJob(true, SingleShot, true);
            }
        }

        public override void Install()
        {
            // Nothing happens while an install or removal is under way. During a level change,
            // only the install of the rebuilt main job may pass.
            if (JobInstallationInProgress || (MonOptLevelChangeInProgress && !m_InstallationOfMainJobAfterMonOptLevelChangeInProgess) || JobRemovingInProgess)
            {
                return;
            }

            if (VarValues.Count == 0)
            {
                return;
            }

            // These flags are reset before the install starts, so the read and install handlers
            // treat the next events as a fresh run.
            IsJobRemoved = false;
            FirstRunFinished = false;

            if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
            {
                InstallSmartJob();
            }
            else
            {
                // Outside smart mode, the main job is installed only when it exists and ValueList
                // holds lines. JobInstallationInProgress stays set until an install, removal or
                // error event clears it.
                if (m_RunningDebugMonitorJob != null && ValueList.Count > 0)
                {
                    ApplyJobStateInstalling();
                    JobInstallationInProgress = true;
                    IsJobRemoved = false;
                    m_RunningDebugMonitorJob.Install();
                }
            }
        }

        /// <summary>
        /// Once and Startup modes are never started here. In smart mode, Start installs the DIAG
        /// job only when both running jobs exist and neither has the Running bit. Otherwise it
        /// starts the main job only when it is installed and not yet started. OnDebugJobInstalled
        /// and the start timer call this method.
        /// </summary>
        public override void Start()
        {
            if (DebugTriggerMode != TriggerMode.Once && DebugTriggerMode != TriggerMode.Startup)
            {
                if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
                {
                    if ((m_RunningDebugMonitorJob != null && (m_RunningDebugMonitorJob.JobState & JobState.Running) == 0) &&
                        (m_RunningDebugMonitorJobExtension != null && (m_RunningDebugMonitorJobExtension.JobState & JobState.Running) == 0) &&
                        m_RunningDebugStateJob != null)
                    {
                        m_RunningDebugStateJob.Install();
                    }
                }
                else
                {
                    if (m_RunningDebugMonitorJob != null && (m_RunningDebugMonitorJob.JobState & JobState.Started) == 0 && (m_RunningDebugMonitorJob.JobState & JobState.Installed) > 0)
                    {
                        ApplyJobStateStarting();
                        m_RunningDebugMonitorJob.Start();
                    }
                }
            }
        }

        public override void Stop()
        {
        }

        /// <summary>
        /// Ignored while installing, removing or changing the level, and once the job is removed.
        /// Both timers are stopped first so that no delayed Start or polling install follows the
        /// removal.
        /// </summary>
        public override void Remove()
        {
            if (JobInstallationInProgress || MonOptLevelChangeInProgress || JobRemovingInProgess || IsJobRemoved)
            {
                return;
            }

            if (m_TimerStartMonitor != null)
            {
                m_TimerStartMonitor.Stop();
                m_TimerStartMonitor = null;
            }

            if (m_TimerPollingMonitorValues != null)
            {
                m_TimerPollingMonitorValues.Stop();
                m_TimerPollingMonitorValues = null;
            }

            if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
            {
                // Each installed running job is removed, and JobRemovingInProgess marks that
                // removal events are expected. OnDebugJobRemoved counts them against
                // m_NumOfInstalledMonitorJobs.
                if (m_RunningDebugMonitorJob != null && (m_RunningDebugMonitorJob.JobState & JobState.Installed) > 0)
                {
                    ApplyJobStateDeleting();
                    JobRemovingInProgess = true;
                    m_RunningDebugMonitorJob.Remove();
                }

                if (m_RunningDebugMonitorJobExtension != null && (m_RunningDebugMonitorJobExtension.JobState & JobState.Installed) > 0)
                {
                    ApplyJobStateDeleting();
                    JobRemovingInProgess = true;
                    m_RunningDebugMonitorJobExtension.Remove();
                }

                // the job will not be installed again and again
                if (!JobRemovingInProgess)
                {
                    // No removal was started, so no removal events will come and the expected
                    // count is zeroed.
                    m_NumOfInstalledMonitorJobs = 0;
                }

                // The polling job isn't removed from the device here. A made-up JobRemoved result
                // goes through OnDebugJobResult, the same handler the debug jobs report to, so the
                // polling cleanup in OnDebugJobRemoved runs.
                if (IsPolling && m_PollingDebugMonitorJob != null)
                {
                    JobResultArgs debugJobResultArgs = new JobResultArgs();
                    debugJobResultArgs.Result = JobResult.JobRemoved;
                    OnDebugJobResult(m_PollingDebugMonitorJob, debugJobResultArgs);
                }
            }
            else
            {
                if (m_RunningDebugMonitorJob != null)
                {
                    if ((m_RunningDebugMonitorJob.JobState & JobState.Installed) > 0)
                    {
                        // For Change and Once modes, removal depends on PLC state and trigger
                        // event. Running or starting with event PlcStartup removes the job.
                        // Stopped or halted with PlcRunning or PlcStop removes it, and with
                        // PlcStartup it is removed only once the Started bit is set. Any other
                        // combination removes nothing and changes no flag.
                        if (DebugTriggerMode == TriggerMode.Change || DebugTriggerMode == TriggerMode.Once)
                        {
                            if (VatDevice.CurrentOperatingState.IsRunning || VatDevice.CurrentOperatingState.IsStarting)
                            {
                                if (VarTrigger.DebugTriggerEvent == TriggerEvent.PlcStartup)
                                {
                                    ApplyJobStateDeleting();
                                    JobRemovingInProgess = true;
                                    m_RunningDebugMonitorJob.Remove();
                                    return;
                                }
                            }
                            else if (VatDevice.CurrentOperatingState.IsStoppedOrHalted)
                            {
                                if (VarTrigger.DebugTriggerEvent == TriggerEvent.PlcRunning || VarTrigger.DebugTriggerEvent == TriggerEvent.PlcStop)
                                {
                                    ApplyJobStateDeleting();
                                    JobRemovingInProgess = true;
                                    m_RunningDebugMonitorJob.Remove();
                                    return;
                                }
                                else if (VarTrigger.DebugTriggerEvent == TriggerEvent.PlcStartup && (m_RunningDebugMonitorJob.JobState & JobState.Started) > 0)
                                {
                                    ApplyJobStateDeleting();
                                    JobRemovingInProgess = true;
                                    m_RunningDebugMonitorJob.Remove();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Cyclic and Startup modes remove the installed main job without any
                            // state check.
                            ApplyJobStateDeleting();
                            JobRemovingInProgess = true;
                            m_RunningDebugMonitorJob.Remove();
                        }
                    }
                }
            }
        }

        #region Internal VarTable Methods

        /// <summary>
        /// Going offline ends the job for good. Dispose calls Remove first, and then disposes every
        /// debug job.
        /// </summary>
        internal override void UpdateWhenGoneOffline()
        {
            Dispose();
        }

        internal override void RebuildOfflineJobInOnlineMode()
        {
        }

        internal override void RebuildOfflineJobInOfflineMode()
        {
        }

        /// <summary>
        /// Only the stored wait time and the trigger settings of existing jobs change. Installed
        /// jobs are not reinstalled here.
        /// </summary>
        internal override void UpdateStartWaitTime(int newStartWaitTime)
        {
            JobStartWaitTime = newStartWaitTime;

            UpdateDebugJobTrigger();
        }
        #endregion Internal VarTable Methods

        #endregion PublicMethods

        #region EventHandling

        /// <summary>
        /// Results from objects that aren't debug jobs are dropped. For monitor jobs, the job state
        /// is updated first and the result is dropped if CheckStateAndJobResult rejects it. DIAG
        /// state results skip that check. Result kinds not listed in the switch are ignored.
        /// </summary>
        protected override void OnDebugJobResultInternal(object resultObject, JobResultArgs debugJobResultArgs)
        {
            IDebugJob debugJob = resultObject as IDebugJob;
            if (debugJob == null)
            {
                return;
            }

            IDebugMonitorJob monitorJob = resultObject as IDebugMonitorJob;
            if (monitorJob != null)
            {
                UpdateJobState(debugJobResultArgs.Result);
                // return if State or JobResult not matching
                if (!CheckStateAndJobResult(debugJobResultArgs.Result, monitorJob))
                {
                    return;
                }
            }

            switch (debugJobResultArgs.Result)
            {
                case JobResult.BytesReadFromPlc:
                    {
                        OnDebugJobRead(debugJob, debugJobResultArgs);
                        break;
                    }
                case JobResult.JobInstalled:
                    {
                        OnDebugJobInstalled(debugJob, debugJobResultArgs);
                        break;
                    }
                case JobResult.JobStarted:
                    {
                        OnDebugJobStarted(debugJob, debugJobResultArgs);
                        break;
                    }
                case JobResult.JobStopped:
                    {
                        OnDebugJobStopped(debugJob, debugJobResultArgs);
                        break;
                    }
                case JobResult.JobRemoved:
                    {
                        OnDebugJobRemoved(debugJob, debugJobResultArgs);
                        break;
                    }
                case JobResult.Error:
                    {
                        OnDebugJobError(debugJobResultArgs);
                        break;
                    }
            }
        }

        private void OnDebugJobRead(IDebugJob resultObject, JobResultArgs debugJobResultArgs)
        {
            if (debugJobResultArgs.Result != JobResult.BytesReadFromPlc)
            {
                return;
            }


            #region  Helper job

            // is the job a monitor helper job?
            IDebugMonitorJob debugJob = resultObject as IDebugMonitorJob;
            // The helper job's read is handled first and returns, so it never reaches the
            // trigger-mode handling below.
            if (m_RunningDebugMonitorHelperJob != null && debugJob != null && m_RunningDebugMonitorHelperJob.Equals(debugJob))
            {
                if (SingleShot)
                {
                    // Single-shot helper read: the results are marked available and the client
                    // notified. FirstRunFinished is reset on the table's Cyclic and Once monitor
                    // jobs, the restart is confirmed to the table, and DisposeSingleShot removes
                    // this job from the table and disposes it.
                    int countL = ValueList.Count;
                    for (int i = 0; i < countL; i++)
                    {
                        VarLine line = ValueList[i] as VarLine;
                        if (line != null && line.MonitorValue != null)
                        {
                            line.MonitorValue.SetIsSingleShotResultAvailable(true);
                        }
                    }

                    FireClientNotification(debugJobResultArgs);
                    FirstRunFinished = true;

                    // reset the FirstRunFinished flag for all jobs which depend on the table
                    IEnumerable<VarJob> jobs = Table.VarJobCollection.GetJobs(VatJob.VarMonitor, ExecutionModeFilter.CyclicOnce);
                    foreach (VarJob job in jobs)
                    {
                        job.FirstRunFinished = false;
                    }

                    Table.ConfirmRestartOfMonitorJobsOnMonOptLevelChange();
                    DisposeSingleShot();
                }
                else
                {
                    FireClientNotification(debugJobResultArgs);
                    FirstRunFinished = true;

                    // For Change and Once modes, the helper read is the whole execution. The lines
                    // leave the job, the helper is disposed, this job counts as removed, and the
                    // table rechecks its monitor status.
                    if (DebugTriggerMode == TriggerMode.Change || DebugTriggerMode == TriggerMode.Once)
                    {
                        int countL = ValueList.Count;
                        for (int i = 0; i < countL; i++)
                        {
                            VarLine line = ValueList[i] as VarLine;
                            if (line != null && line.MonitorValue != null)
                            {
                                line.MonitorValue.IsInJob = false;
                            }
                        }

                        ValueList.Clear();

                        m_RunningDebugMonitorHelperJob.Dispose();
                        m_RunningDebugMonitorHelperJob = null;

                        IsJobRunning = false;
                        IsJobRemoved = true;

                        if (SingleShot)
                        {
                            DisposeSingleShot();
                        }
                        Table.VerifyMonitorStatus();
                    }

                    // RestartJobAfterMonOptLevelChange set this flag only for Cyclic or Startup
                    // mode with event PlcStartup. Then the main job is built now. Otherwise the
                    // level change ends here.
                    if (m_InstallMainJobAfterHelperJob)
                    {
                        CreateAndInstallMainJob();
                    }
                    else
                    {
                        MonOptLevelChangeInProgress = false;
                        Table.ConfirmRestartOfMonitorJobsOnMonOptLevelChange();
                    }
                }
                return;
            }
            #endregion

            switch (DebugTriggerMode)
            {
                case TriggerMode.Cyclic:
                    {
                        if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
                        {
                            // Reads that arrive during a device-condition switch belong to jobs
                            // being torn down, and they are dropped.
                            if (m_IsApplyingDeviceConditionChangedStop || m_IsApplyingDeviceConditionChangedRun)
                            {
                                return;
                            }

                            if (IsPolling)
                            {
                                // While polling, only the polling job's reads count.
                                if (debugJob != m_PollingDebugMonitorJob)
                                {
                                    return;
                                }

                                // A true result means a level change has begun. The read is then
                                // dropped, with no notification, and no polling timer is started.
                                if (CheckAndAdaptJobMonOptLevel())
                                {
                                    return;
                                }

                                // The polling job runs once per install. This timer installs it
                                // again after JobStartWaitTime, which keeps values refreshing
                                // while the PLC is stopped.
                                m_TimerPollingMonitorValues = VatDevice.Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                                m_TimerPollingMonitorValues.Tick += new SynchronizedTimerTick(TimerEventProcessorStartPolling);
                                m_TimerPollingMonitorValues.Start(JobStartWaitTime);

                                FireClientNotification(debugJobResultArgs);
                            }
                            else
                            {
                                if (debugJob != m_RunningDebugMonitorJob && debugJob != m_RunningDebugMonitorJobExtension)
                                {
                                    return;
                                }

                                // A round is complete only when every installed running job has
                                // read. For example, with two installed jobs, a first read with 3
                                // changes gives counter 1 and sum 3 and then falls through. A
                                // second read with 5 changes gives counter 2, so Changes becomes 8
                                // and both counters go back to 0.
                                m_JobReadEventsReceived++;
                                m_ValuesChangedCounterSmartTrigger = m_ValuesChangedCounterSmartTrigger + debugJobResultArgs.Changes;

                                if (m_JobReadEventsReceived == m_NumOfInstalledMonitorJobs)
                                {
                                    m_JobReadEventsReceived = 0;

                                    debugJobResultArgs.Changes = m_ValuesChangedCounterSmartTrigger;
                                    m_ValuesChangedCounterSmartTrigger = 0;

                                    if (CheckAndAdaptJobMonOptLevel())
                                    {
                                        return;
                                    }

                                    // The start timer calls Start after JobStartWaitTime. With the
                                    // running jobs already in the Running state, Start doesn't
                                    // install the DIAG job again.
                                    m_TimerStartMonitor = VatDevice.Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                                    m_TimerStartMonitor.Tick += new SynchronizedTimerTick(TimerEventProcessorStartMonitor);
                                    m_TimerStartMonitor.Start(JobStartWaitTime);

                                    FireClientNotification(debugJobResultArgs);
                                }
                            }
                        }
                        else
                        {
                            if (CheckAndAdaptJobMonOptLevel())
                            {
                                return;
                            }

                            // Outside smart mode, every cyclic read arms the start timer, which
                            // calls Start after JobStartWaitTime.
                            m_TimerStartMonitor = VatDevice.Service.TimerFactory.CreateSynchronizedSingleshotTimer();
                            m_TimerStartMonitor.Tick += new SynchronizedTimerTick(TimerEventProcessorStartMonitor);
                            m_TimerStartMonitor.Start(JobStartWaitTime);
                            m_TimerStartMonitor = null;

                            FireClientNotification(debugJobResultArgs);
                        }
                        // This is also reached after a partial read round in smart running mode,
                        // so FirstRunFinished is set by the first read.
                        FirstRunFinished = true;
                        break;
                    }
                // Startup mode only notifies; the main job stays as it is.
                case TriggerMode.Startup:
                    {
                        if (CheckAndAdaptJobMonOptLevel())
                        {
                            return;
                        }

                        FireClientNotification(debugJobResultArgs);
                        FirstRunFinished = true;
                        break;
                    }
                // Change mode reads once and then UpdateInternalAfterExecution takes the main job
                // down. The next Append finds no main job and builds a new one.
                case TriggerMode.Change:
                    {
                        if (CheckAndAdaptJobMonOptLevel())
                        {
                            return;
                        }

                        FireClientNotification(debugJobResultArgs);
                        FirstRunFinished = true;
                        UpdateInternalAfterExecution();
                        break;
                    }
                // Once mode in single-shot marks the results available, resets FirstRunFinished on
                // the table's Cyclic and Once monitor jobs and disposes this job. Without
                // single-shot, it tears down like Change mode.
                case TriggerMode.Once:
                    {
                        if (CheckAndAdaptJobMonOptLevel())
                        {
                            return;
                        }

                        if (SingleShot)
                        {
                            int countL = ValueList.Count;
                            for (int i = 0; i < countL; i++)
                            {
                                VarLine line = ValueList[i] as VarLine;
                                if (line != null && line.MonitorValue != null)
                                {
                                    line.MonitorValue.SetIsSingleShotResultAvailable(true);
                                }
                            }
                        }

                        FireClientNotification(debugJobResultArgs);
                        FirstRunFinished = true;
                        if (SingleShot)
                        {
                            IEnumerable<VarJob> jobs = Table.VarJobCollection.GetJobs(VatJob.VarMonitor, ExecutionModeFilter.CyclicOnce);
                            foreach (VarJob job in jobs)
                            {
                                job.FirstRunFinished = false;
                            }

                            DisposeSingleShot();
                        }
                        else
                        {
                            UpdateInternalAfterExecution();
                        }
                        break;
                    }
            }
        }

        private void OnDebugJobInstalled(IDebugJob resultObject, JobResultArgs debugJobResultArgs)
        {
            if (debugJobResultArgs.Result != JobResult.JobInstalled)
            {
                return;
            }

            // Install events of the DIAG job are ignored. Only monitor jobs move the install state
            // on.
            if (resultObject is IDebugStateJob)
            {
                return;
            }

            IDebugMonitorJob debugMonitorJob = resultObject as IDebugMonitorJob;

            // Any install event ends waiting for removals from a level change and marks the job as
            // unmodified and present.
            m_RemoveOnMonOptLevelChange = false;
            IsModified = false;
            IsJobRemoved = false;

            // The helper's install only confirms the restart to the table. Its read, handled in
            // OnDebugJobRead, does the rest.
            if (m_RunningDebugMonitorHelperJob != null && debugMonitorJob != null && m_RunningDebugMonitorHelperJob == debugMonitorJob)
            {
                Table.ConfirmRestartOfMonitorJobsOnMonOptLevelChange();
                return;
            }

            switch (DebugTriggerMode)
            {
                case TriggerMode.Cyclic:
                    {
                        if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
                        {
                            // The polling install finishes the install and any switch to stopped.
                            // Start isn't called for the polling job.
                            if (IsPolling)
                            {
                                JobInstallationInProgress = false;
                                IsJobRemoved = false;
                                if (m_IsApplyingDeviceConditionChangedStop)
                                {
                                    m_IsApplyingDeviceConditionChangedStop = false;
                                }
                            }
                            else
                            {
                                // Each running job that really is installed is appended to the
                                // DIAG job and counted. An event from a job without the Installed
                                // bit ends the handler with no notification.
                                if (m_RunningDebugMonitorJob != null && debugMonitorJob == m_RunningDebugMonitorJob)
                                {
                                    if ((m_RunningDebugMonitorJob.JobState & JobState.Installed) > 0)
                                    {
                                        m_RunningDebugStateJob.AppendJob(m_RunningDebugMonitorJob);
                                        m_JobInstalledEventsReceived++;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }

                                if (m_RunningDebugMonitorJobExtension != null && debugMonitorJob == m_RunningDebugMonitorJobExtension)
                                {
                                    if ((m_RunningDebugMonitorJobExtension.JobState & JobState.Installed) > 0)
                                    {
                                        m_RunningDebugStateJob.AppendJob(m_RunningDebugMonitorJobExtension);
                                        m_JobInstalledEventsReceived++;
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }

                                // Start runs only when the last expected running job has reported.
                                // For example, with both jobs installed, the first event (1 of 2)
                                // returns with no notification. The second event (2 of 2) resets
                                // the counters, ends a switch to running and calls Start, which
                                // installs the DIAG job.
                                if (m_JobInstalledEventsReceived == m_NumOfInstalledMonitorJobs)
                                {
                                    JobInstallationInProgress = false;
                                    m_JobInstalledEventsReceived = 0;
                                    m_ValuesChangedCounterSmartTrigger = 0;
                                    IsJobRemoved = false;
                                    if (m_IsApplyingDeviceConditionChangedRun)
                                    {
                                        m_IsApplyingDeviceConditionChangedRun = false;
                                    }

                                    Start();
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Outside smart mode, Start runs unless the event comes from the main
                            // job while it lacks the Installed bit.
                            JobInstallationInProgress = false;
                            if (m_RunningDebugMonitorJob != null && debugMonitorJob == m_RunningDebugMonitorJob && ((m_RunningDebugMonitorJob.JobState & JobState.Installed) <= 0))
                            {
                                return;
                            }

                            Start();
                        }
                        break;
                    }
                // Startup and Once modes only clear the install flag. Start would skip these modes
                // anyway.
                case TriggerMode.Startup:
                    {
                        JobInstallationInProgress = false;
                        break;
                    }
                case TriggerMode.Change:
                    {
                        JobInstallationInProgress = false;
                        if (m_RunningDebugMonitorJob != null && debugMonitorJob == m_RunningDebugMonitorJob && ((m_RunningDebugMonitorJob.JobState & JobState.Installed) <= 0))
                        {
                            return;
                        }

                        Start();
                        break;
                    }
                case TriggerMode.Once:
                    {
                        JobInstallationInProgress = false;
                        break;
                    }
            }

            // The client is told the job is running. If this install was the rebuilt main job of a
            // level change, the change ends here and the restart is confirmed to the table.
            if (!IsJobRemoved)
            {
                IsJobRunning = true;

                FireClientNotification(debugJobResultArgs);

                if (m_InstallationOfMainJobAfterMonOptLevelChangeInProgess)
                {
                    MonOptLevelChangeInProgress = false;
                    m_InstallationOfMainJobAfterMonOptLevelChangeInProgess = false;
                    Table.ConfirmRestartOfMonitorJobsOnMonOptLevelChange();
                }
            }
        }

        /// <summary>
        /// Only checks the event; no state changes when a job starts.
        /// </summary>
        private void OnDebugJobStarted(IDebugJob resultObject, JobResultArgs debugJobResultArgs)
        {
            if (debugJobResultArgs.Result != JobResult.JobStarted)
            {
                return;
            }

            IDebugMonitorJob debugJob = resultObject as IDebugMonitorJob;

            if (debugJob != null)
            {
                if (DebugTriggerMode != TriggerMode.Startup && DebugTriggerMode != TriggerMode.Once)
                {
                    if (!IsTriggerSmart || VatDevice.IsPlusDevice)
                    {
                        if (m_RunningDebugMonitorJob != null && debugJob == m_RunningDebugMonitorJob)
                        {
                            if ((m_RunningDebugMonitorJob.JobState & JobState.Installed) > 0)
                            {
                                // job started
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears IsJobRunning only. The debug jobs and ValueList stay as they are.
        /// </summary>
        private void OnDebugJobStopped(IDebugJob resultObject, JobResultArgs debugJobResultArgs)
        {
            if (resultObject == null)
            {
                return;
            }

            if (debugJobResultArgs.Result != JobResult.JobStopped)
            {
                return;
            }


            IsJobRunning = false;
        }

        private void OnDebugJobRemoved(IDebugJob resultObject, JobResultArgs debugJobResultArgs)
        {
            if (debugJobResultArgs.Result != JobResult.JobRemoved)
            {
                return;
            }

            // DIAG job removals are ignored; only monitor job removals count.
            if (resultObject is IDebugStateJob)
            {
                return;
            }

            // During a level change, removals are only counted. When the last expected one
            // arrives, the running jobs and the DIAG job are disposed and the counters reset, and
            // monitoring restarts at the new level. For example, with two installed jobs the first
            // removal returns and the second triggers the restart.
            if (m_RemoveOnMonOptLevelChange)
            {
                m_NumberOfDebugJobsRemovedOnMonOptLevelChangeReceived++;
                if (m_NumberOfDebugJobsRemovedOnMonOptLevelChangeReceived == m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected)
                {
                    if (m_RunningDebugMonitorJob != null)
                    {
                        m_RunningDebugMonitorJob.Dispose();
                        m_RunningDebugMonitorJob = null;
                    }
                    if (m_RunningDebugMonitorJobExtension != null)
                    {
                        m_RunningDebugMonitorJobExtension.Dispose();
                        m_RunningDebugMonitorJobExtension = null;
                    }
                    if (m_RunningDebugStateJob != null)
                    {
                        m_RunningDebugStateJob.Dispose();
                        m_RunningDebugStateJob = null;
                    }
                    m_RemoveOnMonOptLevelChange = false;
                    m_NumberOfDebugJobsRemovedOnMonOptLevelChangeReceived = 0;
                    m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected = 0;
                    RestartJobAfterMonOptLevelChange();
                }
                return;
            }

            // Removals during a device-condition switch are dropped, so the jobs torn down by the
            // switch don't run the cleanup below and dispose this whole job.
            if (m_IsApplyingDeviceConditionChangedRun || m_IsApplyingDeviceConditionChangedStop)
            {
                return;
            }

            if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
            {
                if (IsPolling)
                {
                    // Lines that went over the job limit get AppendJobResult set back to Success
                    // before the value list is cleaned, so the job limit no longer shows on them.
                    if (VarLineListNotInJobPduSize != null && VarLineListNotInJobPduSize.Count > 0)
                    {
                        for (int i = 0; i < VarLineListNotInJobPduSize.Count; i++)
                        {
                            VarValue value = VarLineListNotInJobPduSize[i].MonitorValue as VarValue;
                            if (value != null)
                            {
                                value.AppendJobResult = AppendJobResult.Success;
                            }
                        }
                    }

                    CleanValueList();
                    IsJobRemoved = true;
                    IsJobRunning = false;
                    m_IsPolling = false;
                    m_JobRemovedEventsReceived = 0;
                    m_ValuesChangedCounterSmartTrigger = 0;
                    FireClientNotification(debugJobResultArgs);
                }
                else
                {
                    // With running jobs, only the removal that brings the count up to
                    // m_NumOfInstalledMonitorJobs cleans up and notifies. Earlier removals fall
                    // through to the flag reset below.
                    m_JobRemovedEventsReceived++;
                    if (m_JobRemovedEventsReceived == m_NumOfInstalledMonitorJobs)
                    {
                        if (VarLineListNotInJobPduSize != null && VarLineListNotInJobPduSize.Count > 0)
                        {
                            for (int i = 0; i < VarLineListNotInJobPduSize.Count; i++)
                            {
                                VarValue value = VarLineListNotInJobPduSize[i].MonitorValue as VarValue;
                                if (value != null)
                                {
                                    value.AppendJobResult = AppendJobResult.Success;
                                }
                            }
                        }

                        CleanValueList();
                        IsJobRemoved = true;
                        IsJobRunning = false;
                        m_JobRemovedEventsReceived = 0;
                        m_ValuesChangedCounterSmartTrigger = 0;
                        FireClientNotification(debugJobResultArgs);
                    }
                }
            }
            else
            {
                if (VarLineListNotInJobPduSize != null && VarLineListNotInJobPduSize.Count > 0)
                {
                    for (int i = 0; i < VarLineListNotInJobPduSize.Count; i++)
                    {
                        VarValue value = VarLineListNotInJobPduSize[i].MonitorValue as VarValue;
                        if (value != null)
                        {
                            value.AppendJobResult = AppendJobResult.Success;
                        }
                    }
                }

                CleanValueList();
                IsJobRemoved = true;
                IsJobRunning = false;
                FireClientNotification(debugJobResultArgs);
            }

            // Both progress flags are cleared for every removal that reaches this point, including
            // a partial round.
            JobRemovingInProgess = false;
            JobInstallationInProgress = false;

            // The polling branch clears m_IsPolling first, so a polling removal also leads to
            // Dispose. By then IsJobRemoved is set on the cleanup paths, so the Remove call inside
            // Dispose returns at once.
            if (!IsPolling)
            {
                Dispose();
            }
        }

        private void OnDebugJobError(JobResultArgs debugJobResultArgs)
        {
            if (debugJobResultArgs.Result != JobResult.Error)
            {
                return;
            }

            // During a level change, an error counts as one of the expected removals, so a failed
            // removal still lets the restart happen.
            if (m_RemoveOnMonOptLevelChange)
            {
                m_NumberOfDebugJobsRemovedOnMonOptLevelChangeReceived++;
                if (m_NumberOfDebugJobsRemovedOnMonOptLevelChangeReceived == m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected)
                {
                    if (m_RunningDebugMonitorJob != null)
                    {
                        m_RunningDebugMonitorJob.Dispose();
                        m_RunningDebugMonitorJob = null;
                    }
                    if (m_RunningDebugMonitorJobExtension != null)
                    {
                        m_RunningDebugMonitorJobExtension.Dispose();
                        m_RunningDebugMonitorJobExtension = null;
                    }
                    if (m_RunningDebugStateJob != null)
                    {
                        m_RunningDebugStateJob.Dispose();
                        m_RunningDebugStateJob = null;
                    }
                    m_RemoveOnMonOptLevelChange = false;
                    m_NumberOfDebugJobsRemovedOnMonOptLevelChangeReceived = 0;
                    m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected = 0;
                    RestartJobAfterMonOptLevelChange();
                }
                return;
            }

            // Outside a level change, the error ends the job: the flags are cleared,
            // limit-exceeded lines are set back to Success, the restart is confirmed to the table,
            // all debug jobs are cleaned, the client is notified, and the job is disposed.
            JobRemovingInProgess = false;
            JobInstallationInProgress = false;

            if (VarLineListNotInJobPduSize != null && VarLineListNotInJobPduSize.Count > 0)
            {
                for (int i = 0; i < VarLineListNotInJobPduSize.Count; i++)
                {
                    VarValue value = VarLineListNotInJobPduSize[i].MonitorValue as VarValue;
                    if (value != null)
                    {
                        value.AppendJobResult = AppendJobResult.Success;
                    }
                }
            }

            Table.ConfirmRestartOfMonitorJobsOnMonOptLevelChange();

            CleanMonitorJobOnError();
            FireClientNotification(debugJobResultArgs);
            Dispose();
        }

        #endregion EventHandling

        #region IDisposable
        /// <summary>
        /// Remove runs first and may start removal of installed jobs. Then values are cleaned, the
        /// removed event is fired, timers are stopped, every debug job is disposed and all state is
        /// reset. The base Dispose in finally runs even if one of these steps throws.
        /// </summary>
        protected override void Dispose(bool cleanManagedResources)
        {
            try
            {
                Remove();
                CleanValueList();
                FireJobRemovedEvent();

                if (m_TimerPollingMonitorValues != null)
                {
                    m_TimerPollingMonitorValues.Stop();
                    m_TimerPollingMonitorValues = null;
                }
                if (m_TimerStartMonitor != null)
                {
                    m_TimerStartMonitor.Stop();
                    m_TimerStartMonitor = null;
                }

                if (m_RunningDebugMonitorJob != null)
                {
                    m_RunningDebugMonitorJob.Dispose();
                    m_RunningDebugMonitorJob = null;
                }
                if (m_RunningDebugMonitorJobExtension != null)
                {
                    m_RunningDebugMonitorJobExtension.Dispose();
                    m_RunningDebugMonitorJobExtension = null;
                }
                if (m_RunningDebugStateJob != null)
                {
                    m_RunningDebugStateJob.Dispose();
                    m_RunningDebugStateJob = null;
                }
                if (m_PollingDebugMonitorJob != null)
                {
                    m_PollingDebugMonitorJob.Dispose();
                    m_PollingDebugMonitorJob = null;
                }
                if (m_RunningDebugMonitorHelperJob != null)
                {
                    m_RunningDebugMonitorHelperJob.Dispose();
                    m_RunningDebugMonitorHelperJob = null;
                }

                m_IsPolling = false;
                m_IsApplyingDeviceConditionChangedStop = false;
                m_IsApplyingDeviceConditionChangedRun = false;
                m_JobInstalledEventsReceived = 0;
                m_JobRemovedEventsReceived = 0;
                m_JobReadEventsReceived = 0;
                m_NumOfInstalledMonitorJobs = 0;
                m_PlcIsStartingOrRunning = false;
                m_CheckMonOptLevelAlreadyDone = false;
                m_RemoveOnMonOptLevelChange = false;
                m_InstallMainJobAfterHelperJob = false;
                m_MonOptLevelChangeInProgress = false;
                m_InstallationOfMainJobAfterMonOptLevelChangeInProgess = false;
                m_ValuesChangedCounterSmartTrigger = 0;
                m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected = 0;
                m_NumberOfDebugJobsRemovedOnMonOptLevelChangeReceived = 0;
            }
            finally
            {
                base.Dispose(cleanManagedResources);
            }
        }

        #endregion IDisposable

        #region PrivateMethods

        /// <summary>
        /// Installs the smart jobs that hold values. Stopped or halted uses the polling job;
        /// running or starting uses both running jobs. It sets m_NumOfInstalledMonitorJobs to the
        /// number of jobs it installs, which the event handlers then wait for.
        /// </summary>
        private void InstallSmartJob()
        {
            // return if this is not a smart trigger
            if (!IsTriggerSmart || VatDevice.IsPlusDevice)
            {
                return;
            }

            if (VatDevice == null)
            {
                return;
            }

            // return if not online
            if (!VatDevice.CurrentOperatingState.IsActive)
            {
                return;
            }

            if (!m_PlcIsStartingOrRunning)
            {
                // stopped or halted
                if (m_PollingDebugMonitorJob != null)
                {
                    // Polling is installed only when the polling job holds at least one value.
                    // With none, the count is 0 and the install flag stays cleared.
                    int counterBytesOnline = GetNumberOfValuesInJob(m_PollingDebugMonitorJob);
                    if (counterBytesOnline == 0)
                    {
                        m_NumOfInstalledMonitorJobs = 0;
                    }
                    else
                    {
                        m_NumOfInstalledMonitorJobs = 1;
                    }

                    if (counterBytesOnline > 0)
                    {
                        m_IsPolling = true;
                        IsJobRemoved = false;
                        ApplyJobStateInstalling();
                        JobInstallationInProgress = true;
                        m_PollingDebugMonitorJob.Install();
                    }
                    else
                    {
                        JobInstallationInProgress = false;
                    }
                }
            }
            else
            {
                // hot or cold restart
                if (m_RunningDebugMonitorJob != null && m_RunningDebugMonitorJobExtension != null && m_RunningDebugStateJob != null)
                {
                    int counterBytes = GetNumberOfValuesInJob(m_RunningDebugMonitorJob);
                    int counterBytesExtension = GetNumberOfValuesInJob(m_RunningDebugMonitorJobExtension);
                    if (counterBytes == 0 && counterBytesExtension == 0)
                    {
                        m_NumOfInstalledMonitorJobs = 0;
                    }
                    else if ((0 < counterBytes && counterBytesExtension == 0) || (counterBytes == 0 && 0 < counterBytesExtension))
                    {
                        m_NumOfInstalledMonitorJobs = 1;
                    }
                    else
                    {
                        m_NumOfInstalledMonitorJobs = 2;
                    }

                    if (counterBytes > 0 && m_RunningDebugMonitorJob != null)
                    {
                        m_IsPolling = false;
                        IsJobRemoved = false;
                        ApplyJobStateInstalling();
                        JobInstallationInProgress = true;
                        m_RunningDebugMonitorJob.Install();
                    }

                    if (counterBytesExtension > 0 && m_RunningDebugMonitorJobExtension != null)
                    {
                        m_IsPolling = false;
                        IsJobRemoved = false;
                        ApplyJobStateInstalling();
                        JobInstallationInProgress = true;
                        m_RunningDebugMonitorJobExtension.Install();
                    }
                }
            }
        }

        /// <summary>
        /// The main job is always built. Smart mode on a non-plus device also builds the extension,
        /// DIAG and polling jobs. The first failure returns false and leaves the jobs built before
        /// it assigned.
        /// </summary>
        private bool CreateDebugMonitorJob()
        {
            if (!CreateDebugMonitorJobBasic())
            {
                return false;
            }

            if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
            {
                if (!CreateDebugMonitorJobExtension())
                {
                    return false;
                }

                if (!CreateDebugStateJob())
                {
                    return false;
                }

                if (!CreateDebugPollingJob())
                {
                    return false;
                }
            }

            return true;
        }

        private bool CreateDebugMonitorJobBasic()
        {
            // Every job built here subscribes DebugJobResultAsync, so all results reach the same
            // handler. In smart mode the main job is fixed to event PlcRunning in cyclic mode,
            // whatever the table trigger is.
            m_RunningDebugMonitorJob = (DebugDevice.CreateJob(GetDebugJobType(VarJobType)) as IDebugMonitorJob);
            if (m_RunningDebugMonitorJob == null)
            {
                return false;
            }
            m_RunningDebugMonitorJob.JobResultAsync += DebugJobResultAsync;
            m_RunningDebugMonitorJob.OptimizeLevel = m_MonOptLevel;
            if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
            {
                m_RunningDebugMonitorJob.Trigger.Event = TriggerEvent.PlcRunning;
                m_RunningDebugMonitorJob.Trigger.SetMode(TriggerMode.Cyclic, JobStartWaitTime);
            }
            else
            {
                m_RunningDebugMonitorJob.Trigger.Event = VarTrigger.DebugTriggerEvent;
                m_RunningDebugMonitorJob.Trigger.SetMode(VarTrigger.DebugTriggerMode, JobStartWaitTime);
            }
            return true;
        }

        private bool CreateDebugMonitorJobExtension()
        {
            // Same job type and level as the main job, but fixed to event PlcStop in cyclic mode.
            m_RunningDebugMonitorJobExtension = (DebugDevice.CreateJob(GetDebugJobType(VarJobType)) as IDebugMonitorJob);
            if (m_RunningDebugMonitorJobExtension == null)
            {
                return false;
            }
            m_RunningDebugMonitorJobExtension.JobResultAsync += DebugJobResultAsync;
            m_RunningDebugMonitorJobExtension.OptimizeLevel = m_MonOptLevel;
            m_RunningDebugMonitorJobExtension.Trigger.Event = TriggerEvent.PlcStop;
            m_RunningDebugMonitorJobExtension.Trigger.SetMode(TriggerMode.Cyclic, JobStartWaitTime);

            return true;
        }

        private bool CreateDebugStateJob()
        {
            // The DIAG job gets only the result handler; it has no trigger or level settings.
            m_RunningDebugStateJob = (DebugDevice.CreateJob(JobType.DIAG) as IDebugStateJob);
            if (m_RunningDebugStateJob == null)
            {
                return false;
            }
            m_RunningDebugStateJob.JobResultAsync += DebugJobResultAsync;

            return true;
        }

        private bool CreateDebugPollingJob()
        {
            // Event Cyclic with mode Once. Repeated values come from the polling timer installing
            // the job again.
            m_PollingDebugMonitorJob = (DebugDevice.CreateJob(GetDebugJobType(VarJobType)) as IDebugMonitorJob);
            if (m_PollingDebugMonitorJob == null)
            {
                return false;
            }
            m_PollingDebugMonitorJob.JobResultAsync += DebugJobResultAsync;
            m_PollingDebugMonitorJob.OptimizeLevel = m_MonOptLevel;
            m_PollingDebugMonitorJob.Trigger.Event = TriggerEvent.Cyclic;
            m_PollingDebugMonitorJob.Trigger.SetMode(TriggerMode.Once, JobStartWaitTime);

            return true;
        }

        private bool CreateDebugMonitorHelperJob()
        {
            // Same settings as the polling job, so it delivers one read after install.
            m_RunningDebugMonitorHelperJob = (DebugDevice.CreateJob(GetDebugJobType(VarJobType)) as IDebugMonitorJob);
            if (m_RunningDebugMonitorHelperJob == null)
            {
                return false;
            }
            m_RunningDebugMonitorHelperJob.JobResultAsync += DebugJobResultAsync;
            m_RunningDebugMonitorHelperJob.OptimizeLevel = m_MonOptLevel;
            m_RunningDebugMonitorHelperJob.Trigger.Event = TriggerEvent.Cyclic;
            m_RunningDebugMonitorHelperJob.Trigger.SetMode(TriggerMode.Once, JobStartWaitTime);
            return true;
        }

        /// <summary>
        /// Routes one line to the right debug job. Lines with OldData take address and operand
        /// range from the stored data; others take them from the current VarAddress. A missing
        /// address or device, or an inactive device in smart mode, gives Denied.
        /// </summary>
        private AppendJobResult AppendLineToDebugJob(IVarLine line, out IDebugValue debugValue)
        {
            debugValue = null;
            AppendJobResult result = AppendJobResult.Denied;

            if (line.Address == null)
            {
                return result;
            }

            IDebugDataAddress debugAddress;
            OperandRange range = OperandRange.PII;
            if (((VarLine)line).OldData != null)
            {
                debugAddress = ((VarLine)line).OldData.DebugDataAddress;
                range = VatValidator.GetOperandRange((ISimaticStorage)((VarLine)line).OldData.DebugDataAddress.Operand);
            }
            else
            {
                debugAddress = ((VarAddress)line.Address).DebugDataAddress;
                range = ((VarAddress)line.Address).Range;
            }
            if (debugAddress == null)
            {
                return result;
            }
            if (VatDevice == null)
            {
                return result;
            }

            if (IsTriggerSmart && !VatDevice.IsPlusDevice)
            {
                if (!VatDevice.CurrentOperatingState.IsActive)
                {
                    return result;
                }

                // Smart mode follows the last seen PLC state. Stopped or halted goes to the
                // polling job. Running or starting sends ZEROPOINT and Others ranges to the
                // extension and all other ranges to the main job.
                if (!m_PlcIsStartingOrRunning)
                {
                    // stopped or halted
                    if (m_PollingDebugMonitorJob != null)
                    {
                        result = m_PollingDebugMonitorJob.Append(debugAddress, out debugValue);
                    }
                }
                else
                {
                    // Warm or Coldstart
                    if (m_RunningDebugMonitorJobExtension != null && m_RunningDebugMonitorJob != null)
                    {
                        switch (range)
                        {
                            case OperandRange.ZEROPOINT:
                            case OperandRange.Others:
                                {
                                    result = m_RunningDebugMonitorJobExtension.Append(debugAddress, out debugValue);
                                    break;
                                }
                            default:
                                {
                                    result = m_RunningDebugMonitorJob.Append(debugAddress, out debugValue);
                                    break;
                                }
                        }
                    }
                }
            }
            else
            {
                // Outside smart mode, every line goes to the main job.
                result = m_RunningDebugMonitorJob.Append(debugAddress, out debugValue);
            }

            return result;
        }

        /// <summary>
        /// Unlike AppendLineToDebugJob, this always uses the line's current VarAddress and ignores
        /// OldData. It returns Denied when there is no helper job.
        /// </summary>
        private AppendJobResult AppendLineToDebugJobHelper(IVarLine line, out IDebugValue debugValue)
        {
            debugValue = null;
            AppendJobResult result = AppendJobResult.Denied;

            VarAddress varAddress = line.Address as VarAddress;

            if (varAddress == null || varAddress.DebugDataAddress == null)
            {
                return result;
            }

            if (m_RunningDebugMonitorHelperJob != null)
            {
                result = m_RunningDebugMonitorHelperJob.Append(varAddress.DebugDataAddress, out debugValue);
            }

            return result;
        }

        /// <summary>
        /// Applies the same trigger settings as creation again, with the current JobStartWaitTime,
        /// to whichever jobs exist.
        /// </summary>
        private void UpdateDebugJobTrigger()
        {
            // send this values to the device
            if (IsTriggerSmart && VatDevice != null && !VatDevice.IsPlusDevice)
            {
                if (m_RunningDebugMonitorJob != null)
                {
                    m_RunningDebugMonitorJob.Trigger.Event = TriggerEvent.PlcRunning;
                    m_RunningDebugMonitorJob.Trigger.SetMode(TriggerMode.Cyclic, JobStartWaitTime);
                }
                if (m_RunningDebugMonitorJobExtension != null)
                {
                    m_RunningDebugMonitorJobExtension.Trigger.Event = TriggerEvent.PlcStop;
                    m_RunningDebugMonitorJobExtension.Trigger.SetMode(TriggerMode.Cyclic, JobStartWaitTime);
                }
                if (m_PollingDebugMonitorJob != null)
                {
                    m_PollingDebugMonitorJob.Trigger.Event = TriggerEvent.Cyclic;
                    m_PollingDebugMonitorJob.Trigger.SetMode(TriggerMode.Once, JobStartWaitTime);
                }
            }
            else
            {
                if (m_RunningDebugMonitorJob != null)
                {
                    m_RunningDebugMonitorJob.Trigger.Event = VarTrigger.DebugTriggerEvent;
                    m_RunningDebugMonitorJob.Trigger.SetMode(VarTrigger.DebugTriggerMode, JobStartWaitTime);
                }
            }
        }

        /// <summary>
        /// Ends a single-shot run. It clears the single-shot values and ValueList, disposes the
        /// main job, marks the job removed, ends any level change, and takes the job out of the
        /// table's collection. IsJobRemoved is set before Dispose, so the Remove call inside
        /// Dispose does nothing.
        /// </summary>
        private void DisposeSingleShot()
        {
            int countL = ValueList.Count;
            for (int i = 0; i < countL; i++)
            {
                VarLine line = ValueList[i] as VarLine;
                if (line != null && line.MonitorValue != null)
                {
                    line.MonitorValue.RemoveDebugValueSingleShot();
                }
            }
            ValueList.Clear();



            if (m_RunningDebugMonitorJob != null)
            {
                m_RunningDebugMonitorJob.Dispose();
                m_RunningDebugMonitorJob = null;
            }

            IsJobRunning = false;
            IsJobRemoved = true;
            MonOptLevelChangeInProgress = false;

            ApplyJobStateDeleted();

            Table.VarJobCollection.RemoveJob(this);
            Dispose();
        }

        /// <summary>
        /// Takes down the main job after a Change or Once read. Lines leave the job and ValueList
        /// is emptied, and the table rechecks its monitor status. Append builds a new main job the
        /// next time.
        /// </summary>
        private void UpdateInternalAfterExecution()
        {
            if (ValueList != null)
            {
                int countL = ValueList.Count;
                for (int i = 0; i < countL; i++)
                {
                    VarLine line = ValueList[i] as VarLine;
                    if (line != null && line.MonitorValue != null)
                    {
                        line.MonitorValue.IsInJob = false;
                    }
                }
                ValueList.Clear();
            }

            if (m_RunningDebugMonitorJob != null)
            {
                m_RunningDebugMonitorJob.Dispose();
                m_RunningDebugMonitorJob = null;
            }

            IsJobRunning = false;
            IsJobRemoved = true;

            Table.VerifyMonitorStatus();
        }

        /// <summary>
        /// The field is cleared only if it still refers to this timer, so a newer timer isn't lost.
        /// Start then runs unless a switch to running is under way, the job is removed, or the
        /// debug device is offline.
        /// </summary>
        private void TimerEventProcessorStartMonitor(ISynchronizedSingleshotTimer synchronizedSingleshotTimer)
        {
            if (synchronizedSingleshotTimer != null)
            {
                if (synchronizedSingleshotTimer == m_TimerStartMonitor)
                {
                    m_TimerStartMonitor = null;
                }
                synchronizedSingleshotTimer.Stop();
            }

            if (!m_IsApplyingDeviceConditionChangedRun && !IsJobRemoved)
            {
                if (DebugDevice != null && (DebugDevice.ConnectionState & ConnectionState.Online) > 0)
                {
                    Start();
                }
            }
        }

        /// <summary>
        /// Installs the polling job again unless a switch to stopped is under way or the debug
        /// device is offline.
        /// </summary>
        private void TimerEventProcessorStartPolling(ISynchronizedSingleshotTimer synchronizedSingleshotTimer)
        {
            if (synchronizedSingleshotTimer != null)
            {
                if (synchronizedSingleshotTimer == m_TimerPollingMonitorValues)
                {
                    m_TimerPollingMonitorValues = null;
                }
                synchronizedSingleshotTimer.Stop();
            }

            if (!m_IsApplyingDeviceConditionChangedStop)
            {
                if (DebugDevice != null && (DebugDevice.ConnectionState & ConnectionState.Online) > 0)
                {
                    if (m_PollingDebugMonitorJob != null)
                    {
                        m_PollingDebugMonitorJob.Install();
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per removal: it returns at once when IsJobRemoved is already set. In
        /// single-shot mode the main job is kept, and every other debug job is disposed.
        /// </summary>
        private void CleanMonitorJobOnError()
        {
            if (IsJobRemoved)
            {
                return;
            }

            IsJobRemoved = true;
            IsJobRunning = false;

            if (m_TimerPollingMonitorValues != null)
            {
                m_TimerPollingMonitorValues.Stop();
                m_TimerPollingMonitorValues = null;
            }

            if (m_TimerStartMonitor != null)
            {
                m_TimerStartMonitor.Stop();
                m_TimerStartMonitor = null;
            }

            if (!SingleShot && m_RunningDebugMonitorJob != null)
            {
                m_RunningDebugMonitorJob.Dispose();
                m_RunningDebugMonitorJob = null;
            }
            if (m_RunningDebugMonitorJobExtension != null)
            {
                m_RunningDebugMonitorJobExtension.Dispose();
                m_RunningDebugMonitorJobExtension = null;
            }
            if (m_RunningDebugStateJob != null)
            {
                m_RunningDebugStateJob.Dispose();
                m_RunningDebugStateJob = null;
            }
            if (m_PollingDebugMonitorJob != null)
            {
                m_PollingDebugMonitorJob.Dispose();
                m_PollingDebugMonitorJob = null;
            }

            CleanValueList();

            m_JobRemovedEventsReceived = 0;
            m_NumOfInstalledMonitorJobs = 0;
        }

        /// <summary>
        /// Switches a running smart job between the running jobs and polling when the PLC state
        /// flips between running or starting and stopped or halted. The stored state is updated
        /// before the stop and create calls because their guards read it. For example, stored true
        /// and the PLC stops: the running jobs are torn down and the polling job is built and
        /// installed.
        /// </summary>
        internal void ApplyDeviceConditionChanged()
        {
            if (m_IsApplyingDeviceConditionChangedStop || m_IsApplyingDeviceConditionChangedRun)
            {
                return;
            }

            if (!IsTriggerSmart)
            {
                return;
            }

            if (!IsJobRunning)
            {
                return;
            }

            if (VatDevice == null)
            {
                return;
            }

            if (VatDevice.IsPlusDevice)
            {
                return;
            }

            if (!VatDevice.CurrentOperatingState.IsActive)
            {
                return;
            }

            bool state = VatDevice.CurrentOperatingState.IsRunning || VatDevice.CurrentOperatingState.IsStarting;
            if (m_PlcIsStartingOrRunning == state)
            {
                return;
            }

            m_PlcIsStartingOrRunning = state;

            if (!m_PlcIsStartingOrRunning)
            {
                // stopped or halted
                m_IsApplyingDeviceConditionChangedStop = true;
                StopStandardJob();
                CreateAndStartPollingJob();
            }
            else
            {
                // hot or cold restart
                m_IsApplyingDeviceConditionChangedRun = true;
                StopPollingJob();
                CreateAndStartStandardJob();
            }
        }

        /// <summary>
        /// Guards: device active, PLC now running or starting, and job running. Debug values are
        /// detached from the lines while they stay in ValueList, so CreateAndStartStandardJob can
        /// append them again.
        /// </summary>
        private void StopPollingJob()
        {
            // return if not online
            if (VatDevice == null)
            {
                return;
            }

            if (!VatDevice.CurrentOperatingState.IsActive)
            {
                return;
            }

            if (!m_PlcIsStartingOrRunning)
            {
                return;
            }

            if (!IsJobRunning)
            {
                return;
            }

            if (ValueList != null)
            {
                for (int i = 0; i < ValueList.Count; i++)
                {
                    VarLine line = ValueList[i] as VarLine;
                    if (line != null && line.MonitorValue != null)
                    {
                        line.MonitorValue.DetachDebugJobValue();
                    }
                }
            }

            if (m_TimerPollingMonitorValues != null)
            {
                m_TimerPollingMonitorValues.Stop();
                m_TimerPollingMonitorValues = null;
            }
            if (m_PollingDebugMonitorJob != null)
            {
                m_IsPolling = false;
                m_PollingDebugMonitorJob.Dispose();
                m_PollingDebugMonitorJob = null;
            }

            m_IsApplyingDeviceConditionChangedStop = false;
        }

        /// <summary>
        /// Mirror of StopPollingJob for the running side. It runs only when the PLC is now stopped
        /// or halted, and it disposes both running jobs and the DIAG job.
        /// </summary>
        private void StopStandardJob()
        {
            // return if not online
            if (VatDevice == null)
            {
                return;
            }

            if (!VatDevice.CurrentOperatingState.IsActive)
            {
                return;
            }

            if (m_PlcIsStartingOrRunning)
            {
                return;
            }

            if (!IsJobRunning)
            {
                return;
            }

            if (ValueList != null)
            {
                for (int i = 0; i < ValueList.Count; i++)
                {
                    VarLine line = ValueList[i] as VarLine;
                    if (line != null && line.MonitorValue != null)
                    {
                        line.MonitorValue.DetachDebugJobValue();
                    }
                }
            }

            if (m_TimerStartMonitor != null)
            {
                m_TimerStartMonitor.Stop();
                m_TimerStartMonitor = null;
            }

            if (m_RunningDebugMonitorJob != null)
            {
                m_RunningDebugMonitorJob.Dispose();
                m_RunningDebugMonitorJob = null;
            }
            if (m_RunningDebugMonitorJobExtension != null)
            {
                m_RunningDebugMonitorJobExtension.Dispose();
                m_RunningDebugMonitorJobExtension = null;
            }
            if (m_RunningDebugStateJob != null)
            {
                m_RunningDebugStateJob.Dispose();
                m_RunningDebugStateJob = null;
            }

            m_IsApplyingDeviceConditionChangedRun = false;
        }

        /// <summary>
        /// Builds fresh running jobs and appends every live line from ValueList to them. ValueList
        /// itself stays unchanged. Success with a null debug value skips SetDebugValue, and results
        /// other than Success or LimitExceeded are only stored on the value. Install then goes
        /// through InstallSmartJob.
        /// </summary>
        private void CreateAndStartStandardJob()
        {
            if (VatDevice == null)
            {
                return;
            }

            if (!VatDevice.CurrentOperatingState.IsActive)
            {
                return;
            }

            if (!m_PlcIsStartingOrRunning)
            {
                return;
            }

            if (ValueList == null || ValueList.Count == 0)
            {
                return;
            }

            if (m_TimerStartMonitor != null)
            {
                m_TimerStartMonitor.Stop();
                m_TimerStartMonitor = null;
            }

            if (m_RunningDebugMonitorJob != null)
            {
                m_RunningDebugMonitorJob.Dispose();
                m_RunningDebugMonitorJob = null;
            }
            if (m_RunningDebugMonitorJobExtension != null)
            {
                m_RunningDebugMonitorJobExtension.Dispose();
                m_RunningDebugMonitorJobExtension = null;
            }
            if (m_RunningDebugStateJob != null)
            {
                m_RunningDebugStateJob.Dispose();
                m_RunningDebugStateJob = null;
            }

            if (!CreateDebugMonitorJobBasic())
            {
                return;
            }
            if (!CreateDebugMonitorJobExtension())
            {
                return;
            }
            if (!CreateDebugStateJob())
            {
                return;
            }

            VarLineListNotInJobPduSize = null;
            VarLineListNotInJobPduSize = new List<IVarLine>();

            for (int i = 0; i < ValueList.Count; i++)
            {
                VarLine line = ValueList[i] as VarLine;
                if (line != null && !line.IsDisposed && !line.IsDeleting)
                {
                    IDebugValue debugValue = null;
                    AppendJobResult result = AppendLineToDebugJob(line, out debugValue);
                    line.MonitorValue.AppendJobResult = result;

                    switch (result)
                    {
                        case AppendJobResult.Success:
                            {
                                if (debugValue == null)
                                {
                                    continue;
                                }
                                line.MonitorValue.SetDebugValue(debugValue);
                                break;
                            }
                        case AppendJobResult.LimitExceeded:
                            {
                                AddLineToVarLineListNotInJobPduSize(line);
                                line.MonitorValue.SetDebugValue(debugValue);
                                FireJobLimitationExceeded(line);

                                FireJobLimitation = true;
                                break;
                            }
                    }
                }
            }

            Install();
        }

        /// <summary>
        /// Polling counterpart of CreateAndStartStandardJob: it builds a fresh polling job, appends
        /// the live lines again and installs through InstallSmartJob.
        /// </summary>
        private void CreateAndStartPollingJob()
        {
            if (VatDevice == null)
            {
                return;
            }

            if (!VatDevice.CurrentOperatingState.IsActive)
            {
                return;
            }

            if (m_PlcIsStartingOrRunning)
            {
                return;
            }

            if (ValueList == null || ValueList.Count == 0)
            {
                return;
            }

            if (m_TimerPollingMonitorValues != null)
            {
                m_TimerPollingMonitorValues.Stop();
                m_TimerPollingMonitorValues = null;
            }
            if (m_PollingDebugMonitorJob != null)
            {
                m_PollingDebugMonitorJob.Dispose();
                m_PollingDebugMonitorJob = null;
            }

            if (!CreateDebugPollingJob())
            {
                return;
            }

            VarLineListNotInJobPduSize = null;
            VarLineListNotInJobPduSize = new List<IVarLine>();

            for (int i = 0; i < ValueList.Count; i++)
            {
                VarLine line = ValueList[i] as VarLine; ;
                if (line != null && !line.IsDisposed && !line.IsDeleting)
                {
                    IDebugValue debugValue = null;
                    AppendJobResult result = AppendLineToDebugJob(line, out debugValue);
                    line.MonitorValue.AppendJobResult = result;

                    switch (result)
                    {
                        case AppendJobResult.Success:
                            {
                                if (debugValue == null)
                                {
                                    continue;
                                }
                                line.MonitorValue.SetDebugValue(debugValue);
                                break;
                            }
                        case AppendJobResult.LimitExceeded:
                            {
                                AddLineToVarLineListNotInJobPduSize(line);
                                line.MonitorValue.SetDebugValue(debugValue);
                                FireJobLimitationExceeded(line);

                                FireJobLimitation = true;
                                break;
                            }
                    }
                }
            }

            Install();
        }

        /// <summary>
        /// Returns true only when it has just started a level change; the caller must then drop the
        /// current read. It is skipped while removed, changing or removing, and runs once.
        /// </summary>
        private bool CheckAndAdaptJobMonOptLevel()
        {
            if (IsJobRemoved || MonOptLevelChangeInProgress || JobRemovingInProgess)
            {
                return false;
            }
            if (m_CheckMonOptLevelAlreadyDone)
            {
                return false;
            }
            if (m_MonOptLevel == MonitoringOptimizationLevel.None)
            {
                m_CheckMonOptLevelAlreadyDone = true;
                return false;
            }

            if (CheckForPossibleMonOptLevelErros())
            {
                MonOptLevelChangeInProgress = true;

                // The level is lowered before the restart so the jobs rebuilt by
                // InitRestartJobAfterMonOptLevelChange use None. m_CheckMonOptLevelAlreadyDone is
                // still false here, so the restart is not skipped.
                AdaptMonOptLevel(MonitoringOptimizationLevel.None);

                InitRestartJobAfterMonOptLevelChange();

                return true;
            }

            m_CheckMonOptLevelAlreadyDone = true;
            return false;
        }

        /// <summary>
        /// Returns true if any line's value, single-shot or cyclic as fits the job, has one of five
        /// permission, address, parsing or not-allowed flags. The Overflow starting value is always
        /// replaced before the test.
        /// </summary>
        private bool CheckForPossibleMonOptLevelErros()
        {
            if (m_CheckMonOptLevelAlreadyDone)
            {
                return false;
            }

            if (ValueList != null && ValueList.Count > 0)
            {
                int countL = ValueList.Count;
                for (int i = 0; i < countL; i++)
                {
                    VarLine line = ValueList[i] as VarLine;
                    if (line != null && line.MonitorValue != null)
                    {
                        DebugValueJobFlags flag = DebugValueJobFlags.Overflow;
                        if (SingleShot)
                        {
                            flag = line.MonitorValue.FlagsSingleShot;
                        }
                        else
                        {
                            flag = line.MonitorValue.Flags;
                        }

                        if ((flag & DebugValueJobFlags.StartAddressLacksPermissionForMonitorJob) > 0)
                        {
                            return true;
                        }
                        if ((flag & DebugValueJobFlags.AddressErrorForMonitorJob) > 0)
                        {
                            return true;
                        }
                        if ((flag & DebugValueJobFlags.ParsingError) > 0)
                        {
                            return true;
                        }
                        if ((flag & DebugValueJobFlags.MonitorJobValueNotAllowed) > 0)
                        {
                            return true;
                        }
                        if ((flag & DebugValueJobFlags.StartAddressLacksPermission) > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void AdaptMonOptLevel(MonitoringOptimizationLevel monOptLevel)
        {
            m_MonOptLevel = monOptLevel;
        }

        /// <summary>
        /// Informs the table first. A cyclic, non-polling job removes its installed running jobs
        /// and lets the removal or error events start the restart. Polling and non-cyclic jobs
        /// dispose their job at once and restart directly.
        /// </summary>
        private void InitRestartJobAfterMonOptLevelChange()
        {
            if (m_CheckMonOptLevelAlreadyDone)
            {
                return;
            }

            m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected = 0;
            Table.InitRestartOfMonitorJobsAfterMonOptLevelChange();

            if (Trigger.Cyclic && !IsPolling)
            {
                if (m_RunningDebugMonitorJob != null)
                {
                    if ((m_RunningDebugMonitorJob.JobState & JobState.Installed) > 0)
                    {
                        m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected++;
                    }
                }
                if (m_RunningDebugMonitorJobExtension != null)
                {
                    if ((m_RunningDebugMonitorJobExtension.JobState & JobState.Installed) > 0)
                    {
                        m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected++;
                    }
                }

                if (m_NumberOfDebugJobsRemovedOnMonOptLevelChangeExpected > 0)
                {
                    m_RemoveOnMonOptLevelChange = true;
                }

                if (m_RunningDebugMonitorJob != null)
                {
                    if ((m_RunningDebugMonitorJob.JobState & JobState.Installed) > 0)
                    {
                        m_RunningDebugMonitorJob.Remove();
                    }
                }
                if (m_RunningDebugMonitorJobExtension != null)
                {
                    if ((m_RunningDebugMonitorJobExtension.JobState & JobState.Installed) > 0)
                    {
                        m_RunningDebugMonitorJobExtension.Remove();
                    }
                }
            }
            else
            {
                if (IsPolling)
                {
                    if (m_PollingDebugMonitorJob != null)
                    {
                        m_PollingDebugMonitorJob.Dispose();
                        m_PollingDebugMonitorJob = null;
                    }
                    RestartJobAfterMonOptLevelChange();
                }
                else
                {
                    if (m_RunningDebugMonitorJob != null)
                    {
                        m_RunningDebugMonitorJob.Dispose();
                        m_RunningDebugMonitorJob = null;
                    }
                    RestartJobAfterMonOptLevelChange();
                }
            }
        }

        /// <summary>
        /// Chooses how monitoring restarts. Change or Once mode with one of the four listed events
        /// uses the helper job alone. Cyclic or Startup mode with PlcStartup uses the helper and
        /// then the main job. Every other case builds the main job at once.
        /// </summary>
        private void RestartJobAfterMonOptLevelChange()
        {
            TriggerMode triggerMode = Trigger.DebugTriggerMode;
            TriggerEvent triggerEvent = Trigger.DebugTriggerEvent;

            if (triggerMode == TriggerMode.Change || triggerMode == TriggerMode.Once)
            {
                if (triggerEvent == TriggerEvent.PlcStartup || triggerEvent == TriggerEvent.PlcRunning || triggerEvent == TriggerEvent.PlcStop || triggerEvent == TriggerEvent.Cyclic)
                {
                    m_InstallMainJobAfterHelperJob = false;
                    CreateAndInstallMonitorHelperJob();
                    return;
                }
            }
            if (triggerMode == TriggerMode.Cyclic || triggerMode == TriggerMode.Startup)
            {
                if (triggerEvent == TriggerEvent.PlcStartup)
                {
                    m_InstallMainJobAfterHelperJob = true;
                    CreateAndInstallMonitorHelperJob();
                    return;
                }
            }

            CreateAndInstallMainJob();
        }

        /// <summary>
        /// Throws if the jobs can't be built. Lines are appended again at the level now in
        /// m_MonOptLevel. The flag lets Install past the level-change guard, and
        /// JobInstallationInProgress is cleared so the install guard passes too.
        /// </summary>
        private void CreateAndInstallMainJob()
        {
            if (!CreateDebugMonitorJob())
            {
                throw new VatServiceException("Could not create " + VarJobType.ToString() + " job.");
            }

            VarLineListNotInJobPduSize = null;
            VarLineListNotInJobPduSize = new List<IVarLine>();

            for (int i = 0; i < ValueList.Count; i++)
            {
                VarLine line = ValueList[i] as VarLine; ;
                if (line != null && !line.IsDisposed && !line.IsDeleting)
                {
                    IDebugValue debugValue = null;
                    AppendJobResult result = AppendLineToDebugJob(line, out debugValue);
                    line.MonitorValue.AppendJobResult = result;

                    switch (result)
                    {
                        case AppendJobResult.Success:
                            {
                                if (debugValue == null)
                                {
                                    continue;
                                }
                                if (SingleShot)
                                {
                                    line.MonitorValue.SetDebugValueSingleShot(debugValue);
                                }
                                else
                                {
                                    line.MonitorValue.SetDebugValue(debugValue);
                                }
                                break;
                            }
                        case AppendJobResult.LimitExceeded:
                            {
                                AddLineToVarLineListNotInJobPduSize(line);
                                if (SingleShot)
                                {
                                    line.MonitorValue.SetDebugValueSingleShot(null);
                                }
                                else
                                {
                                    line.MonitorValue.SetDebugValue(null);
                                }
                                FireJobLimitationExceeded(line);

                                FireJobLimitation = true;
                                break;
                            }
                    }
                }
            }

            m_InstallationOfMainJobAfterMonOptLevelChangeInProgess = true;
            JobInstallationInProgress = false;
            Install();
        }

        /// <summary>
        /// Throws if the helper can't be built. Each line is appended to the helper, and then the
        /// helper is installed directly, because Install returns at once while
        /// MonOptLevelChangeInProgress is set.
        /// </summary>
        private void CreateAndInstallMonitorHelperJob()
        {
            if (!CreateDebugMonitorHelperJob())
            {
                throw new VatServiceException("Could not create " + VarJobType.ToString() + " job.");
            }

            VarLineListNotInJobPduSize = null;
            VarLineListNotInJobPduSize = new List<IVarLine>();

            for (int i = 0; i < ValueList.Count; i++)
            {
                VarLine line = ValueList[i] as VarLine; ;
                if (line != null && !line.IsDisposed && !line.IsDeleting)
                {
                    IDebugValue debugValue = null;
                    AppendJobResult result = AppendLineToDebugJobHelper(line, out debugValue);
                    line.MonitorValue.AppendJobResult = result;

                    switch (result)
                    {
                        case AppendJobResult.Success:
                            {
                                if (debugValue == null)
                                {
                                    continue;
                                }
                                if (SingleShot)
                                {
                                    line.MonitorValue.SetDebugValueSingleShot(debugValue);
                                }
                                else
                                {
                                    line.MonitorValue.SetDebugValue(debugValue);
                                }
                                break;
                            }
                        case AppendJobResult.LimitExceeded:
                            {
                                AddLineToVarLineListNotInJobPduSize(line);
                                if (SingleShot)
                                {
                                    line.MonitorValue.SetDebugValueSingleShot(null);
                                }
                                else
                                {
                                    line.MonitorValue.SetDebugValue(null);
                                }
                                FireJobLimitationExceeded(line);

                                FireJobLimitation = true;
                                break;
                            }
                    }
                }
            }

            m_RunningDebugMonitorHelperJob.Install();
        }

        #endregion PrivateMethods
    }
}
