/*
 * Adds modify support to a watch table on top of the base read handling, refuses force requests,
 * and tracks requests to enable or disable peripheral outputs. Checked values are remembered in a
 * modify value list, and each one is appended to a VarModifyJob chosen by its trigger through
 * GetVarModifyJob. StartJobs(Modify) installs those jobs the first time and restarts them on later
 * calls, and StopJobs(Modify) removes the running ones. Job results return through
 * OnVarModifyJobResult, which updates the modifying and stopping flags and the expected/received
 * event counters before forwarding each result to client subscribers. Connection close, going
 * offline, DisposeJobs and Dispose each reset parts of this state.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// Keeps all modify state in the private fields at the end of the class and reaches the job
    /// collection and the device through the inherited VarJobCollection and Device members.
    /// </summary>
    internal class VarTableModifyExtension : VarTable
    {
        #region Construction + Dispose

        /// <summary>
        /// The peripheral-outputs handler is stored in a field so Dispose can unhook the same
        /// delegate instance from the device; this constructor only stores it and does not
        /// subscribe it.
        /// </summary>
        public VarTableModifyExtension(VatService service, IVarTableStorage storage) : base(service, storage)
        {
            MunichMode = false;
            m_PeripheralOutputsChangedAsync  = OnPeripheralOutputsChanged;
        }

        #endregion

        #region Property

        /// <summary>
        /// Returns the cached flag without scanning the jobs; VerifyModifyStatus,
        /// OnVarModifyJobResult, StopModifyJobs and the reset paths keep it current.
        /// </summary>
        public override bool IsModifying
        {
            get
            {
                return m_IsModifying;
            }
        }

        /// <summary>
        /// Computed on each read by scanning the running modify jobs, so it can change without any
        /// event from this table.
        /// </summary>
        public override bool RunningModifyJobsContainFailsafeOperands
        {
            get
            {
                return CheckIfRunningModifyJobsContainFailsafeOperands();
            }
        }

        /// <summary>
        /// Callers set this before installing jobs so OnVarModifyJobResult can count the start and
        /// success results; that handler puts it back to zero once enough results have arrived.
        /// </summary>
        internal int NumberModifyJobsInstalledEventExpected 
        { 
            get
            {
                return m_NumberModifyJobsInstalledEventExpected;
            }
            set
            {
                m_NumberModifyJobsInstalledEventExpected = value;
            }
        }

        /// <inheritdoc />
        public override string TableType
        {
            get { return "Watch"; }
        }

        #endregion

        #region Methodes
        /// <summary>
        /// Read is passed to the base class, Modify is handled here, Force throws, and any other
        /// VatJob value is ignored without error.
        /// </summary>
        public override void StartJobs(VatJob iJob, int iWaitTime)
        {
            switch (iJob)
            {
                case VatJob.Read:
                    base.StartJobs(iJob, iWaitTime);
                    break;
                case VatJob.Modify:
                    // The stored wait time is also what AddModifyValue passes when it appends
                    // lines, so values added later get the same wait time.
                    ModifyWaitTime = iWaitTime;
                    m_IsStoppingModifyJobs = false;
                    StartModifyJobs();
                    break;
                case VatJob.Force:
                    throw new VatServiceException("Forcen is not supported within standard Watch Tables.");
            } 
        }

        /// <summary>
        /// Returning early when there is no job collection is what lets StopModifyJobs use
        /// VarJobCollection without its own null check.
        /// </summary>
        public override void StopJobs(VatJob iJob)
        {
            if (VarJobCollection == null)
                return;
            switch (iJob)
            {
                case VatJob.Read:
                    base.StopJobs(iJob);
                    break;
                case VatJob.Modify:
                    StopModifyJobs();
                    break;
                case VatJob.Force:
                    throw new VatServiceException("Forcen is not supported within standard Watch Tables.");
            }           
        }

        /// <summary>
        /// The lines are kept in a field for SingleShotModify, which clears it afterwards; a null
        /// array means every value in ModifyValueList is written once.
        /// </summary>
        public override void SingleShot(VatJob iJob, int iWaitTime, IVarLine[] lines)
        {
            switch (iJob)
            {
                case VatJob.Read:
                    base.SingleShot(iJob, iWaitTime, lines);
                    break;
                case VatJob.Modify:
                    m_ModifySingleShotWaitTime = iWaitTime;
                    m_ModifySingleShotVarLines = lines;
                    SingleShotModify();
                    break;
            }
        }

        /// <summary>
        /// The custom accessors bring a handler up to date on subscribe and on unsubscribe, and
        /// only that handler is invoked, not every subscriber.
        /// </summary>
        public override event JobResultHandler ModifyJobResultEvent
        {
            add
            {
                m_ModifyJobResultEvent += value;

                // to handle connection failure during modify operation.
                // without this, when VA is reconnected, the hightlighting is wrong (yellow)
                if (VarJobCollection != null)
                {
                    // A new subscriber receives ModifyJobStarted for each running cyclic or once
                    // modify job, with Changes set to that job's value count, so it can show
                    // modifies that started before it subscribed.
                    IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Modify, ExecutionModeFilter.CyclicOnce);

                    foreach (VarJob modifyJob in jobs)
                    {
                        if (modifyJob.IsJobRunning)
                        {
                            JobResultArgs eventArgs = new JobResultArgs();
                            eventArgs.Result = JobResult.ModifyJobStarted;
                            eventArgs.Changes = modifyJob.ValueList.Count;
                            value.Invoke(this, eventArgs);
                        }
                    }
                }
            }
            // A departing handler receives NotApplicable for each running job so it can clear its
            // state; Changes keeps its default when the job has no value list.
            remove
            {
                m_ModifyJobResultEvent -= value;

                if (VarJobCollection != null)
                {
                    IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Modify, ExecutionModeFilter.CyclicOnce);

                    foreach (VarJob modifyJob in jobs)
                    {
                        if (modifyJob.IsJobRunning)
                        {
                            JobResultArgs eventArgs = new JobResultArgs();
                            eventArgs.Result = JobResult.NotApplicable;
                            if (modifyJob.ValueList != null)
                            {
                                eventArgs.Changes = modifyJob.ValueList.Count;
                            }
                            value.Invoke(this, eventArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes and disposes every modify job, single-shot ones included, then zeroes the flags
        /// and counters. Clearing m_CanRestartModifyJobs makes the next Modify start build new jobs
        /// through CreateAndStartModifyJobs. The modify value list is kept.
        /// </summary>
        internal override void DisposeJobs(bool connectionClosed)
        {
            if (VarJobCollection == null)
                return;
            IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Modify, ExecutionModeFilter.CyclicOnceSingleShot);

            foreach (VarJob modifyJob in jobs)
            {
                VarJobCollection.RemoveJob(modifyJob);
                modifyJob.Dispose();
            }

            m_IsModifying = false;
            m_ModifyWaitTime = 0;
            m_ModifySingleShotWaitTime = 0;
            m_CanRestartModifyJobs = false;
            m_NumberModifyJobsRemovedEventExpected = 0;
            m_NumberModifyJobsRemovedEventReceived = 0;
            m_NumberModifyJobsInstalledEventExpected = 0;
            m_NumberModifyJobsInstalledEventReceived = 0;
            // The base class runs after the modify jobs are already out of the collection.
            base.DisposeJobs(connectionClosed);
        }

        /// <summary>
        /// Keeps the modify jobs and tells each one that the device went offline. Unlike
        /// DisposeJobs, the counters are left as they are. Clearing the restart flag makes the next
        /// Modify start create the jobs again instead of restarting them.
        /// </summary>
        internal override void StopRunningJobsWhenGoneOffline(bool connectionClosed)
        {
            if (VarJobCollection == null)
                return;

            IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Modify, ExecutionModeFilter.CyclicOnceSingleShot);
            foreach (VarJob modifyJob in jobs)
            {
                modifyJob.UpdateWhenGoneOffline();
            }

            m_IsModifying = false;
            m_ModifyWaitTime = 0;
            m_ModifySingleShotWaitTime = 0;
            m_CanRestartModifyJobs = false;

            // The base call comes after the modify-specific reset, the same order DisposeJobs
            // uses.
            base.StopRunningJobsWhenGoneOffline(connectionClosed);
        }

        /// <summary>
        /// Only the modify jobs are passed on to; this override does not call the base
        /// implementation.
        /// </summary>
        internal override void RebuildOfflineJobInOnlineMode()
        {
            if (VarJobCollection == null)
                return;
            IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Modify, ExecutionModeFilter.CyclicOnceSingleShot);
            foreach (VarJob job in jobs)
            {
                job.RebuildOfflineJobInOnlineMode();
            }
        }

        /// <summary>
        /// Same pattern as the online variant: each modify job rebuilds itself for offline mode,
        /// and the base is not called.
        /// </summary>
        internal override void RebuildOfflineJobInOfflineMode()
        {
            if (VarJobCollection == null)
                return;
            IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Modify, ExecutionModeFilter.CyclicOnceSingleShot);
            foreach (VarJob job in jobs)
            {
                job.RebuildOfflineJobInOfflineMode();
            }
        }

        /// <summary>
        /// Each modify job, single-shot ones included, is rebuilt; a missing job collection makes
        /// this do nothing.
        /// </summary>
        internal override void RebuildOfflineJobs()
        {
            if (VarJobCollection == null)
                return;
            IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Modify, ExecutionModeFilter.CyclicOnceSingleShot);
            foreach (VarJob job in jobs)
            {
                job.RebuildOfflineJob();
            }
        }
        
        #endregion

        #region Modify

        public override int ModifyWaitTime
        {
            get
            {
                return m_ModifyWaitTime;
            }
            set
            {
                m_ModifyWaitTime = value;
            }
        }

        /// <summary>
        /// Null until the first value is added. The list is deliberately kept across StopModifyJobs
        /// so the next start writes the same values again.
        /// </summary>
        public override IList<VarValue> ModifyValueList
        {
            get { return m_ModifyValueList; }
        }

        public override bool IsStoppingModifyJobs
        {
            get
            {
                return m_IsStoppingModifyJobs;
            }
        }

        /// <summary>
        /// True only when the list exists and holds at least one value; an empty list counts as
        /// nothing to modify.
        /// </summary>
        public override bool ContainsLinesToModify
        {
            get 
            {
                if (ModifyValueList != null && ModifyValueList.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Only a line whose modify value exists and is checked is appended, to the job for its
        /// trigger, so lines that share a trigger share one job; any other line returns
        /// NotApplicable and no job is created.
        /// </summary>
        public override AppendJobResult AddLineToModifyJob(VarLine line, IVatDeviceInternal vatDevice, int iWaitTime, bool singleShot)
        {
            AppendJobResult appendResult = AppendJobResult.NotApplicable;

            IVarValue varValue = line.ModifyValue;
            if (varValue != null && varValue.Checked)
            {
                VarModifyJob modifyJob = GetVarModifyJob(vatDevice, varValue.GetTrigger(), iWaitTime, singleShot);

                appendResult = modifyJob.Append(line);
            }

            return appendResult;
        }

        /// <summary>
        /// Null, mute and unchecked items are refused before anything is stored. A duplicate
        /// returns true without being appended a second time.
        /// </summary>
        public override bool AddModifyValue(VarValue item)
        {
            if (item == null || item.Line == null || item.Line.Mute || !item.Checked)
                return false;

            // the value list is our rememberer, always add the item to be able to paint the row correctly
            if (ModifyValueList == null)
                m_ModifyValueList = new List<VarValue>();

            if (ModifyValueList.Contains(item))
                return true;

            // The item goes into the list before the device checks, so it stays remembered even
            // when the device is missing or cannot run modify jobs and the method returns false;
            // only a failed append takes it out again.
            ModifyValueList.Add(item);

            VarLine varLine = (VarLine)item.Line;
            VatDevice vatDevice = varLine.Address.GetDevice() as VatDevice;
            if (vatDevice == null)
            {
                return false;
            }

            // The CanJob check applies only to a connected device; while offline the line is still
            // appended so the job exists when the connection comes up.
            if (vatDevice.IsConnected() &&
                !vatDevice.CanJob(VarJob.GetDebugJobType(VatJob.Modify)))
            {
                return false;
            }

            AppendJobResult appendResult = AddLineToModifyJob(varLine, varLine.Address.GetDevice(), ModifyWaitTime, false);
            if (appendResult != AppendJobResult.Success)
            {
                // remove the item again
                ModifyValueList.Remove(item);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A still-checked item is refused unless ignoreCheckedProperty is set. If the line's
        /// cyclic job refuses the removal, the list is left unchanged and false is returned. If the
        /// line has no job, only the list entry is removed.
        /// </summary>
        public override bool RemoveModifyValue(VarValue item, bool ignoreCheckedProperty)
        {
            if (item == null || item.Line == null)
                return false;

            if (!ignoreCheckedProperty && item.Checked)
                return false;

            VarLine tagWrapper = (VarLine)item.Line;

            VarModifyJob job = (VarModifyJob)GetVarJob(tagWrapper, VatJob.Modify, false);
            if (job != null)
            {
                if (!job.RemoveLine(tagWrapper, ignoreCheckedProperty))
                    return false;
            }

            if (ModifyValueList != null && ModifyValueList.Contains(item))
                ModifyValueList.Remove(item);

            return true;
        }

        /// <summary>
        /// List bookkeeping only: no mute or checked filtering and no job append. The item must be
        /// a VarValue, or the cast throws InvalidCastException.
        /// </summary>
        public override void AddValueToModifyValueListImplicitely(IVarValue item)
        {
            if (item == null)
                return;

            if (ModifyValueList == null)
                m_ModifyValueList = new List<VarValue>();

            if (!ModifyValueList.Contains((VarValue)item))
                ModifyValueList.Add((VarValue)item);
        }

        /// <summary>
        /// Mirror of the implicit add: only the list changes, and a null item or a missing list
        /// does nothing.
        /// </summary>
        public override void RemoveValueFromModifyValueListImplicitely(IVarValue item)
        {
            if (item == null)
                return;

            if (ModifyValueList == null)
                return;

            if (ModifyValueList.Contains((VarValue)item))
                ModifyValueList.Remove((VarValue)item);
        }

        /// <summary>
        /// Reuses the modify job found for this trigger and single-shot flag; otherwise creates
        /// one, sends its results to OnVarJobResult and registers it. A reused job keeps its own
        /// wait time.
        /// </summary>
        public override VarModifyJob GetVarModifyJob(IVatDeviceInternal vatDevice, IVarTrigger varTrigger, int iWaitTime, bool singleShot)
        {
            VatJob jobType = VatJob.Modify;
            VarModifyJob job = (VarModifyJob)GetVarJob(jobType, varTrigger, singleShot);
            if (job == null)
            {
                // A new single-shot job always uses the predefined WatchModify trigger instead of
                // the given one. VerifyModifyStatus and OnVarModifyJobResult use that trigger to
                // exclude these jobs from the modifying state.
                job = new VarModifyJob(this, vatDevice, iWaitTime, singleShot ? VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.WatchModify) : varTrigger, OnVarJobResult);
                job.SingleShot = singleShot;
                job.FireJobLimitation = IsJobLimitationExceededEnabled;
                if (JobLimitationExceededHandlerProperty != null)
                {
                    job.JobLimitationExceeded += JobLimitationExceededHandlerProperty;
                }
                // VarJobCollection is not checked for null here, so callers must only get here
                // when the collection exists.
                VarJobCollection.AddJob(job);
            }

            return job;
        }

        /// <summary>
        /// Looks up the line's cyclic job only, because false is passed for single-shot.
        /// </summary>
        public override VarModifyJob GetModifyJob(IVarLine line)
        {
            VarModifyJob job = (VarModifyJob)GetVarJob(line, VatJob.Modify, false);
            return job;
        }

        /// <summary>
        /// Modify all checked items on the displayed VAT
        /// </summary>
        /// _<returns>false, if the modify jobs could not be installed</returns>
        public override bool SingleShotModify()
        {
            VatJob iJob = VatJob.Modify;

            // A device that is not a VatDevice makes the safe cast yield null, and the method
            // returns false.
            VatDevice vatDevice = Device as VatDevice;

            if (vatDevice == null)
            {
                return false;
            }

            if (!vatDevice.CanJob(VarJob.GetDebugJobType(iJob)))
                return false;

            // no items to forced installed on the target
            if (ModifyValueList == null || ModifyValueList.Count == 0)
                return false;

            // variables are spread over jobs of same trigger
            if (m_ModifySingleShotVarLines == null)
            {
                // With no explicit lines, every non-mute entry of the remembered list is appended
                // to a single-shot job through the base AddLineToJob.
                for (int i = 0; i < ModifyValueList.Count; ++i)
                {
                    var tagWrapper = ModifyValueList[i].Line;

                    if (tagWrapper.Mute)
                        continue;

                    AddLineToJob((VarLine)tagWrapper, vatDevice, iJob, m_ModifySingleShotWaitTime, true);
                }
            }
            else
            {
                // Explicit lines are used only after the check above, so a call still needs a
                // non-empty ModifyValueList even when it passes its own lines.
                for (int i = 0; i < m_ModifySingleShotVarLines.Length; i++)
                {
                    VarLine tagWrapper = m_ModifySingleShotVarLines[i] as VarLine;
                    if (tagWrapper.Mute)
                        continue;
                    AddLineToJob(tagWrapper, vatDevice, iJob, m_ModifySingleShotWaitTime, true);
                }
            }

            InstallAndStartSingleShotJobs(iJob);
            // Clearing the field makes a later call without explicit lines fall back to the whole
            // list.
            m_ModifySingleShotVarLines = null;

            return true;
        }

        /// <summary>
        /// Recomputes m_IsModifying from the jobs: it becomes true at the first running cyclic or
        /// once job whose trigger is not WatchModify, so single-shot writes never count as
        /// modifying.
        /// </summary>
        public override void VerifyModifyStatus()
        {
            m_IsModifying = false;

            if (VarJobCollection != null)
            {
                IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Modify, ExecutionModeFilter.CyclicOnce);
                foreach (VarJob modifyJob in jobs)
                {
                    if (modifyJob.Trigger != GetTriggerByName(PreDefinedTrigger.WatchModify.ToString()) && modifyJob.IsJobRunning)
                    {
                        m_IsModifying = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Updates local state from one job result and then forwards it. Results that arrive during
        /// disposal are dropped before any state changes and are not forwarded.
        /// </summary>
        public override void OnVarModifyJobResult(object resultObject, JobResultArgs resultArgs)
        {
            if (resultObject == null || resultArgs == null)
                return;

            // ignore any error messages when disposing
            if (IsDisposed || IsDisposing)
                return;

            VarJob job = (VarJob)resultObject;

            ExecutionMode executionMode = job.VarJobExecutionMode;

            switch (resultArgs.Result)
            {
                case JobResult.ModifyJobStarted:
                    // Counts starts only for jobs not on the WatchModify trigger, compared by name
                    // here. For example, with 3 expected, the third start resets both counters to
                    // 0, and AllModifyJobsInstalled then reports true. Nothing is counted while
                    // expected is 0.
                    if ((m_NumberModifyJobsInstalledEventExpected > 0) && (job.Trigger.Name != PreDefinedTrigger.WatchModify.ToString()))
                    {
                        m_NumberModifyJobsInstalledEventReceived++;
                        if (m_NumberModifyJobsInstalledEventReceived >= m_NumberModifyJobsInstalledEventExpected)
                        {
                            m_NumberModifyJobsInstalledEventReceived = 0;
                            m_NumberModifyJobsInstalledEventExpected = 0;
                        }
                    }
                    // Single-shot jobs never set the modifying flag, whatever their trigger.
                    if (ExecutionMode.SingleShot != executionMode)
                    {
                        if (job.Trigger != GetTriggerByName(PreDefinedTrigger.WatchModify.ToString()) && job.IsJobRunning)
                        {
                            if (!m_IsModifying)
                            {
                                m_IsModifying = true;
                            }
                            m_IsStoppingModifyJobs = false;
                        }
                    }
                    break;
                // A removal result for a job that still reports running counts as modifying, the
                // same as a start.
                case JobResult.ModifyJobRemoved:
                    if (ExecutionMode.SingleShot != executionMode)
                    {
                        if (job.Trigger != GetTriggerByName(PreDefinedTrigger.WatchModify.ToString()) && job.IsJobRunning)
                        {
                            if (!m_IsModifying)
                            {
                                m_IsModifying = true;
                            }
                            m_IsStoppingModifyJobs = false;
                        }
                    }
                    break;
                // Stopping does not assume modifying ended, because other cyclic jobs may still
                // run; the flag is recomputed from all jobs.
                case JobResult.ModifyJobStopped:
                    VerifyModifyStatus();
                    m_IsStoppingModifyJobs = false;
                    // Modify jobs are not removed when switching modes.
                    // All Modify jobs are removed upon Disconnect (see DisposeJobs).
                    break;
                // StopModifyJobs sets the removed count to the number of jobs it removes. For
                // example, with 2 jobs the second NotApplicable brings both counters back to 0, so
                // AllModifyJobsRemoved is true again.
                case JobResult.NotApplicable:
                    if (m_NumberModifyJobsRemovedEventExpected > 0)
                    {
                        m_NumberModifyJobsRemovedEventReceived++;
                        if (m_NumberModifyJobsRemovedEventReceived >= m_NumberModifyJobsRemovedEventExpected)
                        {
                            m_NumberModifyJobsRemovedEventReceived = 0;
                            m_NumberModifyJobsRemovedEventExpected = 0;
                        }
                    }
                    VerifyModifyStatus();
                    m_IsStoppingModifyJobs = false;
                    break;
                case JobResult.ModifyJobContainsUnknownValueType:
                    VerifyModifyStatus();
                    break;
                // Success advances whichever counter is pending, installs and removals alike, and
                // then recomputes the modifying state.
                case JobResult.Success:
                    if (m_NumberModifyJobsInstalledEventExpected > 0)
                    {
                        m_NumberModifyJobsInstalledEventReceived++;
                        if (m_NumberModifyJobsInstalledEventReceived >= m_NumberModifyJobsInstalledEventExpected)
                        {
                            m_NumberModifyJobsInstalledEventReceived = 0;
                            m_NumberModifyJobsInstalledEventExpected = 0;
                        }
                    }
                    if (m_NumberModifyJobsRemovedEventExpected > 0)
                    {
                        m_NumberModifyJobsRemovedEventReceived++;
                        if (m_NumberModifyJobsRemovedEventReceived >= m_NumberModifyJobsRemovedEventExpected)
                        {
                            m_NumberModifyJobsRemovedEventReceived = 0;
                            m_NumberModifyJobsRemovedEventExpected = 0;
                        }
                    }
                    VerifyModifyStatus();
                    m_IsStoppingModifyJobs = false;
                    break;
            }

            // send notification to client
            if (m_ModifyJobResultEvent != null)
            {
                // Forwarding comes after the state update, so a subscriber that reads IsModifying
                // or the counters sees the new values. Results that no case above handles are
                // still forwarded.
                m_ModifyJobResultEvent(resultObject, resultArgs);
            }

        }

        #endregion

        #region Debug Modify

        /// <summary>
        /// Both counters are reset to 0 together when a count completes, so this is true when no
        /// install count is pending and false while one is in progress.
        /// </summary>
        public override bool AllModifyJobsInstalled()
        {
            return (m_NumberModifyJobsInstalledEventExpected == m_NumberModifyJobsInstalledEventReceived);
        }

        /// <summary>
        /// Same rule for removals: false from StopModifyJobs until its last expected removal result
        /// has arrived.
        /// </summary>
        public override bool AllModifyJobsRemoved()
        {
            return (m_NumberModifyJobsRemovedEventExpected == m_NumberModifyJobsRemovedEventReceived);
        }

        #endregion

        #region Force

        /// <summary>
        ///  if VarTable should take care of the work of Forced variables and job, send ForceJobResultEvent instead (like this - if (ForceJobResultEvent != null) { ForceJobResultEvent(resultObject, resultArgs);
        /// </summary>
        /// <param name="resultObject"></param>
        /// <param name="resultArgs"></param>
        public override void OnVarForceJobResult(object resultObject, JobResultArgs resultArgs)
        {
            // Only results from a VarForceJob are passed on through FireClientNotification;
            // nothing in this table's own state changes.
            if (resultObject == null || resultArgs == null)
                return;

            // ignore any error messages when disposing
            if (IsDisposed || IsDisposing)
                return;

            VarForceJob job = resultObject as VarForceJob;
            if (job == null)
                return;

            FireClientNotification(resultObject, resultArgs);
        }

        #endregion

        #region Peripheral Output Enabling

        /// <summary>
        /// Set while a disable request is outstanding. OnPeripheralOutputsChanged clears it on
        /// Success, ModifyJobStarted or NotApplicable, and connection close and Dispose clear it
        /// too.
        /// </summary>
        public override bool DisablesPeripheryOutputs
        {
            get { return m_DisablesPeripheryOutputs; }
        }

        public override void EnablePeripheralOutputs()
        {
            // Enabling and disabling both use the same LegitimateForEnablePeripheryOutputs check.
            if (!LegitimateOnlineAccess.LegitimateForEnablePeripheryOutputs())
            {
                return;
            }
            // Only sends a request when outputs are currently disabled; the pending-disable flag is
            // cleared before the request.
            if (!IsPeripheralOutputsEnabled && Device != null)
            {
                VatDevice vatDevice = (VatDevice)Device;
                if (vatDevice != null)
                {
                    m_DisablesPeripheryOutputs = false;
                    vatDevice.EnablePeripheralOutputs(this);
                }
            }
        }

        /// <summary>
        /// Sends a request only while outputs are enabled; the pending-disable flag is set before
        /// the device call so the state is visible right away.
        /// </summary>
        public override void DisablePeripheralOutputs()
        {
            if (!LegitimateOnlineAccess.LegitimateForEnablePeripheryOutputs())
            {
                return;
            }
            if (IsPeripheralOutputsEnabled && Device != null)
            {
                VatDevice vatDevice = (VatDevice)Device;
                if (vatDevice != null)
                {
                    m_DisablesPeripheryOutputs = true;
                    vatDevice.DisablePeripheralOutputs(this);
                }
            }
        }

        /// <summary>
        /// The handler is kept locally and also subscribed directly to the device, so device
        /// notifications reach it without passing through this table. If Device is null at
        /// subscribe time, only the local list gets the handler. The cast throws if Device is not a
        /// VatDevice.
        /// </summary>
        public override event JobResultHandler PeripheralOutputsChangedEvent
        {
            add
            {
                m_PeripheralOutputsChangedEvent += value;

                if (Device != null)
                {
                    ((VatDevice)Device).PeripheralOutputsChangedEvent += value;
                }
            }
            remove
            {
                m_PeripheralOutputsChangedEvent -= value;

                if (Device != null)
                {
                    ((VatDevice)Device).PeripheralOutputsChangedEvent -= value;
                }
            }
        }

        #endregion

        #region Remote Procedure Calls

        /// <summary>
        /// Lets the base class react first, then resets modify counters and flags on Closed so both
        /// AllModifyJobs checks report true. The other known states need nothing here, and an
        /// unknown state throws.
        /// </summary>
        internal override void OnConnectionStateChange(object resultObject, DeviceResultArgs resultArgs)
        {
            if (resultObject == null || resultArgs == null)
                return;

            // ignore any error messages when disposing
            if (IsDisposed || IsDisposing)
                return;

            var rpcErrorMessage = resultArgs.ErrorMessage;

            // react to the base class stuff 
            base.OnConnectionStateChange(resultObject, resultArgs); // handles the ConnectionState.OnlineCpuStop case

            switch (resultArgs.ConnectionState)
            {
                case ConnectionState.Closed:
                    ResetModifyJobCounters();
                    m_IsStoppingModifyJobs = false;
                    m_DisablesPeripheryOutputs = false;
                    break;
                case ConnectionState.Connecting:
                case ConnectionState.Connected:
                case ConnectionState.DownloadRun:
                case ConnectionState.OnlineCpuRun:
                case ConnectionState.OnlineCpuStop:
                    break;
                default:
                    throw new VatServiceException("Unknown ConnectionState.");
            }
        }
        #endregion

        #region Dispose

        internal override void Dispose(bool cleanManagedResources)
        {
            try
            {
                // Setting IsDisposing first makes result callbacks raised while the jobs are
                // disposed hit the disposal guard in OnVarModifyJobResult and be ignored.
                IsDisposing = true;

                DisposeJobs(connectionClosed: false);

                // reset some members
                m_IsModifying = false;
                m_IsStoppingModifyJobs = false;
                m_ModifyWaitTime = 0;
                m_ModifySingleShotWaitTime = 0;
                m_CanRestartModifyJobs = false;

                if (m_ModifyValueList != null)
                {
                    m_ModifyValueList.Clear();
                    m_ModifyValueList = null;
                }
                
                m_ModifySingleShotVarLines = null;

                // Dropping the client handlers means no further modify result reaches subscribers.
                m_ModifyJobResultEvent = null;

                // Unhooks this table's handlers from the device events it listens to, including
                // the delegate instance stored by the constructor.
                if (Device != null)
                {
                    ((VatDevice)Device).DeviceResultEvent -= OnConnectionStateChange;
                    ((VatDevice)Device).ConditionChangedEvent -= OnDeviceConditionChange;
                    ((VatDevice)Device).DebugMarkJobExtendedEvent -= OnDebugMarkJobChange;
                    // The force result handler is only unhooked when the active force table is a
                    // VarTableForceStatus.
                    VarTableForceStatus varTableForceStatus = Device.GetActiveForceTable() as VarTableForceStatus;
                    if (varTableForceStatus != null)
                        varTableForceStatus.ForceJobResultEvent -= OnVarJobResult;
                    ((VatDevice)Device).PeripheralOutputsChangedEvent -= m_PeripheralOutputsChangedAsync;
                }

                m_PeripheralOutputsChangedEvent = null;
                m_PeripheralOutputsChangedAsync = null;
                m_DisablesPeripheryOutputs = false;
            }
            finally
            {
                // Running base.Dispose in finally means the base cleanup still happens when
                // unhooking throws.
                base.Dispose(cleanManagedResources);
            }
        }
        #endregion

        #region Private helpers

        /// <summary>
        /// The first successful start creates and installs the jobs and sets
        /// m_CanRestartModifyJobs; later starts restart them. StartJobs ignores the returned value.
        /// </summary>
        private bool StartModifyJobs()
        {
            if (m_CanRestartModifyJobs)
            {
                return RestartModifyJobs();
            }
            else
            {
                return CreateAndStartModifyJobs();
            }
        }

        /// <summary>
        /// Uses the same guards as SingleShotModify, but with a direct cast, so a Device that is
        /// not a VatDevice throws instead of returning false.
        /// </summary>
        private bool CreateAndStartModifyJobs()
        {
            VatJob iJob = VatJob.Modify;

            VatDevice vatDevice = (VatDevice)Device;

            if (vatDevice == null)
            {
                return false;
            }

            if (!vatDevice.CanJob(VarJob.GetDebugJobType(iJob)))
            {
                return false;
            }

            // no items to modify on the target
            if (ModifyValueList == null || ModifyValueList.Count == 0)
            {
                return false;
            }

            // Installs the modify jobs that AddModifyValue filled with lines, through the base
            // class.
            InstallAndStartJobs(iJob);

            // Only set after a successful install, so a failed first attempt is tried again as a
            // new creation.
            m_CanRestartModifyJobs = true;

            return true;
        }

        // returns true if the Modify jobs were restarted
        private bool RestartModifyJobs()
        {
            // do not restart if Modify is already running
            if (IsModifying || !m_CanRestartModifyJobs)
            {
                return false;
            }

            if (VarJobCollection == null)
            {
                return false;
            }

            InstallAndStartJobs(VatJob.Modify);

            return true;
        }

        /// <summary>
        /// Removes only running, not yet removed cyclic or once jobs. The removal count and the
        /// stopping flag are set before the first Remove call, so any result raised by a Remove is
        /// already counted. With no running jobs the counters stay unchanged and only IsModifying
        /// is cleared; m_CanRestartModifyJobs stays set, so the next start restarts the jobs.
        /// </summary>
        private void StopModifyJobs()
        {
            // Collect the running jobs first to know how many removals are expected:
            List<VarJob> modifyJobs = new List<VarJob>();
            IEnumerable<VarJob> jobs = VarJobCollection.GetJobs(VatJob.Modify, ExecutionModeFilter.CyclicOnce);
            foreach (VarJob modifyJob in jobs)
            {
                if (modifyJob.IsJobRunning && !modifyJob.IsJobRemoved)
                {
                    modifyJobs.Add(modifyJob);
                }
            }

            if (modifyJobs.Count > 0)
            {
                m_NumberModifyJobsRemovedEventExpected = modifyJobs.Count;
                m_IsStoppingModifyJobs = true;

                for (int i = 0; i < modifyJobs.Count; i++)
                {
                    modifyJobs[i].Remove();
                }
                modifyJobs.Clear();
                modifyJobs = null;

                // don't reset the m_ModifyValueList, cause we already set the user values in there,
                // so the m_ModifyValueList contains all the things, that are to be modified in next Modify go:
            }

            m_IsModifying = false;
        }

        /// <summary>
        /// Zeroes both counter pairs so that AllModifyJobsInstalled and AllModifyJobsRemoved report
        /// true.
        /// </summary>
        private void ResetModifyJobCounters()
        {
            m_NumberModifyJobsRemovedEventExpected = 0;
            m_NumberModifyJobsRemovedEventReceived = 0;

            m_NumberModifyJobsInstalledEventExpected = 0;
            m_NumberModifyJobsInstalledEventReceived = 0;
        }

        private bool CheckIfRunningModifyJobsContainFailsafeOperands()
        {
            if (VarJobCollection == null)
            {
                return false;
            }

            // Only running modify jobs are searched; true as soon as one reports a failsafe
            // operand, and false when the collection or the result list is null.
            List<IVarJob> jobs = VarJobCollection.FindJobs(VatJob.Modify, isJobRunning: true);
            if (jobs != null)
            {
                return jobs.Cast<VarModifyJob>().Any(modifyJob => modifyJob.RunningJobContainsFailsafeOperand);
            }
            return false;
        }

        /// <summary>
        /// Clears the pending-disable flag on Success, ModifyJobStarted or NotApplicable. The other
        /// listed results and any unlisted result leave it unchanged.
        /// </summary>
        private void OnPeripheralOutputsChanged(object resultObject, JobResultArgs debugJobResultArgs)
        {
            if (resultObject == null)
            {
                return;
            }

            if (debugJobResultArgs == null)
            {
                return;
            }

            switch (debugJobResultArgs.Result)
            {
                case JobResult.Success:
                case JobResult.ModifyJobStarted:
                case JobResult.NotApplicable:
                    m_DisablesPeripheryOutputs = false;
                    break;
                case JobResult.ModifyJobRemoved:
                case JobResult.ModifyJobContainsUnknownValueType:
                case JobResult.ModifyJobStopped:
                    break;
            }
        }
        #endregion

        #region Member variables

        private bool m_IsModifying;
        private bool m_IsStoppingModifyJobs;
        private int m_ModifyWaitTime;
        private int m_ModifySingleShotWaitTime;
        /// <summary>
        /// Null means SingleShotModify writes the whole modify value list.
        /// </summary>
        private IVarLine[] m_ModifySingleShotVarLines = null;
        private bool m_CanRestartModifyJobs; // if RestartModifyJobs() can be done
        /// <summary>
        /// Created lazily on the first add. Dispose clears the list and sets it to null;
        /// DisposeJobs and StopModifyJobs keep it.
        /// </summary>
        private IList<VarValue> m_ModifyValueList;

        /// <summary>
        /// Client handlers, invoked at the end of OnVarModifyJobResult and filled through the
        /// custom event accessors.
        /// </summary>
        private JobResultHandler m_ModifyJobResultEvent;
        // event to receive the peripheral outputs enabled/disabled with client notification after the transmission confirmed by CPU
        private JobResultHandler m_PeripheralOutputsChangedEvent;
        // event to receive the peripheral outputs enabled/disabled within VatService after the transmission confirmed by CPU
        private JobResultHandler m_PeripheralOutputsChangedAsync;
        // this flag is set to indicate that changing to enabled or disabled for peripheral outputs.
        private bool m_DisablesPeripheryOutputs;

        // Variables to handle animation
        private int m_NumberModifyJobsInstalledEventExpected = 0;
        /// <summary>
        /// Each received counter goes up only while its expected counter is positive, and the pair
        /// is reset to 0 together when the count completes, on connection close and in DisposeJobs.
        /// </summary>
        private int m_NumberModifyJobsInstalledEventReceived = 0;
        /// <summary>
        /// Set by StopModifyJobs to the number of jobs it removes and counted down by NotApplicable
        /// and Success results.
        /// </summary>
        private int m_NumberModifyJobsRemovedEventExpected = 0;
        private int m_NumberModifyJobsRemovedEventReceived = 0;

        #endregion
    }
}
