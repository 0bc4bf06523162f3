/*
 * Holds the shared state of a job built from a variable table: its table and device, its job type,
 * a list of offline var lines, and four lists of lines kept apart from the job under collision,
 * PDU-size, on/offline-mismatch and basic-mode-mismatch headings. Subclasses fill these lists
 * through the lazy, duplicate-free Add helpers and override the empty rebuild hooks. Job progress
 * is kept as a set of JobState flags, changed by the ApplyJobState methods and by UpdateJobState
 * when a JobResult arrives. A limitation event is raised at most once per arming of
 * FireJobLimitation. Dispose empties and drops every list and puts the state to Undefined.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.VatService;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.PLValueSnapshot;
using Siemens.Welrator.PlcLanguages.Symbols.Symbol;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.S7DOS;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device.S7DOS;
using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
    /// <summary>
    /// This are the bassic settings for a VAR-JOB
    /// </summary>
    abstract class VarJobBase : IVarJobBase, IDisposable
    {
        /// <summary>
        /// Required at construction and only set back to null by Dispose.
        /// </summary>
        private IVarTableInternal m_VarTable;
        private IVatDeviceInternal m_VatDevice;

        /// <summary>
        /// Set in the constructor; subclasses may change it through the protected VarJobType
        /// setter.
        /// </summary>
        private VatJob m_JobType;
        /// <summary>
        /// These lists stay null until the matching Add helper first runs, so any reader of the
        /// properties must check for null.
        /// </summary>
        private List<IVarLine> m_OfflineValueList;
        private List<IVarLine> m_VarLineListNotInJobCheckedCollision;
        private List<IVarLine> m_VarLineListNotInJobPduSize;
        private List<IVarLine> m_VarLineListNotInJobOnOfflineMismatch;
        private List<IVarLine> m_VarLineListNotInJobBasicModeMismatch;
        /// <summary>
        /// Backing delegate for the JobLimitationExceeded event, filled through its explicit add
        /// and remove accessors.
        /// </summary>
        private JobLimitationExceeded m_JobLimitationExceeded;
        /// <summary>
        /// Arming flag: FireJobLimitationExceeded raises the event only while it is true and then
        /// resets it to false.
        /// </summary>
        private bool m_FireJobLimitation;
        private bool m_IsModified;
        private ExecutionMode m_VarJobExecutionMode;
        /// <summary>
        /// Used as bit flags, set with |= and cleared with &amp;= ~; None after construction,
        /// Undefined after Dispose.
        /// </summary>
        private PLDebug.JobState m_JobState;

        /// <summary>
        /// Every job belongs to a table.
        /// </summary>
        public IVarTableInternal Table
        {
            get { return m_VarTable; }
            set { m_VarTable = value; }
        }

        /// <summary>
        /// To get the Vat device of the job.
        /// </summary>
        internal IVatDeviceInternal VatDevice
        {
            get
            {
                return m_VatDevice;
            }
            set
            {
                m_VatDevice = value;
            }
        }

        /// <summary>
        /// The type of the job
        /// </summary>
        public VatJob VarJobType
        {
            get { return m_JobType; }
            protected set { m_JobType = value; }
        }

        /// <summary>
        /// The list with the information about all variables for each job.
        /// We need this list to get the return values for each operation.
        /// </summary>
        public List<IVarLine> OfflineVarValues
        {
            get { return m_OfflineValueList; }
            protected set { m_OfflineValueList = value; }
        }

        internal List<IVarLine> VarLineListNotInJobCheckedCollision
        {
            get { return m_VarLineListNotInJobCheckedCollision; }
            set { m_VarLineListNotInJobCheckedCollision = value; }
        }

        internal List<IVarLine> VarLineListNotInJobPduSize
        {
            get { return m_VarLineListNotInJobPduSize; }
            set { m_VarLineListNotInJobPduSize = value; }
        }

        internal List<IVarLine> VarLineListNotInJobOnOfflineMismatch
        {
            get { return m_VarLineListNotInJobOnOfflineMismatch; }
            set { m_VarLineListNotInJobOnOfflineMismatch = value; }
        }

        internal List<IVarLine> VarLineListNotInJobBasicModeMismatch
        {
            get { return m_VarLineListNotInJobBasicModeMismatch; }
            set { m_VarLineListNotInJobBasicModeMismatch = value; }
        }

        internal bool FireJobLimitation
        {
            get { return m_FireJobLimitation; }
            set { m_FireJobLimitation = value; }
        }

        internal bool IsModified
        {
            get { return m_IsModified; }
            set { m_IsModified = value; }
        }

        internal ExecutionMode VarJobExecutionMode
        {
            get { return m_VarJobExecutionMode; }
            set { m_VarJobExecutionMode = value; }
        }

        /// <summary>
        /// Read-only from outside; it changes only through UpdateJobState and the ApplyJobState
        /// methods.
        /// </summary>
        internal PLDebug.JobState JobState
        {
            get { return m_JobState; }
        }

        /// <summary>
        /// Handlers get this job both as sender and in the Job property of the args.
        /// </summary>
        internal event JobLimitationExceeded JobLimitationExceeded
        {
            add { m_JobLimitationExceeded += value; }
            remove { m_JobLimitationExceeded -= value; }
        }

        /// <summary>
        /// The bassic constructor for every job.
        /// </summary>
        /// <param name="varTable"></param>
        /// <param name="vatDevice"></param>
        /// <param name="jobType"></param>
        public VarJobBase(IVarTableInternal varTable,
            IVatDeviceInternal vatDevice, VatJob jobType)
        {
            // Both dependencies are required; jobType is taken as given without a check.
            if (varTable == null)
            {
                throw new ArgumentNullException("varTable");
            }
            if (vatDevice == null)
            {
                throw new ArgumentNullException("vatDevice");
            }

            Table = varTable;
            VatDevice = vatDevice;
            VarJobType = jobType;
            // A new job starts with no state flags set.
            m_JobState = PLDebug.JobState.None;
        }

        /// <summary>
        /// Converts the VAT Job Type to the Debug Job Type
        /// </summary>
        /// <param name="vatJob"></param>
        /// <returns></returns>
        public static PLDebug.JobType GetDebugJobType(VatJob vatJob)
        {
            // The three known VAT job kinds map to their permanent debug job types; any other
            // value gives JobType.None instead of an exception.
            switch (vatJob)
            {
                case VatJob.Monitor:
                    return PLDebug.JobType.MonitorPermanent;
                case VatJob.Modify:
                    return PLDebug.JobType.ModifyPermanent;
                case VatJob.PresetToMonitoredValues:
                    return PLDebug.JobType.ForcePermanent;
                default:
                    return PLDebug.JobType.None;
            }
        }

        /// <summary>
        /// Converts the Debug Job Type to the VAT Job Type
        /// </summary>
        /// <param name="debugJobType"></param>
        /// <returns></returns>
        public static VatJob GetVatJobType(PLDebug.JobType debugJobType)
        {
            // Not a strict inverse of GetDebugJobType: ForcePermanent and JobTypeAny both give
            // PresetToMonitoredValues, and None throws, so a VatJob that GetDebugJobType maps to
            // None cannot be converted back.
            switch (debugJobType)
            {
                case PLDebug.JobType.MonitorPermanent:
                    return VatJob.Monitor;
                case PLDebug.JobType.ModifyPermanent:
                    return VatJob.Modify;
                case PLDebug.JobType.ForcePermanent:
                case PLDebug.JobType.JobTypeAny:
                    return VatJob.PresetToMonitoredValues;
                default:
                    {
                        // The unknown value is put into the message by its enum name through
                        // ToString.
                        string message = "Cannot convert unkown Debug JobType " + debugJobType.ToString() + " to a VatJob type.";
                        throw new VatServiceInvalidOperationException(message);
                    }
            }
        }

        /// <summary>
        /// Hooks for subclasses; the base versions do nothing, so calling them on a job that does
        /// not override them has no effect.
        /// </summary>
        internal virtual void ApplyCheckedCollisionsAndPduSize()
        {
        }

        internal virtual void RebuildOfflineJobInOnlineMode()
        {
        }

        internal virtual void RebuildOfflineJobInOfflineMode()
        {
        }

        internal virtual void RebuildOfflineJob()
        {
        }

        /// <summary>
        /// Turns a reported JobResult into flag changes on m_JobState; results not listed here
        /// leave the state as it is. Example: with Installed|Starting, Running gives
        /// Installed|Running, and a later Stopped gives Installed.
        /// </summary>
        internal void UpdateJobState(PLDebug.JobResult jobResult)
        {
            switch (jobResult)
            {
                case PLDebug.JobResult.Running:
                    {
                        // Starting is cleared before Running is set, so the state never shows both
                        // at once.
                        m_JobState &= ~PLDebug.JobState.Starting;
                        m_JobState |= PLDebug.JobState.Running;
                    }
                    break;
                case PLDebug.JobResult.Installed:
                    {
                        ApplyJobStateInstalled();
                    }
                    break;
                // Stopped and Removed are handled the same way, and neither clears Installed; only
                // Deleted or OK take it away.
                case PLDebug.JobResult.Stopped:
                    {
                        m_JobState &= ~PLDebug.JobState.Stopping;
                        m_JobState &= ~PLDebug.JobState.Running;
                    }
                    break;
                case PLDebug.JobResult.Removed:
                    {
                        m_JobState &= ~PLDebug.JobState.Stopping;
                        m_JobState &= ~PLDebug.JobState.Running;
                    }
                    break;
                case PLDebug.JobResult.Deleted:
                    {
                        ApplyJobStateDeleted();
                    }
                    break;
                case PLDebug.JobResult.OK:
                    {
                        // OK clears all seven progress and lifecycle flags in this mask, and any
                        // flag outside the mask keeps its value.
                        m_JobState &= ~(PLDebug.JobState.Installing | PLDebug.JobState.Installed
                            | PLDebug.JobState.Starting | PLDebug.JobState.Running
                            | PLDebug.JobState.Stopping | PLDebug.JobState.Deleting
                            | PLDebug.JobState.Deleted);
                    }
                    break;
            }
        }      

        /// <summary>
        /// Installing and Installed form a pair: the first sets the in-progress flag, the second
        /// swaps it for the final one. Clearing Deleted lets a deleted job be installed again
        /// without showing both flags.
        /// </summary>
        internal void ApplyJobStateInstalling()
        {
            m_JobState &= ~PLDebug.JobState.Deleted;
            m_JobState |= PLDebug.JobState.Installing;
        }

        internal void ApplyJobStateInstalled()
        {
            m_JobState &= ~PLDebug.JobState.Installing;
            m_JobState |= PLDebug.JobState.Installed;
        }

        /// <summary>
        /// Starting, Stopping and Deleting only add a flag; UpdateJobState and ApplyJobStateDeleted
        /// clear them later.
        /// </summary>
        internal void ApplyJobStateStarting()
        {
            m_JobState |= PLDebug.JobState.Starting;
        }

        internal void ApplyJobStateStopping()
        {
            m_JobState |= PLDebug.JobState.Stopping;
        }

        internal void ApplyJobStateDeleting()
        {
            m_JobState |= PLDebug.JobState.Deleting;
        }

        /// <summary>
        /// Ends every active phase and marks the job deleted. Example: Installed|Running|Deleting
        /// becomes Deleted. Starting and Installing are not touched here.
        /// </summary>
        internal void ApplyJobStateDeleted()
        {
            m_JobState &= ~PLDebug.JobState.Deleting;
            m_JobState &= ~PLDebug.JobState.Installed;
            m_JobState &= ~PLDebug.JobState.Stopping;
            m_JobState &= ~PLDebug.JobState.Running;
            m_JobState |= PLDebug.JobState.Deleted;
        }

        #region IDisposable Members

        /// <summary>
        /// Runs the shared cleanup and suppresses finalization, since all cleanup is already done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each list is emptied before it is dropped, so a caller still holding one from a property
        /// sees it empty. A second call finds the lists null and only resets the scalar fields and
        /// the state again.
        /// </summary>
        protected virtual void Dispose(bool cleanManagedResources)
        {
            if (m_OfflineValueList != null)
            {
                m_OfflineValueList.Clear();
                m_OfflineValueList = null;
            }

            if (m_VarLineListNotInJobCheckedCollision != null)
            {
                m_VarLineListNotInJobCheckedCollision.Clear();
                m_VarLineListNotInJobCheckedCollision = null;
            }

            if (m_VarLineListNotInJobPduSize != null)
            {
                m_VarLineListNotInJobPduSize.Clear();
                m_VarLineListNotInJobPduSize = null;
            }

            if (m_VarLineListNotInJobOnOfflineMismatch != null)
            {
                m_VarLineListNotInJobOnOfflineMismatch.Clear();
                m_VarLineListNotInJobOnOfflineMismatch = null;
            }

            if (m_VarLineListNotInJobBasicModeMismatch != null)
            {
                m_VarLineListNotInJobBasicModeMismatch.Clear();
                m_VarLineListNotInJobBasicModeMismatch = null;
            }
            
            // Dropping the delegate removes every subscriber, so no event can be raised after
            // disposal.
            m_JobLimitationExceeded = null;
            m_IsModified = false;
            m_FireJobLimitation = false;
            m_JobLimitationExceeded = null;

            // Undefined sets a disposed job apart from a new one, which has None.
            m_JobState = PLDebug.JobState.Undefined;

            // From here on, Table and VatDevice return null.
            Table = null;
            VatDevice = null;
        }

        #endregion

        /// <summary>
        /// Fire event to notify that we cannot add more to the job list
        /// </summary>
        /// <param name="line"></param>
        protected void FireJobLimitationExceeded(IVarLine line)
        {
            // Needs both a subscriber and the armed flag. The flag is cleared after raising, so
            // later lines raise nothing until it is armed again. With no subscriber the flag stays
            // set.
            if (m_JobLimitationExceeded != null && FireJobLimitation == true)
            {
                JobLimitationResultArgs args = new JobLimitationResultArgs();
                args.Line = line;
                args.Job = this;
                m_JobLimitationExceeded(this, args);
                FireJobLimitation = false;
            }
        }

        /// <summary>
        /// Skips null lines and lines already present, using the list's Contains and so the line's
        /// Equals. Example: adding the same line twice leaves one entry. Each check is a linear
        /// scan.
        /// </summary>
        protected void AddValueToOfflineValueList(IVarLine line)
        {
            if (line == null)
            {
                return;
            }
            if (OfflineVarValues == null)
            {
                // The list is created on first use, not in the constructor.
                OfflineVarValues = new List<IVarLine>();
            }
            if (!OfflineVarValues.Contains(line))
            {
                OfflineVarValues.Add(line);
            }
        }

        /// <summary>
        /// Same lazy, duplicate-free pattern as AddValueToOfflineValueList, aimed at the collision
        /// list.
        /// </summary>
        protected void AddLineToVarLineListNotInJobCheckedCollision(IVarLine line)
        {
            if (line == null)
            {
                return;
            }

            if (VarLineListNotInJobCheckedCollision == null)
            {
                VarLineListNotInJobCheckedCollision = new List<IVarLine>();
            }

            if (!VarLineListNotInJobCheckedCollision.Contains(line))
            {
                VarLineListNotInJobCheckedCollision.Add(line);
            }
        }

        /// <summary>
        /// Same pattern, aimed at the PDU-size list.
        /// </summary>
        protected void AddLineToVarLineListNotInJobPduSize(IVarLine line)
        {
            if (line == null)
            {
                return;
            }

            if (VarLineListNotInJobPduSize == null)
            {
                VarLineListNotInJobPduSize = new List<IVarLine>();
            }

            if (!VarLineListNotInJobPduSize.Contains(line))
            {
                VarLineListNotInJobPduSize.Add(line);
            }
        }

        /// <summary>
        /// Same pattern, aimed at the on/offline-mismatch list.
        /// </summary>
        protected void AddLineToVarLineListNotInJobOnOfflineMissmatch(IVarLine line)
        {
            if (line == null)
            {
                return;
            }

            if (VarLineListNotInJobOnOfflineMismatch == null)
            {
                VarLineListNotInJobOnOfflineMismatch = new List<IVarLine>();
            }

            if (!VarLineListNotInJobOnOfflineMismatch.Contains(line))
            {
                VarLineListNotInJobOnOfflineMismatch.Add(line);
            }
        }

        /// <summary>
        /// Same pattern, aimed at the basic-mode-mismatch list.
        /// </summary>
        protected void AddLineToVarLineListNotInJobBasicModeMismatch(IVarLine line)
        {
            if (line == null)
            {
                return;
            }

            if (VarLineListNotInJobBasicModeMismatch == null)
            {
                VarLineListNotInJobBasicModeMismatch = new List<IVarLine>();
            }

            if (!VarLineListNotInJobBasicModeMismatch.Contains(line))
            {
                VarLineListNotInJobBasicModeMismatch.Add(line);
            }
        }

        /// <summary>
        /// Counts the entries in the value list of a modify or monitor job. A null job, any other
        /// job kind, or a null value list gives 0.
        /// </summary>
        protected int GetNumberOfValuesInJob(PLDebug.IDebugJob debugJob)
        {
            if (debugJob == null)
            {
                return 0;
            }

            PLDebug.IDebugValueList debugValueList = null;
            // The modify interface is tested first, so a job that implements both interfaces is
            // counted by its modify value list.
            if (debugJob is PLDebug.IDebugModifyJob)
            {
                debugValueList = ((PLDebug.IDebugModifyJob)debugJob).GetValueList();
            }
            else if (debugJob is PLDebug.IDebugMonitorJob)
            {
                debugValueList = ((PLDebug.IDebugMonitorJob)debugJob).GetValueList();
            }

            if (debugValueList != null)
            {
                return debugValueList.GetSize();
            }
            return 0;
        }
    }
}
