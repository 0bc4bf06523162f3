/*
 * Drives a force job for one variable table against a debug device through two debug modify jobs.
 * The offline job is filled from the table's checked force values, and the running job is the one
 * installed on the device. Install sends the offline job to the device; when a job is already
 * running, ReplaceForceJob makes the offline job take its place. Results arrive asynchronously in
 * OnDebugJobResultInternal, which dispatches READ, INSTALLED, REMOVED and ERROR; on confirmation
 * OfflineJobToRunningJob promotes the offline job and builds a fresh one from the same lines.
 * Table edits made before a job request are recorded in m_AddedVarLines and m_ChangedVarLines so
 * that ReverseChanges can undo them if the device rejects the request. Offline force jobs of other
 * tables, held in m_VarOfflineForceJobs, are rebuilt after each state change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.DataBinding;
using DebugExternal = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using IdentState_Flags = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;
namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
    /// <summary>
    /// Base-class flags gate the entry points. Install, ForceLine, RemoveLine and Remove return
    /// early while JobInstallationInProgress or JobRemovingInProgess is set. The result handlers,
    /// ReverseChanges and UpdateWhenGoneOffline clear these flags again.
    /// </summary>
    internal class VarForceJob : VarJob,IVarForceJob
    {
        #region PrivateMembers

        /// <summary>
        /// Debug job installed on the device. It is null until an installation is confirmed or
        /// ReCreateForceJob attaches to the device's job. Its JobState bits decide IsStarted,
        /// ReplaceForceJob, Remove and the handling of recreate results.
        /// </summary>
        private DebugExternal.IDebugModifyJob m_RunningDebugForceJob = null;
        /// <summary>
        /// Debug job filled from the checked force values. It is installed, or used to replace the
        /// running job. After confirmation it becomes the running job, and a new one refilled from
        /// the same lines takes its place.
        /// </summary>
        private DebugExternal.IDebugModifyJob m_OfflineDebugForceJob = null;

        /// <summary>
        /// Set when the running job was taken over from the device and its values merged into the
        /// table. It is cleared when this object confirms its own installation or replacement.
        /// </summary>
        private bool m_IsRecreatedForceJob = false;
        /// <summary>
        /// Set by ReplaceForceJob. It is cleared when the READ result confirms the swap, by
        /// ReverseChanges, or by CleanUpForceJob. While it is set, an ERROR result does not update
        /// the base job state.
        /// </summary>
        private bool m_Replacing = false;
        /// <summary>
        /// Set to true by ConfirmReplacement. It is reset by ConfirmInstallation, by Dispose, or by
        /// a later result handler that still finds m_Replacing set.
        /// </summary>
        private bool m_IsReplaced = false;

        /// <summary>
        /// When VatDevice.IsPlusDevice is set, Remove and ReplaceForceJob act on the device only
        /// while this flag is true. It becomes true when this object's installation or replacement
        /// is confirmed, or when a recreated job reads back without the Error bit. It is cleared
        /// whenever the device job is found changed, occupied or gone.
        /// </summary>
        private bool m_IsOwnerOfPhysicalForceJob = false;

        /// <summary>
        /// One offline force job per table, created on first request by GetNewVarOfflineForceJob.
        /// Each entry is rebuilt through RebuildVarOfflineForceJobs after this job's state changes.
        /// </summary>
        private Dictionary<IVarTable, IVarOfflineForceJobInternal> m_VarOfflineForceJobs;
        /// <summary>
        /// Table-level offline job whose edits are being applied by
        /// Install(IVarOfflineForceJobInternal). Its CleanUpAfterInstallation runs once the device
        /// confirms; the link is dropped on confirmation, on rollback or in CleanUpForceJob.
        /// </summary>
        private IVarOfflineForceJobInternal m_CurrentlyInstallingVarOfflineForceJob = null;

        /// <summary>
        /// Stores the newly added lines which will be installed with the next ForceJob installation.
        /// This list is only used when a JobInstallation is already in progress.
        /// </summary>
        private List<IVarLine> m_AddedVarLines = null;

        /// <summary>
        /// The dictionary stores the VarLines which have been changed with the next ForceJob installation.
        /// The Key contains the referenced line and the values contains the old atrributes of the forcevalue.
        /// This list is only used when a JobInstallation is already in progress.
        /// The dictionary will be null if no changes were done when installing the force job.
        /// </summary>
        private Dictionary<IVarLine,OldAttributes> m_ChangedVarLines = null; 

        /// <summary>
        /// JobResultAsync which was passed on to the VarForceJob via the ForceLine Method.
        /// This will be fired when VarForceJob and the DebugForceJobs exchanged their JobResultAsync event internally.
        /// </summary>
        private JobResultHandler m_ExternalJobResultHandler = null;
        #endregion

        #region Properties

        public bool IsRecreatedForceJob
        {
            get { return m_IsRecreatedForceJob; }
        }

        /// <summary>
        /// Gets if the ForceJob was replaced.
        /// </summary>
        public bool IsReplaced
        {
            get { return m_IsReplaced; }
        }

        /// <summary>
        /// Gets if the ForceJob is currently being replaced.
        /// </summary>
        internal bool IsReplacing
        {
            get { return m_Replacing; }
        }

        internal bool IsRemoving
        {
            get { return JobRemovingInProgess; }
        }

        public bool IsOwnerOfPhysicalForceJob
        {
            get { return m_IsOwnerOfPhysicalForceJob; }
            set { m_IsOwnerOfPhysicalForceJob = value;}
        }

        /// <summary>
        /// Gets if the Force Job is started on the device
        /// </summary>
        internal bool IsStarted
        {
            get
            {
                bool startedAndForcing = false;
                if (m_RunningDebugForceJob != null)
                {
                    // All three bits, Values, Installed and Forcing, must be set on the running
                    // job. An installed job that is not yet forcing, or that has no values, counts
                    // as not started.
                    if(((m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Values) > 0)
                        && ((m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Installed) > 0)
                        && ((m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Forcing) > 0))
                    {
                        startedAndForcing = true;
                    }
                }
                return startedAndForcing;
            }
        }

        #endregion
	
        #region PublicInternalMethods

        /// <summary>
        /// Force jobs run cyclically and route every debug result into OnDebugJobResult. The
        /// offline job must exist from the start because Append and Install use it. If CreateJob
        /// yields nothing usable as an IDebugModifyJob, the constructor throws instead of returning
        /// a half-built object.
        /// </summary>
        public VarForceJob(IVarTableInternal varTable, IVatDeviceInternal vatDevice, JobResultHandler varJobResultAsync) 
            :base(varTable, vatDevice, null, VatJob.Force, 0)
        {
            VarJobExecutionMode = ExecutionMode.Cyclic; 

            // The delegate is kept in DebugJobResultAsync so that the same instance can be
            // subscribed to, and later unsubscribed from, each debug job.
            // CreateOfflineDebugForceJob subscribes it, so this assignment must come first.
            DebugJobResultAsync = new DebugExternal.JobResultHandler(this.OnDebugJobResult);
            if (varJobResultAsync != null)
                this.JobResultAsync += varJobResultAsync;
            if (CreateOfflineDebugForceJob() == false)
            {
                throw new VatServiceException("Could not create " + VarJobType.ToString() + " job.");
            }
        }

        /// <summary>
        /// Adds one line to the offline job. The result is UNKNOWN for a null line or when no
        /// offline job can be created. It is SUCCESS, with nothing changed, when the line is
        /// already in OfflineVarValues. Otherwise it is the result of AppendLineToOfflineJob, and
        /// the line is recorded and the job marked modified only on SUCCESS.
        /// </summary>
        public AppendJobResult Append(IVarLine line)
        {
            AppendJobResult Result = AppendJobResult.UNKNOWN;
            if((object) line == null)
            {
                return Result;
            }
            // The offline job is null after CleanUpForceJob, so it is created again here on
            // demand.
            if((object) m_OfflineDebugForceJob == null && !CreateOfflineDebugForceJob())
            {
                return Result;
            }
            // Check if the VarValue object is already part of the Offline Force Job
            if(OfflineVarValues.Contains(line))
            {
                // And do nothing
                return AppendJobResult.SUCCESS;
            }

            Result = AppendLineToOfflineJob(line);
            if(Result == AppendJobResult.SUCCESS)
            {
                AddValueToOfflineValueList(line);
                IsModified = true;
            }
            return Result;
        }

        /// <summary>
        /// Takes a line out of this job's offline set. A line whose value for this job type is
        /// still checked is kept unless ignoreCheckedProperty is set. A line not in the job is only
        /// dropped from the two lists of deferred lines (PDU size and checked collision) and still
        /// counts as removed.
        /// </summary>
        public bool RemoveLine(IVarLine line, bool ignoreCheckedProperty)
        {
            if((object) line == null)
            {
                return false;
            }
            if(!ignoreCheckedProperty
               && (object) line.GetValue(VarJobType) != null
               && line.GetValue(VarJobType).Checked)
            {
                return false;
            }
            if(!OfflineVarValues.Contains(line))
            {
                if (VarLineListNotInJobPduSize != null && VarLineListNotInJobPduSize.Contains(line))
                {
                    VarLineListNotInJobPduSize.Remove(line);
                }
                if (VarLineListNotInJobCheckedCollision != null && VarLineListNotInJobCheckedCollision.Contains(line))
                {
                    VarLineListNotInJobCheckedCollision.Remove(line);
                }
            }
            else
            {
                VarValue value = (VarValue)line.GetValue(VarJobType);
                // If the value refuses to detach, the line stays in OfflineVarValues and false is
                // returned, so the set keeps the line the value is still bound to.
                if(value != null && !value.DetachVarJob(false, false, ignoreCheckedProperty))
                {
                    return false;
                }
                IsModified = true;
                OfflineVarValues.Remove(line);
            }


            return true;
        }

        /// <summary>
        /// Returns the offline force job for varTable, creating and caching it on the first
        /// request. Later calls for the same table return the same instance, so at most one exists
        /// per table. A null table gives null.
        /// </summary>
        internal IVarOfflineForceJob GetNewVarOfflineForceJob(IVarTableInternal varTable)
        {
            if (varTable == null)
            {
                return null;
            }

            if (m_VarOfflineForceJobs == null)
            {
                m_VarOfflineForceJobs = new Dictionary<IVarTable, IVarOfflineForceJobInternal>();
            }

            if (!m_VarOfflineForceJobs.ContainsKey(varTable))
            {
                IVarOfflineForceJobInternal newVarOfflineForceJob = new VarOfflineForceJob(varTable, VatDevice, this);
                m_VarOfflineForceJobs.Add(varTable, newVarOfflineForceJob);
            }
            // The cached entry is typed as the internal interface and handed out through the
            // public one.
            return m_VarOfflineForceJobs[varTable] as IVarOfflineForceJob;
        }
        /// <summary>
        /// Drops the cached job stored under the table the job reports. Nothing happens when no
        /// dictionary exists yet or no job is cached for that table.
        /// </summary>
        public void RemoveVarOfflineForceJob(IVarOfflineForceJobInternal offlineForceJob)
        {
            if (offlineForceJob == null)
                return;

            if (m_VarOfflineForceJobs == null)
                return;

            if (m_VarOfflineForceJobs.ContainsKey(offlineForceJob.Table))
            {
                m_VarOfflineForceJobs.Remove(offlineForceJob.Table);
            }
        }

        /// <summary>
        /// Is called if a force or job is in progress and a table is exported or deleted.
        /// The removal of the forcing debugdataaddress is handled by the exporting varforcetable.
        /// The readjustment of the force job must be handled by this method
        /// </summary>
        internal void ReCreateForceJob()
        {
            // Rebuilds both debug jobs and attaches the running one to the force job the device
            // holds. VatDevice.IsAlreadyReCreatingForceJob is reset on the exits for a missing
            // debug device or an installed running job. On the normal path it stays set until
            // OnDebugJobResultReadType or OnDebugResultErrorType handles the result of Recreate.
            if (Table == null)
                return;
            if (VatDevice == null)
                return;
            if (DebugDevice == null)
            {
                VatDevice.IsAlreadyReCreatingForceJob = false;
                return;
            }

            // A running job that is already installed is left as it is, so an installation in
            // place on the device is not discarded.
            if (m_RunningDebugForceJob != null)
            {
                if ((m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Installed) > 0)
                {
                    VatDevice.IsAlreadyReCreatingForceJob = false;
                    return;
                }
            }
            // The handler is unsubscribed before Dispose so that a late result from the old
            // offline job no longer reaches OnDebugJobResult.
            if (m_OfflineDebugForceJob != null)
            {
                m_OfflineDebugForceJob.JobResultAsync -= this.DebugJobResultAsync;
                m_OfflineDebugForceJob.Dispose();
                m_OfflineDebugForceJob = null;
            }
            if (CreateOfflineDebugForceJob() == false)
            {
                throw new VatServiceException("Could not create " + VarJobType.ToString() + " job.");
            }
            // The previous running job is unsubscribed and disposed before the reference is
            // overwritten with a fresh job of the force type, which Recreate then fills from the
            // device.
            if (m_RunningDebugForceJob != null)
            {
                m_RunningDebugForceJob.JobResultAsync -= DebugJobResultAsync;
                m_RunningDebugForceJob.Dispose();
            }
            m_RunningDebugForceJob = DebugDevice.CreateJob(VarJobBase.GetDebugJobType(VarJobType)) as DebugExternal.IDebugModifyJob;
            if (m_RunningDebugForceJob == null)
            {
                throw new VatServiceException("Could not create " + VarJobType.ToString() + " job.");
            }

            // The base job state is marked installed before the handler is subscribed and Recreate
            // is triggered, so the READ or ERROR result that follows is handled against an
            // installed job.
            ApplyJobStateInstalled();

            IsJobRemoved = false;
            m_RunningDebugForceJob.JobResultAsync += DebugJobResultAsync;
            m_RunningDebugForceJob.Recreate();
        }

        /// <summary>
        /// Feeds a synthetic REMOVED result through the normal result path, so the same cleanup and
        /// notifications run as when the device reports the removal.
        /// </summary>
        internal void UpdateAfterForceJobRemoved()
        {
            DebugExternal.JobResultArgs args = new DebugExternal.JobResultArgs();
            args.Result = DebugExternal.JobResult.REMOVED;
            this.OnDebugJobResult(m_RunningDebugForceJob, args);
        }

        /// <summary>
        /// Applies the edits collected in a table-level offline job to this force table, then
        /// installs or replaces the device job. A changed line overwrites the force value of the
        /// line it references; an added line is copied into Table. Both kinds of edit are recorded
        /// so that ReverseChanges can undo them. Calls are ignored while another install or remove
        /// is pending, or when the job belongs to a different force job.
        /// </summary>
        public void Install(IVarOfflineForceJobInternal varOfflineForceJob)
        {
            if(JobInstallationInProgress || JobRemovingInProgess)
            {
                return;
            }
            if(varOfflineForceJob == null || varOfflineForceJob.VarForceJob != this)
            {
                return;
            }

            // Set before any table edit so that no other entry point starts while these edits are
            // applied. The result handlers or ReverseChanges clear it again.
            m_CurrentlyInstallingVarOfflineForceJob = varOfflineForceJob;
            JobInstallationInProgress = true;

            #region Check for changed values
            List<IVarLine> lines = varOfflineForceJob.ChangedVarLines;
            if(lines != null && lines.Count > 0)
            {
                int count = lines.Count;
                OldAttributes changedAttributes;
                m_ChangedVarLines = new Dictionary<IVarLine,OldAttributes>(count);

				for(int i = 0; i < count; i++)
				{
                    changedAttributes = new OldAttributes();
                    VarLine line = lines[i] as VarLine;

					// Each changed line must point to its counterpart in the force table; without
					// that link there is nothing to edit, so an exception is thrown.
					VarLine referencedLine = line.ReferencedLine as VarLine;
                    if (referencedLine == null)
                    {
                        throw new VatServiceException("Unexpected Error. Could not access the forced line inside the force table for a changed force value.");
                    }
					var address = line.Address;
					// The address must be valid and carry none of the three flags AddressDeleted,
					// VariableDeleted and AddressInvalidDataType. A line failing this test is
					// skipped and gets no entry in m_ChangedVarLines.
					if (address.IsValid && 
						(address.IdentState & (IdentState_Flags.AddressDeleted|IdentState_Flags.VariableDeleted|IdentState_Flags.AddressInvalidDataType)) <= 0)
					{
						var lineValue = line.ForceValue as VarValue;
						var refValue = referencedLine.ForceValue as VarValue;

						// The old checked state and constant of the forced line are saved first so
						// that ReverseChanges can restore both.
						changedAttributes.ForceCheckedStatus = refValue.Checked;
						changedAttributes.ForceValue = refValue.Constant;

						// A value still checked for the job carries its constant into the forced
						// line. An unchecked one unchecks the forced line, which
						// AppendLineToOfflineJob then leaves out of the job.
						if (lineValue.CheckedForJob)
						{
							//User value has changed - so the new value replaces the one of the forced line
							refValue.SetConstantWithoutParsing((IConstant)Table.IdentAccess.CreateIdent(lineValue.Constant, null));
						}
						else
						{
							refValue.Checked = false;
						}

						m_ChangedVarLines.Add(referencedLine, changedAttributes);
					}
				}
			}
			#endregion
			#region Check for new lines
            // Added lines pass the same address test. Valid ones are copied into Table, and the
            // copies, not the originals, are recorded, so ReverseChanges deletes exactly the lines
            // added here.
            lines = varOfflineForceJob.AddedVarLines;
            if (lines != null && lines.Count > 0)
            {
                int count = lines.Count;
                m_AddedVarLines = new List<IVarLine>(count);

                for (int i = 0; i < count; i++)
                {
                    IVarLine orgLine = lines[i] as IVarLine;
                    VarAddress orgAddress = orgLine.Address as VarAddress;

                    if (orgAddress.IsValid &&
                        (orgAddress.IdentState & (IdentState_Flags.AddressDeleted | IdentState_Flags.VariableDeleted | IdentState_Flags.AddressInvalidDataType)) <= 0)
                    {
                        IVarLine copyOfLine = Table.AppendCopyOfVarLine(orgLine as VarLine, true);
                        if (copyOfLine == null)
                        {
                            // If a copy fails, the link to the table-level job is dropped and
                            // every edit made so far is undone before the exception is thrown.
                            m_CurrentlyInstallingVarOfflineForceJob = null;
                            ReverseChanges();
                            throw new VatServiceException("Unexpected Error. Could not add the line to the ForceTable.");
                        }
                        m_AddedVarLines.Add(copyOfLine);
                    }
                }
            }
            #endregion

            // With no running job the offline job is installed fresh. Otherwise it must replace
            // the running job; if the replacement cannot start, no device result will follow, so
            // the edits are rolled back at once.
            if (!IsJobRunning)
            {
                Install();
            }
            else
            {
                if (!ReplaceForceJob())
                {
                    m_CurrentlyInstallingVarOfflineForceJob = null;
                    ReverseChanges();
                }
            }
        }

        /// <summary>
        /// Starts swapping the running device job for the offline one. It returns false with no
        /// side effects when either job is missing, or when VatDevice.IsPlusDevice is set and this
        /// object does not own the device job. It also returns false when the running job is not
        /// both installed and forcing, or when the offline job already is. Callers undo their table
        /// edits on false.
        /// </summary>
        internal bool ReplaceForceJob()
        {
            if (m_RunningDebugForceJob == null || m_OfflineDebugForceJob == null)
                return false;
            if (VatDevice.IsPlusDevice && !IsOwnerOfPhysicalForceJob)
            {
                return false;
            }

            //check the job states of the old and the new job
            if ((m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Installed) <= 0
                || (m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Forcing) <= 0)
            {
                //The old job has to be installed and forcing
                return false;
            }

            if ((m_OfflineDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Installed) > 0
                && (m_OfflineDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Forcing) > 0)
            {
                return false;
            }
            // With nothing left to force, the running job is removed instead.
            // JobInstallationInProgress is cleared first because Remove returns early while it is
            // set.
            if (OfflineVarValues.Count == 0)
            {
                this.JobInstallationInProgress = false;

                this.Remove();
                return true;
            }
            // m_Replacing routes the coming READ result into ConfirmReplacement. The completion of
            // the swap is signalled by that result, not by the return of Replace.
            m_Replacing = true;
            JobInstallationInProgress = false;
            m_OfflineDebugForceJob.Replace(m_RunningDebugForceJob);
            return true;
        }

        /// <summary>
        /// Compares the force job currently on the device with m_RunningDebugForceJob and returns
        /// true when they differ, clearing ownership in that case. A temporary job is created and
        /// recreated to read the device state, and its value list is compared with the running
        /// job's. Each exit after the temporary job is created disposes it.
        /// </summary>
        internal bool CheckIfForceJobChanged()
        {

            DebugExternal.IDebugModifyJob forceJob;
            bool hasValue, isIdle;
            // When no installed force job is found on the device, this counts as a change and
            // ownership is lost.
            bool found = VatDevice.IsJobRunning(DebugExternal.JobType.INSTALLED_FORCE_JOB, out hasValue, out isIdle );
            if(!found)
            {
                IsOwnerOfPhysicalForceJob = false;
                return true;
            }

            //if at this point in time it could not be determined, if a force job is running
            //(like it is the case when the varforcetable file is no longer valid), this method returns
            // true to signalize that a change to the job occured and so updates all flags in the log

            forceJob = DebugDevice.CreateJob(DebugExternal.JobType.INSTALLED_FORCE_JOB) as DebugExternal.IDebugModifyJob;
            if (forceJob == null)
            {
                return false;
            }
            // Recreate fills the temporary job from the device, so its value list holds the values
            // currently forced there.
            forceJob.Recreate();


            DebugExternal.IDebugValueList newValues = forceJob.GetValueList();

            if(newValues == null)
            {
                forceJob.Dispose();
                this.IsOwnerOfPhysicalForceJob = false;
                return true;
            }

            // The device holds values while this object has no running job, which counts as a
            // change. The values and data addresses of the temporary job are disposed before
            // returning.
            if (m_RunningDebugForceJob == null && newValues.GetSize() > 0)
            {
                DebugExternal.IDebugValueList newList = forceJob.GetValueList();
                newList.SetToFirst();
                DebugExternal.IDebugValue value = newList.GetNext();
                while (value != null)
                {
                    value.DataAddress.Dispose();
                    value.Dispose();

                    value = newList.GetNext();
                }
                newValues.Dispose();
                forceJob.Dispose();
                this.IsOwnerOfPhysicalForceJob = false;
                return true;
            }
            // Neither side holds any values, so nothing has changed.
            if (m_RunningDebugForceJob == null)
            {
                newValues.Dispose();
                forceJob.Dispose();
                return false;
            }
            DebugExternal.IDebugValueList oldValues = m_RunningDebugForceJob.GetValueList();

            //check if any differences could be found - first
            if (oldValues.GetSize() != newValues.GetSize())
            {
                DebugExternal.IDebugValueList newList = forceJob.GetValueList();
                newList.SetToFirst();
                DebugExternal.IDebugValue value = newList.GetNext();
                while (value != null)
                {
                    value.DataAddress.Dispose();
                    value.Dispose();

                    value = newList.GetNext();
                }
                newValues.Dispose();
                forceJob.Dispose();
                this.IsOwnerOfPhysicalForceJob = false;
                return true;
            }

            // Each device value is searched for among the running job's values, and the inner loop
            // breaks on a complete address overlap with equal raw bytes. An overlap with different
            // bytes, or reaching the end of the running list without a match, ends the check with
            // true. Example: the device holds A=1 and B=2 and the running job A=1 and B=3; A
            // matches, then B overlaps with unequal bytes, so true is returned.
            newValues.SetToFirst();
            DebugExternal.IDebugValue newValue = newValues.GetNext();
            while (newValue != null)
            {
                oldValues.SetToFirst();
                DebugExternal.IDebugValue oldValue = oldValues.GetNext();
                while (oldValue != null)
                {
                    if (newValue.DataAddress.Overlap(oldValue.DataAddress) == DebugExternal.AddressCollision.COMPLETE)
                    {
                        if (
                            VatUtilities.ArrayEquals(newValue.RawValueByteBuffer,oldValue.RawValueByteBuffer)
                            )
                        {
                            break;
                        }

                        DebugExternal.IDebugValueList newList = forceJob.GetValueList();
                        newList.SetToFirst();
                        DebugExternal.IDebugValue value = newList.GetNext();
                        while (value != null)
                        {
                            value.DataAddress.Dispose();
                            value.Dispose();

                            value = newList.GetNext();
                        }

                        newValues.Dispose();
                        forceJob.Dispose();
                        this.IsOwnerOfPhysicalForceJob = false;
                        return true;
                    }

                    oldValue = oldValues.GetNext();
                    if (oldValue == null)
                    {
                        DebugExternal.IDebugValueList newList = forceJob.GetValueList();
                        newList.SetToFirst();
                        DebugExternal.IDebugValue value = newList.GetNext();
                        while (value != null)
                        {
                            value.DataAddress.Dispose();
                            value.Dispose();

                            value = newList.GetNext();
                        }
                        newValues.Dispose();
                        forceJob.Dispose();
                        this.IsOwnerOfPhysicalForceJob = false;
                        return true;
                    }
                }
                newValue = newValues.GetNext();
            }
            //dispose the debugvalues
            DebugExternal.IDebugValueList debugValueList = forceJob.GetValueList();
            debugValueList.SetToFirst();
            DebugExternal.IDebugValue test = debugValueList.GetNext();
            while (test != null)
            {
                test.DataAddress.Dispose();
                test.Dispose();

                test = debugValueList.GetNext();
            }
            newValues.Dispose();
            forceJob.Dispose();
            return false;
        }

        /// <summary>
        /// Builds a new debug job of the same type that holds copies of every offline force value.
        /// offlineValueList maps each line's force value to its copied debug value. On the first
        /// failed append the caller gets an exception instead of a partial copy.
        /// </summary>
        public DebugExternal.IDebugModifyJob GetCopyOfOfflineDebugForceJob(out Dictionary<IVarValue, DebugExternal.IDebugValue> offlineValueList)
        {
            //This method may fail, if an addition to a jobvalue for a certain device AS variant were created, that cannot be appended to the debug job with
            //a valid replacement value at the same time, because this may lead to a collision within the job.
            offlineValueList = new Dictionary<IVarValue, DebugExternal.IDebugValue>();

            DebugExternal.IDebugModifyJob copyOfflineDebugJob = DebugDevice.CreateJob(
                VarJobBase.GetDebugJobType(VarJobType)) as DebugExternal.IDebugModifyJob;

            for (int i = 0; i < OfflineVarValues.Count; i++)
            {
                DebugExternal.IDebugDataAddress address = (OfflineVarValues[i].Address as VarAddress).DebugDataAddress;

                VarLine origLine = OfflineVarValues[i] as VarLine;
                DebugExternal.IDebugValue value = origLine.ForceValue.GetCopyOfDebugUserValue();

                DebugExternal.ModifyCollision[] collisions;
                DebugExternal.AppendJobResult result = copyOfflineDebugJob.Append(address, value, out collisions);

                // A non-null collision array counts as failure even when it is empty. The current
                // copy, every copy made so far and the new job are disposed before the exception
                // names the index and operand.
                if (result != DebugExternal.AppendJobResult.SUCCESS || collisions != null)
                {
                    //this error means that a value attached to this job may work on the original job - but not on the copy of it.
                    //it also means the values are not uptodate regarding the current target
                    if (value != null)
                    {
                        value.Dispose();
                    }
                    foreach (DebugExternal.IDebugValue copiedValue in offlineValueList.Values)
                    {
                        copiedValue.Dispose();
                    }
                    offlineValueList.Clear();
                    copyOfflineDebugJob.Dispose();
                    throw new VatServiceInvalidOperationException("Cannot create copy of OfflineDebugForceJob as values at index "
                            + i.ToString()+ " cannot be append to the DebugJob. Append job result: "+result.ToString() + ", Operand: "
							+(origLine.Address as VarAddress).Operand.Display() + "("
							+(origLine.Address as VarAddress).Operand.AbsDispString+"), "
                            + "Number of operands to append:" + OfflineVarValues.Count.ToString() + "");
                }

                // Keyed by the line's force value, so the caller can map each table value to its
                // debug copy.
                offlineValueList.Add(OfflineVarValues[i].ForceValue, value);
            }
            return copyOfflineDebugJob;
        }

        /// <summary>
        /// Refreshes the fit-for-job status of every table that holds a table-level offline force
        /// job, except this job's own Table, passing online through unchanged.
        /// </summary>
        internal void UpdateFitForJobStatusInReferencedTables(bool online)
        {
            if (m_VarOfflineForceJobs != null && m_VarOfflineForceJobs.Count > 0)
            {
                foreach(KeyValuePair<IVarTable, IVarOfflineForceJobInternal> forceJob in m_VarOfflineForceJobs)
                {
                    VarTable table = forceJob.Key as VarTable;
                    if(table != null && table != Table)
                    {
                        table.UpdateFitForJobStatus(online);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the object to the no-job state. Flags are reset, ownership is lost, both debug
        /// jobs are disposed and the offline value set is emptied. m_OfflineDebugForceJob stays
        /// null, so Append creates it again on demand. JobInstallationInProgress and
        /// JobRemovingInProgess are not touched; callers reset them afterwards.
        /// </summary>
        internal void CleanUpForceJob()
        {
            if (m_CurrentlyInstallingVarOfflineForceJob != null)
            {
                m_CurrentlyInstallingVarOfflineForceJob = null;
            }
            FirstRunFinished = false;
            IsJobRunning = false;
            IsJobRemoved = true;

            m_IsRecreatedForceJob = false;
            m_Replacing = false;
            this.IsOwnerOfPhysicalForceJob = false;
            CleanValueList();
            if (m_RunningDebugForceJob != null)
            {
                m_RunningDebugForceJob.Dispose();
                m_RunningDebugForceJob = null;
            }

            if (m_OfflineDebugForceJob != null)
            {
                m_OfflineDebugForceJob.Dispose();
                m_OfflineDebugForceJob = null;
            }

            if (OfflineVarValues != null)
            {
                if (OfflineVarValues.Count > 0)
                {
                    OfflineVarValues.Clear();
                }
            }
        
        }

        /// <summary>
        /// Forces a single line outside the table-level flow. With no running job, the line is
        /// copied into Table and the job is installed. With a running job, a line whose address is
        /// not yet forced is copied in. A line whose address is already forced instead overwrites
        /// the force value of the table line forcing it, after the old value is saved. Returns
        /// false when busy, for a null line, or when no replacement could start.
        /// </summary>
        internal bool ForceLine(VarLine line, JobResultHandler jobResultAsync)
        {
            if(JobInstallationInProgress || JobRemovingInProgess)
            {
                return false;
            }
            if(line == null)
            {
                return false;
            }

            JobInstallationInProgress = true;

            if(!IsJobRunning) //Install the job - there is no job running
            {
                // A failed copy in this branch throws, while the running-job branch returns false.
                // In both cases JobInstallationInProgress is cleared first so that later calls are
                // not blocked.
                m_AddedVarLines = new List<IVarLine>(1);
                IVarLine copyOfLine = Table.AppendCopyOfVarLine(line, true);
                if(copyOfLine == null)
                {
                    m_AddedVarLines = null;
                    JobInstallationInProgress = false;
                    throw new VatServiceException("Unexpected Error. Could not add the line to the ForceTable.");
                }
                m_AddedVarLines.Add(copyOfLine);
            }
            else //Replace the job or install it anew
            {
                IVarAddressInternal varAddress = line.Address;
                if(!varAddress.IsForced)
                {
                    //Add new line as there is no conflict
                    m_AddedVarLines = new List<IVarLine>(1);
                    IVarLine copyOfLine = Table.AppendCopyOfVarLine(line, true);
                    if(copyOfLine == null)
                    {
                        JobInstallationInProgress = false;
                        return false;
                    }
                    m_AddedVarLines.Add(copyOfLine);
                }
                else
                {
                    m_ChangedVarLines = new Dictionary<IVarLine, OldAttributes>(1);
                    // If the two lines are not linked yet, the running value list is searched for
                    // a line whose address overlaps completely. The lines are then linked to each
                    // other, and any older partner of the forcing line is unlinked.
                    if(line.ReferencedLine == null)
                    {
                        VarLine conflictingLine = FindForcingLine(line);
                        if(conflictingLine != null)
                        {
                            //create references
                            if((conflictingLine.ReferencedLine as VarLine) != null)
                            {
                                (conflictingLine.ReferencedLine as VarLine).ReferencedLine = null; //don't need this anymore, since the values are no longer conflicting
                            }
                            conflictingLine.ReferencedLine = line;
                            line.ReferencedLine = conflictingLine;
                        }
                    }
                    OldAttributes changedAttributes = new OldAttributes();
                    VarLine referencedLine = (VarLine)line.ReferencedLine;
                    // Without a partner there is no value to change, so the call gives up before
                    // touching the table.
                    if (referencedLine == null)
                    {
                        m_ChangedVarLines = null;
                        JobInstallationInProgress = false;
                        return false;
                    }
                    VarValue valueToChangeOnJob = (VarValue)referencedLine.ForceValue;

                    changedAttributes.ForceCheckedStatus = valueToChangeOnJob.Checked;
                    changedAttributes.ForceValue = valueToChangeOnJob.Constant;
                    // The forcing line takes the requested line's constant, built through
                    // Table.IdentAccess and set without parsing. Its checked state is left as it
                    // was.
                    valueToChangeOnJob.SetConstantWithoutParsing((IConstant)Table.IdentAccess.CreateIdent(
							line.ForceValue.Constant, null));

                    m_ChangedVarLines.Add(referencedLine, changedAttributes);
                }
            }
            // The callback is stored only after the table edits succeed, and cleared again if the
            // replacement cannot start, so it is kept only for a call whose device request was
            // made.
            this.m_ExternalJobResultHandler = jobResultAsync;

            if (!IsJobRunning)
            {
                Install();
            }
            else
            {
                if (!ReplaceForceJob())
                {
                    ReverseChanges();
                    this.m_ExternalJobResultHandler = null;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Stops forcing one line while a job runs. The force-table line that forces the same
        /// address has its force value unchecked, and then the device job is replaced. It returns
        /// false when no job runs or no forcing line is found. A replacement that cannot start is
        /// rolled back through ReverseChanges.
        /// </summary>
        internal bool RemoveLine(IVarLine line, JobResultHandler jobResultAsync)
        {
            if(JobInstallationInProgress || JobRemovingInProgess)
            {
                return false;
            }
            if(line == null)
            {
                return false;
            }
            // Set before the checks and cleared on each early return, so other entry points are
            // refused while this call runs.
            JobInstallationInProgress = true;

            if(!IsJobRunning)
            {
                JobInstallationInProgress = false;
                return false;
            }
            m_ChangedVarLines = new Dictionary<IVarLine, OldAttributes>(1);
            if(((VarLine) line).ReferencedLine == null)
            {
                VarLine conflictingLine = FindForcingLine((VarLine) line);
                if(conflictingLine == null)
                {
                    JobInstallationInProgress = false;
                    return false;
                }
                //create references
                if((conflictingLine.ReferencedLine as VarLine) != null)
                {
                    (conflictingLine.ReferencedLine as VarLine).ReferencedLine = null; //don't need this anymore, since the values are no longer conflicting
                }
                conflictingLine.ReferencedLine = line;
                (line as VarLine).ReferencedLine = conflictingLine;
            }
            OldAttributes changedAttributes = new OldAttributes();
            VarLine referencedLine = (VarLine)((VarLine) line).ReferencedLine;
            VarValue valueToChangeOnJob = (VarValue)referencedLine.ForceValue;

            changedAttributes.ForceCheckedStatus = valueToChangeOnJob.Checked;
            changedAttributes.ForceValue = valueToChangeOnJob.Constant;
            // Only the checked flag changes; the constant is saved as well so that ReverseChanges
            // restores both.
            valueToChangeOnJob.Checked = false;

            m_ChangedVarLines.Add(referencedLine, changedAttributes);

            this.m_ExternalJobResultHandler = jobResultAsync;
            if (!ReplaceForceJob())
            {
                ReverseChanges();
                this.m_ExternalJobResultHandler = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Indicates if a given debug data address is involved in a running force job
        /// </summary>
        /// <param name="debugDataAddress">The data address to check</param>
        /// <returns>true if the dataadress appears in the running force job, false otherweise</returns>
        internal bool IsForcingDebugDataAddress(DebugExternal.IDebugDataAddress debugDataAddress)
        {
            if (debugDataAddress == null)
                return false;
            if (m_RunningDebugForceJob == null)
                return false;

            DebugExternal.IDebugValueList debugValueList = m_RunningDebugForceJob.GetValueList();
            if (debugValueList == null)
                return false;

            debugValueList.SetToFirst();
            DebugExternal.IDebugValue value = debugValueList.GetNext();
            while (value != null)
            {
                DebugExternal.IDebugDataAddress address = value.DataAddress;
                // This compares references with ==, not address overlap, so an equal address held
                // in a different object does not match.
                if (address != null && address == debugDataAddress)
                    return true;
                value = debugValueList.GetNext();
            }
            return false;
        }

        /// <summary>
        /// Indicates if a given debug value is involved in a running force job
        /// </summary>
        /// <param name="debugValue">The debug value to check</param>
        /// <returns>true if the debug value appears in the running force job, false otherweise</returns>
        internal bool IsForcingDebugValue(DebugExternal.IDebugValue debugValue)
        {
            if (debugValue == null)
                return false;
            if (m_RunningDebugForceJob == null)
                return false;

            DebugExternal.IDebugValueList debugValueList = m_RunningDebugForceJob.GetValueList();
            if (debugValueList == null)
                return false;

            debugValueList.SetToFirst();
            DebugExternal.IDebugValue value = debugValueList.GetNext();
            while (value != null)
            {
                // Also a reference comparison: only the very value object held by the running job
                // matches.
                if (value == debugValue)
                    return true;
                value = debugValueList.GetNext();
            }
            return false;
        }

        #endregion

        #region PublicMethods

        /// <summary>
        /// Starts installation of the offline job on the device; an empty offline set does nothing.
        /// The table must be the device's active force table, and any other table throws. The
        /// install is asynchronous, and its INSTALLED or ERROR result arrives in
        /// OnDebugJobResultInternal.
        /// </summary>
        public override void Install()
        {
            if (OfflineVarValues.Count == 0)
                return;

            FirstRunFinished = false;
            if (Table != VatDevice.GetActiveForceTable())
            {
                throw new VatServiceException("Error installing the job for "
                    + VarJobType.ToString() + " of the VarTable "
                    + Table.Name + " on the VatDevice "
                    + VatDevice.DeviceString + ". There is already an active force job running on the device. The current force table is "
                    + VatDevice.GetActiveForceTable().Name + ".");
            }

            // The installing state and flags are set before the device call, so the result handler
            // finds JobInstallationInProgress set when the INSTALLED result arrives.
            if (m_OfflineDebugForceJob != null && OfflineVarValues.Count > 0)
            {
                ApplyJobStateInstalling();
                JobInstallationInProgress = true;
                IsJobRemoved = false;
                m_OfflineDebugForceJob.Install();
            }
        }

        public override void Start()
        {
        }

        public override void Stop()
        {
        }

        /// <summary>
        /// Starts removal of the running device job. When VatDevice.IsPlusDevice is set and this
        /// object does not own the job, nothing is sent to the device. Instead, a synthetic ERROR
        /// result runs through OnDebugJobResult and ends the removal on the error path.
        /// </summary>
        public override void Remove()
        {
            if (JobInstallationInProgress || JobRemovingInProgess)
                return;

            if (VatDevice.IsPlusDevice && !IsOwnerOfPhysicalForceJob)
            {
                ApplyJobStateDeleting();

                JobRemovingInProgess = true;

                DebugExternal.JobResultArgs eventArgs = new DebugExternal.JobResultArgs();
                eventArgs.Result = DebugExternal.JobResult.ERROR;
                OnDebugJobResult(m_RunningDebugForceJob, eventArgs);
                return;
            }
            

            if (m_RunningDebugForceJob != null)
            {
                if ((m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Installed) > 0)
                {
                    ApplyJobStateDeleting();

                    JobRemovingInProgess = true;

                    // Before removing, the device job is compared with the running one. If it
                    // differs, an ERROR carrying the logged feedback message
                    // BL_DEBUG_FORCE_REMOVE_OCCUPIED is raised instead of removing the job.
                    if(CheckIfForceJobChanged())
                    {
                        DebugExternal.JobResultArgs eventArgs = new DebugExternal.JobResultArgs();
                        eventArgs.ErrorMessage = (Table as IVarTableInternal).Service.FeedbackService.DefaultContext.Log("FeedbackBlocklogic", "BL_DEBUG_FORCE_REMOVE_OCCUPIED", Siemens.Automation.CommonServices.DisplayStrategy.Auto);
                        eventArgs.Result = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobResult.ERROR;

                        OnDebugJobResult(m_RunningDebugForceJob, eventArgs);
                        return;
                    }
                    // Only here is the device asked to remove the job; its REMOVED result then
                    // reaches OnDebugResultRemoveType.
                    m_RunningDebugForceJob.Remove();
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// When the device goes offline, a job in any active state is torn down locally instead of
        /// waiting for a device result. A REMOVED result goes to clients and to a stored callback,
        /// and every pending flag and edit record is reset. Edit records are dropped without
        /// ReverseChanges, so changed and added table lines stay as they are.
        /// </summary>
        internal override void UpdateWhenGoneOffline()
        {
            // The four states are read before CleanUpForceJob resets IsJobRunning and m_Replacing.
            bool jobRunning = IsJobRunning;
            bool jobInstalling = JobInstallationInProgress;
            bool jobReplacing = IsReplacing;
            bool jobRemoving = IsRemoving;
            if (jobRunning || jobInstalling || jobReplacing || jobRemoving)
            {
                CleanUpForceJob();
                DebugExternal.JobResultArgs args = new DebugExternal.JobResultArgs();
                args.Result = DebugExternal.JobResult.REMOVED;
                FireClientNotification(args);
                if (this.m_ExternalJobResultHandler != null)
                {
                    this.m_ExternalJobResultHandler(this, args);
                    this.m_ExternalJobResultHandler = null;
                }
                if (OldLineList != null && OldLineList.Count > 0)
                {
                    OldLineList.Clear();
                }
                RebuildVarOfflineForceJobs();
                JobInstallationInProgress = false;
                JobRemovingInProgess = false;
                IsJobRemoved = false;
                m_AddedVarLines = null;
                m_ChangedVarLines = null;
            }
        }

        /// <summary>
        /// Replaces the offline debug job with a fresh one and appends every offline value's debug
        /// data address and value to it again. Any append that does not succeed, or that returns a
        /// non-empty collision list, throws. If no offline job exists, only the table-level jobs
        /// are rebuilt.
        /// </summary>
        internal override void RebuildOfflineJobInOnlineMode()
        {
            if (m_OfflineDebugForceJob != null)
            {

                m_OfflineDebugForceJob.JobResultAsync -= this.DebugJobResultAsync;
                m_OfflineDebugForceJob.Dispose();
                m_OfflineDebugForceJob = null;
                CreateOfflineDebugForceJob();

                if (m_OfflineDebugForceJob == null)
                {
                    throw new VatServiceException("Could not create offline debug force job.");
                }

                if (OfflineVarValues != null && OfflineVarValues.Count > 0)
                {
                    for (int i = 0; i < OfflineVarValues.Count; i++)
                    {
                        DebugExternal.IDebugDataAddress address = (OfflineVarValues[i].Address as VarAddress).DebugDataAddress;
                        DebugExternal.IDebugValue value = OfflineVarValues[i].ForceValue.GetDebugValue(false);

                        DebugExternal.ModifyCollision[] collisions;
                        if (m_OfflineDebugForceJob.Append(
                                address, value, out collisions) != DebugExternal.AppendJobResult.SUCCESS 
                                || (collisions != null && collisions.Length > 0))
                        {
                            throw new System.InvalidOperationException("Rebuilding the OfflineForceJob in online mode failed.");
                        }
                    }
                }
            }

            // Each table's fit-for-job status is updated before its offline job is rebuilt for
            // online mode.
            if (m_VarOfflineForceJobs != null && m_VarOfflineForceJobs.Count > 0)
            {
                foreach (KeyValuePair<IVarTable, IVarOfflineForceJobInternal> forceJob in m_VarOfflineForceJobs)
                {
                    (forceJob.Key as VarTable).UpdateFitForJobStatus(true);
                    forceJob.Value.RebuildOfflineJobInOnlineMode();
                }
            }
        }

        /// <summary>
        /// Offline mode leaves this object's own debug jobs untouched; it only updates the
        /// table-level jobs, passing false as the online state.
        /// </summary>
        internal override void RebuildOfflineJobInOfflineMode()
        {
            if (m_VarOfflineForceJobs != null && m_VarOfflineForceJobs.Count > 0)
            {
                foreach (KeyValuePair<IVarTable, IVarOfflineForceJobInternal> forceJob in m_VarOfflineForceJobs)
                {
                    (forceJob.Key as VarTable).UpdateFitForJobStatus(false);
                    forceJob.Value.RebuildOfflineJobInOfflineMode();
                }
            }
        }

        /// <summary>
        /// Retries lines that were earlier kept out of the offline job because of a checked
        /// collision or the PDU size limit; the append results are not checked here. Each list is
        /// taken out of its field and the field set to null before retrying, so the loop walks a
        /// list the field no longer refers to.
        /// </summary>
        internal override void ApplyCheckedCollisionsAndPduSize()
        {
            if (VarLineListNotInJobCheckedCollision != null && VarLineListNotInJobCheckedCollision.Count > 0)
            {
                //Note: Assume that every VarLine in this list is valid for the actual target
                //If an external App is messed with it, an exception could be thrown in AppendLineToOfflineJob.

                List<IVarLine> checkedCollisionList = VarLineListNotInJobCheckedCollision;
                VarLineListNotInJobCheckedCollision = null;

                for (int i = 0; i < checkedCollisionList.Count; i++)
                    AppendLineToOfflineJob(checkedCollisionList[i]);
            }

            if (VarLineListNotInJobPduSize != null && VarLineListNotInJobPduSize.Count > 0)
            {
                //Note: Assume that every VarLine in this list is valid for the actual target
                //If an external App is messed with it, an exception could be thrown in AppendLineToOfflineJob.

                List<IVarLine> pduSizeList = VarLineListNotInJobPduSize;
                VarLineListNotInJobPduSize = null;

                for (int i = 0; i < pduSizeList.Count; i++)
                    AppendLineToOfflineJob(pduSizeList[i]);
            }
        }
        
        /// <summary>
        /// Our own handler for resulting events of job operations of DebugForceJob.
        /// On certain results, fires the reg. events of the Application.
        /// </summary>
        /// <param name="resultObject">device job object</param>
        /// <param name="debugJobResultArgs">this parameter contains the job result and additional informations about the result</param>
        protected override void OnDebugJobResultInternal(Object resultObject,
            DebugExternal.JobResultArgs debugJobResultArgs)
        {
            DebugExternal.IDebugModifyJob broadcastDebugJob = resultObject as DebugExternal.IDebugModifyJob;
            if (broadcastDebugJob != null)
            {
                // While replacing or removing, an ERROR result leaves the base job state
                // untouched, so the state reached before the failed request stays in place. Every
                // other result updates it.
                if ((IsReplacing && debugJobResultArgs.Result == DebugExternal.JobResult.ERROR))
                {
                }
                else if((IsRemoving && debugJobResultArgs.Result == DebugExternal.JobResult.ERROR))
                {
                }
                else
                {
                    UpdateJobState(debugJobResultArgs.Result);
                }
                
                // CheckStateAndJobResult can end the handling here. Results whose sender is not a
                // modify job skip both steps and go straight to the dispatch.
                if (!CheckStateAndJobResult(debugJobResultArgs.Result, broadcastDebugJob))
                {
                    return;
                }
            }

            // READ, INSTALLED, REMOVED and ERROR each have a handler; other results are not
            // handled.
            switch (debugJobResultArgs.Result)
            {
                case DebugExternal.JobResult.READ:
                    {
                        this.OnDebugJobResultReadType(debugJobResultArgs);
                        break;
                    }
                case DebugExternal.JobResult.INSTALLED:
                    {
                        OnDebugJobResultInstalledType(debugJobResultArgs);
                        break;
                    }
                case DebugExternal.JobResult.REMOVED:
                    {
                        OnDebugResultRemoveType(debugJobResultArgs);
                        break;
                    }
                case DebugExternal.JobResult.ERROR:
                    {
                        this.OnDebugResultErrorType(debugJobResultArgs);
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles values read from the device job in three cases. During a recreate, the running
        /// job's values are merged into the table, and ownership is taken only if the job has
        /// values, is installed and has no error. During a replacement, the READ confirms the swap.
        /// Otherwise, a READ after the first run that reports no changes is dropped, so clients are
        /// not notified on every cycle.
        /// </summary>
        private void OnDebugJobResultReadType(DebugExternal.JobResultArgs debugJobResultArgs)
        {
            if (VatDevice.IsAlreadyReCreatingForceJob)
            {
                if (m_RunningDebugForceJob != null)
                {
                    if ((m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Values) > 0
                        && (m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Installed) > 0
                        && (m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Error) == 0) 
                    { 
                        //set state of force job so that it can be read: if the force job is erroned because or tried to be installed by another force table - you may not read any value.
                        IsOwnerOfPhysicalForceJob = true;
                    }
                    else
                    {
                        IsOwnerOfPhysicalForceJob = false;
                    }
                    m_IsRecreatedForceJob = true;
                    // The merge appends lines to the offline job, which sets IsModified, so
                    // IsModified is cleared after it.
                    MergeDebugValuesIntoForceTable();
                    this.IsModified = false;
                    IsJobRemoved = false;
                    IsJobRunning = true;
                    RebuildVarOfflineForceJobs();
                    FireClientNotification(debugJobResultArgs);
                    if (this.m_ExternalJobResultHandler != null)
                    {
                        this.m_ExternalJobResultHandler(this, debugJobResultArgs);
                        this.m_ExternalJobResultHandler = null;
                    }
                    if (!FirstRunFinished)
                    {
                        FirstRunFinished = true;
                    }
                    if (m_Replacing)
                    {
                        m_Replacing = false;
                        m_IsReplaced = false;
                    }
                    RebuildVarOfflineForceJobs();
                    this.JobInstallationInProgress = false;
                    VatDevice.IsAlreadyReCreatingForceJob = false;
                    return;
                }
                else
                {
                    // With no running job to read from, the recreate flag is cleared and handling
                    // goes on as an ordinary read.
                    VatDevice.IsAlreadyReCreatingForceJob = false;
                }
            }
            else if (m_Replacing)
            {
                IsOwnerOfPhysicalForceJob = true;
                // ConfirmReplacement promotes the offline job. The table-level job that supplied
                // the edits is then cleaned up, and the edit records are dropped because they no
                // longer need reversing.
                ConfirmReplacement();
                if (m_CurrentlyInstallingVarOfflineForceJob != null)
                {
                    m_CurrentlyInstallingVarOfflineForceJob.CleanUpAfterInstallation();
                    m_CurrentlyInstallingVarOfflineForceJob = null; //Remove the link after the replacement was confirmed
                }
                m_AddedVarLines = null;
                m_ChangedVarLines = null;
            }
            else
            {
                // Example: on a later cyclic read with DebugChanges.NONE while FirstRunFinished is
                // set, nothing is fired. The first read after installation notifies because the
                // INSTALLED handler cleared FirstRunFinished.
                if (FirstRunFinished && debugJobResultArgs.Changes == DebugExternal.DebugChanges.NONE)
                {
                    return;
                }
            }

            // Clients are notified first, then the callback stored by ForceLine or RemoveLine. The
            // callback is cleared so that later reads do not call it again.
            FireClientNotification(debugJobResultArgs);
            if (this.m_ExternalJobResultHandler != null)
            {
                this.m_ExternalJobResultHandler(this, debugJobResultArgs);
                this.m_ExternalJobResultHandler = null;
            }
            if (!FirstRunFinished)
            {
                FirstRunFinished = true;
            }
			if (m_Replacing)
			{
				m_Replacing = false;
				m_IsReplaced = false;
			}
            RebuildVarOfflineForceJobs();
            this.JobInstallationInProgress = false;
        }
        
        /// <summary>
        /// Specific handling of installed force jobs.
        /// </summary>
        private void OnDebugJobResultInstalledType(DebugExternal.JobResultArgs debugJobResultArgs)
        {
            // Confirms a fresh installation. If this object started it, ownership is taken and
            // ConfirmInstallation promotes the offline job to running.
            if (JobInstallationInProgress)
            {
                IsOwnerOfPhysicalForceJob = true;
                ConfirmInstallation();
            }
            // The table-level job that supplied the edits is told to clean up. Without one, as
            // after ForceLine, ownership is taken anyway. The edit records are dropped in both
            // cases.
            if (m_CurrentlyInstallingVarOfflineForceJob != null)
            {
                m_CurrentlyInstallingVarOfflineForceJob.CleanUpAfterInstallation();
                m_CurrentlyInstallingVarOfflineForceJob = null;
                m_AddedVarLines = null;
                m_ChangedVarLines = null;
            }
            else
            {
                IsOwnerOfPhysicalForceJob = true;
                m_AddedVarLines = null;
                m_ChangedVarLines = null;
            }
            this.IsModified = false;
            m_IsRecreatedForceJob = false;
            IsJobRunning = true;
            IsJobRemoved = false;
            // FirstRunFinished is cleared so that the first READ after installation notifies
            // clients.
            FirstRunFinished = false;

            FireClientNotification(debugJobResultArgs);
            // The stored callback is called here without being cleared, so it is still set when
            // the first READ result arrives and is called and cleared there.
            if (this.m_ExternalJobResultHandler != null)
            {
                this.m_ExternalJobResultHandler(this, debugJobResultArgs);
            }
        }

        /// <summary>
        /// Called after the remove job succeed.
        /// </summary>
        private void OnDebugResultRemoveType(DebugExternal.JobResultArgs debugJobResultArgs)
        {
            // CleanUpForceJob runs before anyone is notified, so handlers already see the no-job
            // state. The lines of the previous job in OldLineList are then forgotten and the
            // table-level jobs rebuilt.
            CleanUpForceJob();

            FireClientNotification(debugJobResultArgs);
            if (this.m_ExternalJobResultHandler != null)
            {
                this.m_ExternalJobResultHandler(this, debugJobResultArgs);
                this.m_ExternalJobResultHandler = null;
            }
            if (OldLineList != null && OldLineList.Count > 0)
            {
                OldLineList.Clear();
            }
            RebuildVarOfflineForceJobs();
            JobInstallationInProgress = false;
            JobRemovingInProgess = false;
        }

        /// <summary>
        /// Specific handling for erroned jobs.
        /// </summary>
        private void OnDebugResultErrorType(DebugExternal.JobResultArgs debugJobResultArgs)
        {
            // Handles an ERROR in tiers. Certain feedback message ids reverse the table edits and
            // clear the pending flags, while the running job stays. During a recreate, an occupied
            // device job is adopted with its values merged but without ownership. An occupied
            // running job outside a recreate keeps running unowned once the edits are reversed.
            // Any other error tears the job down.
            if (debugJobResultArgs.ErrorMessage != null
                && debugJobResultArgs.ErrorMessage.Id != null
                && debugJobResultArgs.ErrorMessage.Id.MessageId != null
                && debugJobResultArgs.ErrorMessage.Id.ServiceId != null)
            {
                // The service id and one of the three named message ids are compared
                // case-insensitively. The numeric pair is compared exactly, as strings.
                if ((debugJobResultArgs.ErrorMessage.Id.ServiceId.Equals("feedbackblocklogic",
                                                                          StringComparison.InvariantCultureIgnoreCase)
                     && debugJobResultArgs.ErrorMessage.Id.MessageId.Equals(
                         "BL_CANNOT_LEGITIMATE", StringComparison.InvariantCultureIgnoreCase))
                    || (
                           (debugJobResultArgs.ErrorMessage.Id.ServiceId.Equals("FeedbackBlocklogic",
                                                                                StringComparison.InvariantCultureIgnoreCase)
                            &&
                            debugJobResultArgs.ErrorMessage.Id.MessageId.Equals("BL_DEBUG_TRY_AGAIN",
                                                                                StringComparison.InvariantCultureIgnoreCase))
                        ) ||
                       (
                           debugJobResultArgs.ErrorMessage.Id.ServiceId.Equals("FeedbackBlocklogic",
                                                                               StringComparison.InvariantCultureIgnoreCase)
                           && debugJobResultArgs.ErrorMessage.Id.MessageId.Equals("BL_STORE_INACTIVE",
                                                                                  StringComparison.InvariantCultureIgnoreCase)
                           || (debugJobResultArgs.ErrorMessage.Id.ServiceId == "140" && debugJobResultArgs.ErrorMessage.Id.MessageId == "53409")
                       )
                   )
                {
                    //Could not legitimate with max job id ot ...
                    ReverseChanges();
                    FireClientNotification(debugJobResultArgs);
                    if (this.m_ExternalJobResultHandler != null)
                    {
                        this.m_ExternalJobResultHandler(this, debugJobResultArgs);
                        this.m_ExternalJobResultHandler = null;
                    }
                    JobInstallationInProgress = false;
                    JobRemovingInProgess = false;
                    return;
                }
            }
            // Applies only when no installation is pending, a recreate is under way and a running
            // job exists.
            if (!JobInstallationInProgress && VatDevice.IsAlreadyReCreatingForceJob && m_RunningDebugForceJob != null)
            {
                if (IsRunningDebugForceJobOccupied(debugJobResultArgs))
                {
                    IsOwnerOfPhysicalForceJob = false;
                    this.m_IsRecreatedForceJob = true;
                    MergeDebugValuesIntoForceTable();
                    this.IsModified = false;
                    IsJobRemoved = false;
                    IsJobRunning = true;
                    VatDevice.IsAlreadyReCreatingForceJob = false;
                    FireClientNotification(debugJobResultArgs);
                    if (this.m_ExternalJobResultHandler != null)
                    {
                        this.m_ExternalJobResultHandler(this, debugJobResultArgs);
                        this.m_ExternalJobResultHandler = null;
                    }
                    if (!FirstRunFinished)
                    {
                        FirstRunFinished = true;
                    }
                    if (m_Replacing)
                    {
                        this.m_Replacing = false;
                        this.m_IsReplaced = false;
                    }
                    JobInstallationInProgress = false;
                    return;
                }
            }
            // Outside a recreate, an occupied running job is kept as running but unowned. The
            // table edits are reversed first, so the table matches the job that is still on the
            // device.
            if (m_RunningDebugForceJob != null && IsRunningDebugForceJobOccupied(debugJobResultArgs))
            {
                ReverseChanges();

                IsOwnerOfPhysicalForceJob = false;
                IsModified = false;
                IsJobRemoved = false;
                IsJobRunning = true;
                JobRemovingInProgess = false;

                JobInstallationInProgress = false;
                RebuildVarOfflineForceJobs();
                VatDevice.IsAlreadyReCreatingForceJob = false;
                FireClientNotification(debugJobResultArgs);
                if (this.m_ExternalJobResultHandler != null)
                {
                    this.m_ExternalJobResultHandler(this, debugJobResultArgs);
                    this.m_ExternalJobResultHandler = null;
                }
                if (!FirstRunFinished)
                {
                    FirstRunFinished = true;
                }
                if (m_Replacing)
                {
                    this.m_Replacing = false;
                    this.m_IsReplaced = false;
                }
                JobInstallationInProgress = false;
                return;
            }

            // Fallback for all other errors. Edits are undone before CleanUpForceJob disposes both
            // jobs; then clients and the callback are notified and the remaining flags cleared.
            ReverseChanges();
            CleanUpForceJob();
            FireClientNotification(debugJobResultArgs);
            if (this.m_ExternalJobResultHandler != null)
            {
                this.m_ExternalJobResultHandler(this, debugJobResultArgs);
                this.m_ExternalJobResultHandler = null;
            }
            if (OldLineList != null && OldLineList.Count > 0)
            {
                OldLineList.Clear();
            }
            RebuildVarOfflineForceJobs();
            JobInstallationInProgress = false;

            JobRemovingInProgess = false;
        }

        /// <summary>
        /// Reports the running job as occupied when its state has Values, Installed and Error set
        /// together. Failing that, any child message of the error that carries one of four fixed
        /// message numbers makes the result true. Without a running job the result is false;
        /// without error arguments only the state check applies.
        /// </summary>
        private bool IsRunningDebugForceJobOccupied(DebugExternal.JobResultArgs debugJobResultArgs)
        {
            bool andIt = true;
            if (m_RunningDebugForceJob == null)
                return false;
            if ((m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Values) > 0
                && (m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Installed) > 0
                && (m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Error) > 0)
            {
                return true;
            }

            if (debugJobResultArgs == null)
                return false;
            if (debugJobResultArgs.ErrorMessage == null)
                return false;

            bool result = false;
            if (debugJobResultArgs.ErrorMessage.ChildrenMessage != null
                && debugJobResultArgs.ErrorMessage.ChildrenMessage.Count > 0)
            {
                foreach (IMessageCell service in debugJobResultArgs.ErrorMessage.ChildrenMessage)
                {
                    var messageNumber = service.MessageNumber;
                    if (messageNumber == 53412 // Ungültiger Verwender oder Quelle
                        || messageNumber == 53415 // Verwender existiert nicht mehr
                        || messageNumber == 53416 // Verwender hat seine ID gewechselt
                        || messageNumber == 53422) // Steuerung in falschem Betriebszustand
                        result |= andIt;
                }
            }

            return result;
        }


        /// <summary>
        /// Refresh the offline value list values using the values and addresses delivered by the debug force job.
        /// </summary>
        internal void MergeDebugValuesIntoForceTable()
        {
            // The table is made writable only for the merge. The finally block sets IsReadOnly to
            // true even if line creation throws, so the table is read-only afterwards whatever its
            // state was before.
            this.Table.IsReadOnly = false;
            try
            {
                CleanValueList();

                DebugExternal.IDebugValueList newForceValues = m_RunningDebugForceJob.GetValueList();
                if (newForceValues == null)
                    return;

                // ValueList is rebuilt with one new table line per device value, in the order of
                // the device list.
                ValueList = new List<IVarLine>(newForceValues.GetSize());

                newForceValues.SetToFirst();
                DebugExternal.IDebugValue currentValue = newForceValues.GetNext();
                while (currentValue != null)
                {
                    IVarLine newLine = Table.NewLine();
                    if (newLine == null)
                    {
                        throw new VatServiceException("An unexpected error occured while appending the content of the DebugJob to the current VarTable. The VarLine could not be created.");
                    }

                    var ident = this.Table.IdentAccess.CreateIdent(currentValue.DataAddress.Operand, 
                        ((IVarAddressInternal)newLine.Address).XRefLocation);
                    newLine.Address.SetIdentWithoutParsing(ident);
                    // The device value's output format is set to the new line's default format
                    // before the value is bound to the line.
                    currentValue.OutputFormat = newLine.DefaultFormat;

                    var forceValue = (IVarValueInternal)newLine.ForceValue;
                    // The force value takes the device's input value and is marked checked and
                    // in-job. It is then bound to this job and to the device value itself, so the
                    // line reflects the running job.
                    forceValue.SetConstantWithoutParsing(currentValue.InputValue);
                    forceValue.SetCheckedFlagsToTrueForForceValue();
                    forceValue.IsInJob = true;

                    forceValue.AttachJob(this);

                    forceValue.SetDebugValue(currentValue);
                    
                    ValueList.Add(forceValue.Line);
                    
                    // The modify value gets the same constant but stays unchecked and outside any
                    // job, so only the force column is active.
                    var modifyValue = newLine.ModifyValue as VarValue;
                    if (modifyValue != null)
                    {
                        modifyValue.SetConstantWithoutParsing(currentValue.InputValue);
                        modifyValue.Checked = false;
                        modifyValue.IsInJob = false;
                    }

                    // Appending also puts the line into the offline job, so a later replacement
                    // starts from the device's current values.
                    AppendLineToOfflineJob(newLine);
                    AddValueToOfflineValueList(newLine);
                    currentValue = newForceValues.GetNext();
                }

                RebuildVarOfflineForceJobs();
            }
            finally
            {
                this.Table.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Moves changes done to the force table back to their old values
        /// </summary>
        private void ReverseChanges()
        {
            if (m_ChangedVarLines != null && m_ChangedVarLines.Count > 0)
            {
                foreach (KeyValuePair<IVarLine, OldAttributes> line in m_ChangedVarLines)
                {
                    // For each changed line, the Format property is switched to a fixed format
                    // while the saved constant is written back, then set back to the line's
                    // default format. The checked flag is assigned only when it differs from the
                    // saved one.
                    VarLine varLine = line.Key as VarLine;
                    OldAttributes oldValues = line.Value;
                    const Format formatAltova = Format.Altova;
                    var defaultFormat = varLine.DefaultFormat;

                    ((IPropertyAdapter)varLine.Properties["Format"]).PropertyValue = formatAltova.ToString();

                    varLine.ForceValue.SetConstantWithoutParsing(oldValues.ForceValue);
                    if (varLine.ForceValue.Checked != oldValues.ForceCheckedStatus)
                    {
                        varLine.ForceValue.Checked = oldValues.ForceCheckedStatus;
                    }


                    ((IPropertyAdapter)varLine.Properties["Format"]).PropertyValue = defaultFormat.ToString();
                }
            }
            // The added copies are deleted from Table. Both records are nulled so that a second
            // call does nothing, and the installing and replacing flags are cleared.
            m_ChangedVarLines = null;
            if (m_AddedVarLines != null && m_AddedVarLines.Count > 0)
            {
                foreach (IVarLine line in m_AddedVarLines)
                {
                    Table.DeleteLine(line);
                }
            }
            m_AddedVarLines = null;

            this.JobInstallationInProgress = false;
            m_Replacing = false;
        }


        #endregion
        #region PrivateMethods

        /// <summary>
        /// Detaches this job from each force value in ValueList, first with the first flag true and
        /// then false, and marks the values out of job. It raises the job-removed event before
        /// releasing the debug jobs and the table-level jobs. The base Dispose runs in finally even
        /// if a step throws.
        /// </summary>
        protected override void Dispose(bool cleanManagedResources)
        {
            try
            {
                if (m_AddedVarLines != null)
                {
                    m_AddedVarLines = null;
                    // Removal was done by Reverse Changes in case of an error. So no need to delete the lines again.
                }
                if (m_ChangedVarLines != null)
                {
                    m_ChangedVarLines = null;
                    // Reversing was done by Reverse Changes in case of an error. So no need to redo again.
                }


                if (ValueList != null)
                {
                    for (int i = 0, count = ValueList.Count; i < count; ++i)
                    {
                        var line = ValueList[i] as VarLine;
                        if (line != null && line.ForceValue != null)
                        {
                            line.ForceValue.DetachVarJob(true, SingleShot, false);
                            line.ForceValue.DetachVarJob(false, SingleShot, false);
                            line.ForceValue.IsInJob = false;
                        }
                    }
                }
                FireJobRemovedEvent();
                if (m_RunningDebugForceJob != null)
                {
                    m_RunningDebugForceJob = null;
                }
                if (m_OfflineDebugForceJob != null)
                {
                    m_OfflineDebugForceJob.Dispose();
                    m_OfflineDebugForceJob = null;
                }

                if (m_VarOfflineForceJobs != null)
                {
                    m_VarOfflineForceJobs.Clear();
                    m_VarOfflineForceJobs = null;
                }

                m_CurrentlyInstallingVarOfflineForceJob = null;
                m_IsRecreatedForceJob = false;
                m_Replacing = false;
                m_IsReplaced = false;
                m_IsOwnerOfPhysicalForceJob = false;
                m_ExternalJobResultHandler = null;
            }
            finally
            {
                base.Dispose(cleanManagedResources);
            }
        }

        /// <summary>
        /// Recreate the offline forcejobs for varforcetables whenever a change to the this forced table is done.
        /// </summary>
        private void RebuildVarOfflineForceJobs()
        {
            // Nothing happens when no table-level jobs exist; otherwise each one is rebuilt in the
            // dictionary's enumeration order.
            if(m_VarOfflineForceJobs == null)
            {
                return;
            }
            if(m_VarOfflineForceJobs.Count <= 0)
            {
                return;
            }
            foreach(IVarOfflineForceJobInternal o in m_VarOfflineForceJobs.Values)
            {
                o.RebuildVarOfflineForceJob();
            }
        }
        
        /// <summary>
        /// Overwrites m_OfflineDebugForceJob without disposing the previous job, so every caller
        /// shown disposes the old job or moves it to m_RunningDebugForceJob first. On success the
        /// shared result delegate is subscribed.
        /// </summary>
        private bool CreateOfflineDebugForceJob()
        {
            m_OfflineDebugForceJob = DebugDevice.CreateJob(VarJobBase.GetDebugJobType(VarJobType)) as DebugExternal.IDebugModifyJob;
            if (m_OfflineDebugForceJob == null)
            {
                return false;
            }

			m_OfflineDebugForceJob.JobResultAsync += this.DebugJobResultAsync;
            return true;
        }

        /// <summary>
        /// Appends a line's checked value to the offline debug job and returns the device result.
        /// The result is UNKNOWN when the address has no debug data address, is unfit for this job
        /// type, or when the value is missing, unchecked or has no debug value. An append result
        /// that is not handled below throws.
        /// </summary>
        private AppendJobResult AppendLineToOfflineJob(IVarLine line)
        {
            AppendJobResult appendVarResult = AppendJobResult.UNKNOWN;

            VarAddress addressLine = line.Address as VarAddress;
            if (addressLine == null || addressLine.DebugDataAddress == null)
                return appendVarResult;
            // The listed unfit reasons leave the result at UNKNOWN without touching the job; every
            // other fit status goes on to the append.
            CounterArgument fitForJobStatus = addressLine.IsFitFor(VarJobType);
            switch(fitForJobStatus)
            {
                case CounterArgument.StaticIndexPartiallyMissing:
                case CounterArgument.AddressBaseInvalid:
                case CounterArgument.AddressBaseNotOnTarget:
                case CounterArgument.StaticIndexMissing:
                case CounterArgument.StaticIndexParseError:
                case CounterArgument.StaticIndexTypeInvalid:
			    case CounterArgument.StaticIndexTypeNotMatching:
                case CounterArgument.ModifyAreaInvalidErrorNbr:
                case CounterArgument.ModifyAreaInvalidErrorText:
                case CounterArgument.ModifyAreaNotMatch:
                {
                    break;
                }
                default:
                {
                    VarValue valueLine = line.GetValue(VarJobType) as VarValue;
                    if (valueLine == null || !valueLine.Checked)
                        return appendVarResult;

                    DebugExternal.IDebugValue debugValueLine = valueLine.GetDebugValue(false);
                    if (debugValueLine == null)
                        return appendVarResult;

                    DebugExternal.ModifyCollision[] collisions;
                    appendVarResult = m_OfflineDebugForceJob.Append(addressLine.DebugDataAddress, debugValueLine, out collisions);

                    // The result is stored on the value before the switch, so failing outcomes are
                    // visible on the line as well.
                    valueLine.AppendJobResult = appendVarResult;
                    switch (appendVarResult)
                    {
                        // SUCCESS binds the value to this job. A value-limit or unusable-address
                        // result puts the line in the PDU-size list for
                        // ApplyCheckedCollisionsAndPduSize, and only the value-limit case also
                        // raises FireJobLimitationExceeded.
                        case DebugExternal.AppendJobResult.SUCCESS:
                            {
                                valueLine.AttachJob(this);
                                this.IsModified = true;
                                break;
                            }

                        case DebugExternal.AppendJobResult.JOB_VALUE_LIMIT_EXCEEDED:
                            {
                                AddLineToVarLineListNotInJobPduSize(line);
                                FireJobLimitationExceeded(line);
                                break;
                            }

                        case DebugExternal.AppendJobResult.ADDRESS_UNUSABLE:
                            {
                                AddLineToVarLineListNotInJobPduSize(line);
                                break;
                            }

                        case DebugExternal.AppendJobResult.NODEBUGJOB:
                        case DebugExternal.AppendJobResult.UNKNOWN:
                            {
                                break;
                            }

                        default:
                            {
                                StringBuilder builder = new StringBuilder();
                                builder.Append("Exception while adding the address ")
                                    .Append(addressLine);
                                builder.Append(" and value ")
                                    .Append(valueLine.JobValue);
                                builder.Append(" to the Job ")
                                    .Append(valueLine.Job.ToString())
                                    .Append(".");
                                builder.Append("The AppendJobResult " + appendVarResult.ToString() + " is not known by the VatService.");
                                throw new VatServiceException(builder.ToString());
                            }
                    }
                    break;
                }
            }

			return appendVarResult;
        }

        private void OfflineJobToRunningJob()
        {
            // Requires an offline job and no running job; otherwise it throws before changing
            // anything.
            if (m_OfflineDebugForceJob == null)
            {
                throw new VatServiceException("There is no offline debug force job available.");
            }
            if (m_RunningDebugForceJob != null)
            {
                throw new VatServiceException("There is no running debug force job available.");
            }

            // The confirmed offline job becomes the running job, and OfflineVarValues is copied
            // into ValueList. A new offline job is refilled from the same lines, each user value
            // being copied to its job value first, so the next edit starts from what is now
            // forced.
            m_RunningDebugForceJob = m_OfflineDebugForceJob;
            ValueList = new List<IVarLine>(OfflineVarValues);

            m_OfflineDebugForceJob = null;

            CreateOfflineDebugForceJob();

            for (int i = 0, count = OfflineVarValues.Count; i < count; ++i)
            {
                var varValue = (OfflineVarValues[i] as VarLine).ForceValue as VarValue;
                varValue.UserValueToJobValue();

                this.AppendLineToOfflineJob(OfflineVarValues[i]);
            }
        }

        /// <summary>
        /// Completes a replacement after the device reported it. The old running job must no longer
        /// be both installed and forcing, and the offline job must be both; either mismatch throws.
        /// </summary>
        private void ConfirmReplacement()
        {
            if ((m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Installed) > 0
                && (m_RunningDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Forcing) > 0)
            {
                throw new VatServiceException("Error when replacing the force job: the old running job has an invalid state. It should not be installed and started anymore (" + m_RunningDebugForceJob.JobState.ToString() + ").");
            }

            if ((m_OfflineDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Installed) <= 0
                || (m_OfflineDebugForceJob.JobState & DebugExternal.DeviceJobInfo.Forcing) <= 0)
            {
                throw new VatServiceException("Error when replacing the force job: the old offline job has an invalid state. It should be installed and started (" + m_OfflineDebugForceJob.JobState.ToString() + ").");
            }

            this.m_IsRecreatedForceJob = false;
            this.m_Replacing = false;

            // ValueList moves to OldLineList and is nulled, because OfflineJobToRunningJob assigns
            // a new ValueList from OfflineVarValues. Old values that are no longer checked are
            // detached from this job.
            OldLineList = new List<IVarLine>(ValueList);
            ValueList = null;

            for (int i = 0; i < OldLineList.Count; i++)
            {
                VarLine varLine = OldLineList[i] as VarLine;
                if (varLine != null && varLine.ForceValue != null)
                {
                    if (!varLine.ForceValue.Checked && !this.m_IsRecreatedForceJob)
                    {
                        varLine.ForceValue.DetachVarJob(true, this.SingleShot, false);
                    }
                }
            }

            // The old running job is disposed and nulled before promotion, because
            // OfflineJobToRunningJob throws while a running job exists.
            m_RunningDebugForceJob.Dispose();
            m_RunningDebugForceJob = null;
            FirstRunFinished = false;

            this.IsModified = false;

            this.m_IsReplaced = true;

            this.OfflineJobToRunningJob();
        }

        /// <summary>
        /// Clears the install flags and promotes the offline job. There is no old running job to
        /// dispose here, and OfflineJobToRunningJob throws if one still exists.
        /// </summary>
        private void ConfirmInstallation()
        {
            m_IsRecreatedForceJob = false;
            this.JobInstallationInProgress = false;
            this.m_IsReplaced = false;
            FirstRunFinished = false;
            this.IsModified = false;
            
            OfflineJobToRunningJob();
        }

        /// <summary>
        /// Returns the first line in ValueList whose force value's debug data address overlaps the
        /// given line's address completely; a partial overlap does not count. The result is null
        /// when ValueList is empty, when the line has no debug data address, or when nothing
        /// overlaps completely.
        /// </summary>
        private VarLine FindForcingLine(VarLine line)
        {
            if (line == null)
                return null;
            if (ValueList == null || ValueList.Count <= 0)
            {
                return null;
            }
            DebugExternal.IDebugDataAddress debugDataAddress = line.Address.DebugDataAddress;
            if (debugDataAddress == null)
            {
                return null;
            }
            var enumerator = ValueList.GetEnumerator();
            while(enumerator.MoveNext())
            {
                VarLine currentLine = enumerator.Current as VarLine;
                if (currentLine != null && currentLine.ForceValue != null && currentLine.ForceValue.GetDebugValue(true).DataAddress.Overlap(debugDataAddress)
                    == DebugExternal.AddressCollision.COMPLETE)
                {
                    return currentLine;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Snapshot of a forced line's checked state and constant, taken before an edit and used by
        /// ReverseChanges to restore both.
        /// </summary>
        private class OldAttributes
        {
            private bool m_ForceCheckedStatus = false;
            private Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant m_ForceValue = null;

            internal bool ForceCheckedStatus
            {
                get { return m_ForceCheckedStatus; }
                set { m_ForceCheckedStatus = value; }
            }

            internal Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant ForceValue
            {
                get { return m_ForceValue; }
                set { m_ForceValue = value; }
            }
        }

        #endregion

    }
}
