using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.Common.Utilities;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentDotNet;
using Siemens.Welrator.Lang.Infrastructure.Interface.UtilitiesExternal.DataType.Conversion;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.MessageHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;


namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// Represents the extended VarTable Companion Interface. This extension is used to handle the force tables only.
    /// </summary>
    internal class VarTableForceExtension : VarTable, IForceTable {

        #region fields

        /// <summary>
        /// The list of all values in this table that are checked to be forced at the time the propery is set.
        /// </summary>
        private System.Collections.Generic.IList<VarValue> m_ForceValueList;


        /// <summary>
        /// Flags, that ShowForceValues is executing.
        /// </summary>
        private bool m_IsExecutingShowForceValues;

        #endregion fields

        #region properties

        /// <summary>
        /// Flags, that ShowForceValues is executing.
        /// </summary>
        internal bool IsExecutingShowForceValues {
            get {
                return this.m_IsExecutingShowForceValues;
            }
        }
        #endregion properties



        #region constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="VarTableForceExtension" /> class.
        /// </summary>
        /// <param name="service">The reference of the VatService.</param>
        /// <param name="storage">The corresponding storage.</param>
        public VarTableForceExtension(VatService service, StorageHandling.IVarTableStorage storage) : base(service, storage) {
            this.MunichMode = true;
        }

        #endregion constructor(s)



        #region  public methods

        public void TryToLinkLineToForceStatusTable(VarLine line) {
            if (this.m_IsExecutingShowForceValues) {
                return;
            }

            VatDevice device = (VatDevice)this.Device;
            VarTableForceStatus forceStatusTable = device.GetActiveForceTable() as VarTableForceStatus;

            // Status lines that already have a partner are skipped, so a status line is never
            // taken from another line.
            for (int q = 0; q < forceStatusTable.VarLineCollection.Count; q++) {
                VarLine forceStatusTableLine = (VarLine)forceStatusTable.VarLineCollection[q];
                if (forceStatusTableLine.ReferencedLine != null) {
                    continue;
                }
                VarLine mergedLine = this.LinkLineToForceStatusTableLine(line, forceStatusTableLine);
                if (mergedLine != null) {
                    // The order matters. The value joins the force list before the offline job is
                    // rebuilt, and the view's merge state is updated last so it sees the new link.
                    this.AddValueToForceValueListImplicitely(mergedLine.ForceValue);
                    mergedLine.VarLineView.DoUpdatedLineChange();
                    this.UpdateVarOfflineForceJob(device);
                    if (this.VarTableView is Views.IVarTableForceView) {
                        ((Views.IVarTableForceView)this.VarTableView).UpdateMergeForcedOperandsAndValuesState();
                    }
                    // A line links to the first free matching status line only.
                    break;
                }
            }
        }


        public void TryToLinkAllLinesToForceStatusTable() {
            if (this.VarLineCollection == null) {
                return;
            }

            foreach (VarLine varLine in this.VarLineCollection) {
                this.TryToLinkLineToForceStatusTable(varLine);
            }
        }


        #region copmanion wrapper for virtual methods

        /// <summary>
        /// Updates the var offline force job.
        /// All of the filter conditions will be ignored.
        /// To update the job in respect of the current job filter conditions also call RebuildVarOfflineForceJob.
        /// Equivalent to VarOfflineForceJob.RebuildVarOfflineForceJob, if the job already exists.
        /// </summary>
        public void UpdateOfflineForceJob() {
            // Never creates an offline force job. When none exists, this does nothing.
            if (this.VarJobCollection == null) {
                return;
            }
            VarOfflineForceJob offlineForceJob = this.VarJobCollection.GetOfflineForceJob();
            if (offlineForceJob == null) {
                return;
            }
            offlineForceJob.RebuildVarOfflineForceJob();
        }

        #endregion copmanion wrapper for virtual methods

        #endregion  public methods



        #region internal override methods

        internal virtual void StopForceJobs() {
            // The stop request goes to the status table because the running force job belongs to
            // it. Nothing happens unless the table has lines and is forcing.
            if (!this.CanForceDelete() || this.Device == null) {
                return;
            }
            VarTableForceStatus myForceTableStatus = this.Device.GetActiveForceTable() as VarTableForceStatus;
            if (myForceTableStatus == null || myForceTableStatus.VarLineCollection == null || myForceTableStatus.VarLineCollection.Count <= 0 || !myForceTableStatus.IsForcing) {
                return;
            }
            myForceTableStatus.StopJobs(VatJob.ForceValues);
        }
        #endregion internal override methods


        #region event handlers

        internal override void OnConnectionStateChange(object resultObject, DeviceResultArgs resultArgs)
        {
            if (resultObject == null || resultArgs == null) 
            {
                return;
            }
            // Disposal sets IsDisposing first, so results arriving during teardown are dropped
            // here.
            if (this.IsDisposed || this.IsDisposing) 
            {
                return;
            }

            var message = resultArgs.ErrorMessage;
            // The base handler runs before the switch, so an unlisted state throws only after the
            // base has processed it.
            base.OnConnectionStateChange(resultObject, resultArgs);


            switch (resultArgs.ConnectionState) 
            {
                case ConnectionState.Online:
                {
                    break;
                }
                case ConnectionState.Offline:
                {
                    break;
                }
                case ConnectionState.Forcing:
                {
                    break;
                }
                case ConnectionState.ConnectFailure:
                {
                    break;
                }
                case ConnectionState.OfflineByPrio:
                {
                    break;
                }
                case ConnectionState.ModeChange:
                {
                    break;
                }
                default:
                {
                    throw new VatServiceException("Unknown ConnectionState.");
                }
            }
        }
        #endregion event handlers


        #region internal methods

        /// <summary>
        /// Disposes all resources that are used to store data in this table.
        /// </summary>
        /// <param name="cleanManagedResources">Indicates whether to clean up the managed resources or not.</param>
        internal override void Dispose(bool cleanManagedResources) {

            try {
                // Set first so the event handlers return early for the rest of the teardown.
                this.IsDisposing = true;

                // Dispose VarJobs in VarJobCollection
                this.DisposeJobs(false);

                if (this.m_ForceValueList != null) {
                    this.m_ForceValueList.Clear();
                    this.m_ForceValueList = null;
                }

                if (this.Device != null) {
                    ((VatDevice)this.Device).DeviceResultEvent -= this.OnConnectionStateChange;
                    ((VatDevice)this.Device).ConditionChangedEvent -= this.OnDeviceConditionChange;
                    ((VatDevice)this.Device).DebugMarkJobExtendedEvent -= this.OnDebugMarkJobChange;
                    VarTableForceStatus forceStatusTable = this.Device.GetActiveForceTable() as VarTableForceStatus;
                    forceStatusTable.ForceJobResultEvent -= this.OnVarJobResult;
                }

                this.Service.CloseTable(this);
            }
            finally {
                // The base dispose runs even if a step above throws.
                base.Dispose(cleanManagedResources);
            }
        }
        #endregion internal methods


        #region static internal methods

        /// <summary>
        /// Equal means the addresses overlap completely, the raw force bytes are identical, and the
        /// checked state is the same. A partial overlap, such as a byte inside a word, gives false.
        /// A null line, a missing partner or a missing debug address also gives false.
        /// </summary>
        internal static bool LinesEqualsItsReferencedLine(IVarLine line) {
            if (line == null) {
                return false;
            }

            if (line.ReferencedLine == null) {
                return false;
            }

            IDebugDataAddress addr1 = line.Address.DebugDataAddress;
            if (addr1 == null) {
                return false;
            }
            IDebugDataAddress addr2 = line.ReferencedLine.Address.DebugDataAddress;

            IVarValue forceValue1 = line.ForceValue;
            IVarValue forceValue2 = line.ReferencedLine.ForceValue;

            IDebugValue debugValue1 = forceValue1.GetDebugValue(false);
            IDebugValue debugValue2 = forceValue2.GetDebugValue(false);

            if (AddressCollision.Complete == addr1.Overlap(addr2)) {
                if (debugValue1 != null && debugValue2 != null) {
                    if (VatUtilities.ArrayEquals(debugValue1.RawValueByteBuffer, debugValue2.RawValueByteBuffer)) {
                        if (forceValue1.Checked == forceValue2.Checked) {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion static internal methods

        #region private methods

        private void RemoveOldReferenceOfLine(VarLine line) {
            if (line == null || line.ReferencedLine == null) {
                return;
            }

            ((VarLine)line.ReferencedLine).RemoveVarLineReferences();
        }


        /// <summary>
        /// Only status lines with an operand and a force value that is in the job are merged. The
        /// first existing line of this table that passes CanMergeLines is linked; if none does, a
        /// copy is appended.
        /// </summary>
        private IVarLine MergeForcedLine(VarLine forceStatusTableVarLineLine) {
            IVarLine ret = null;
            if (forceStatusTableVarLineLine == null || forceStatusTableVarLineLine.Address == null || forceStatusTableVarLineLine.Address.Operand == null || forceStatusTableVarLineLine.ForceValue == null || !forceStatusTableVarLineLine.ForceValue.IsInJob) {
                return ret;
            }
            // Callers must clear an existing pairing first, as ShowForceValues does through
            // RemoveOldReferenceOfLine.
            if (forceStatusTableVarLineLine.ReferencedLine != null) {
                throw new InvalidOperationException("It is not allowed to merge the line into this VarTable.");
            }


            if (this.VarLineCollection != null && this.VarLineCollection.Count > 0) {
                for (int it = this.VarLineCollection.Count, i = 0; i < it; i++) {
                    VarLine vli = this.VarLineCollection[i] as VarLine;
                    // The trailing empty row is never linked.
                    if (vli == null || vli.IsLastEmptyRow()) {
                        continue;
                    }
                    ret = this.LinkLineToForceStatusTableLine(vli, forceStatusTableVarLineLine);
                    if (ret != null) {
                        break;
                    }
                }
            }

            if (ret == null) {
                // The monitor-job restart is begun before the append and confirmed after it, even
                // when the copy is null.
                this.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
                // VT-SMRD36765 do not move this declaration in the if statement it results in a stack overflow! 
                IVarLine cpy = this.AppendCopyOfVarLine(forceStatusTableVarLineLine, false);
                this.SetClientArea(this.CurrentTopRow, this.VarLineCollection.Count - 1);
                if (cpy != null) {
                    ((VarLine)cpy).VarLineView.DoUpdatedLineChange();
                }
                ret = cpy;
                this.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
            }

            return ret;
        }


        /// <summary>
        /// Returns the table line, not the status line. References are always set on both sides
        /// together, so a line is paired with at most one status line.
        /// </summary>
        private VarLine LinkLineToForceStatusTableLine(VarLine line, VarLine forceStatusTableLine) {
            if (line.ReferencedLine != null) {
                return null;
            }
            if (this.CanMergeLines(line, forceStatusTableLine) == false) {
                return null;
            }

            line.ReferencedLine = forceStatusTableLine;
            forceStatusTableLine.ReferencedLine = line;
            return line;
        }


        /// <summary>
        /// Two lines merge only if both are unpaired, both addresses are valid with valid operand
        /// offsets, both operands are non-null, both belong to the same device, the operands match
        /// field by field, and both force values are checked with identical raw debug bytes.
        /// </summary>
        private bool CanMergeLines(VarLine line1, VarLine line2) {
            IVarAddressInternal addr1 = line1.Address;
            VarValue modifyVal1 = (VarValue)line1.ModifyValue;
            VarValue forceVal1 = (VarValue)line1.ForceValue;
            IVarAddressInternal addr2 = line2.Address;
            VarValue modifyVal2 = (VarValue)line2.ModifyValue;
            VarValue forceVal2 = (VarValue)line2.ForceValue;

            if (line1.ReferencedLine != null) {
                return false;
            }
            if (line2.ReferencedLine != null) {
                return false;
            }
            if (!addr1.IsValid || VatValidator.IsOperandOffsetInvalid(addr1.Ident)) {
                return false;
            }
            if (!addr2.IsValid || VatValidator.IsOperandOffsetInvalid(addr2.Ident)) {
                return false;
            }
            if (addr1.Operand == null) {
                return false;
            }
            if (addr2.Operand == null) {
                return false;
            }
            if (addr1.VatDevice != addr2.VatDevice) {
                return false;
            }

            if (addr1.Operand is ISimpleAccess && addr2.Operand is ISimpleAccess) {
                ISimpleAccess operand2SA = (ISimpleAccess)addr1.Operand;
                ISimpleAccess operand1SA = (ISimpleAccess)addr2.Operand;
                if (operand2SA.Range != operand1SA.Range) {
                    return false;
                }
                if (operand2SA.AbsOffset != operand1SA.AbsOffset) {
                    return false;
                }
                if (operand2SA.Width != operand1SA.Width) {
                    return false;
                }
                // With an offline/online mismatch and an expected PDU size below the actual one,
                // the modifier comparison is skipped. Lines that differ only in SimAccModifier can
                // then still merge, provided range, offset and width match.
                if (addr1.VatDevice.OfflineOnlineMismatch &&
                    addr1.VatDevice.ExpectedPduSize < addr1.VatDevice.PduSize) {
                    // we are in a port connection
                    // we do not merge em at all because if user had created the line he clealy intent to need two lines
                } else {
                    if (operand2SA.SimAccModifier != operand1SA.SimAccModifier) {
                        return false;
                    }
                }
            } else if (addr1.Operand is IGlobalAccess && addr2.Operand is IGlobalAccess) {
                IGlobalAccess operand2SA = (IGlobalAccess)addr1.Operand;
                IGlobalAccess operand1SA = (IGlobalAccess)addr2.Operand;
                if (operand2SA.DBRefID != operand1SA.DBRefID) {
                    return false;
                }
                if (operand2SA.AbsOffset != operand1SA.AbsOffset) {
                    return false;
                }
                if (operand2SA.Width != operand1SA.Width) {
                    return false;
                }
            } else {
                // Mixed access kinds, such as one simple and one global operand, or any other
                // operand kind, never merge.
                return false;
            }
            // these methods do a 64 byte compare ==> very expensive 
            IDebugValue debugValue2 = forceVal1.GetDebugValue(false);
            IDebugValue debugValue1 = forceVal2.GetDebugValue(false);

            if (debugValue2 == null) {
                return false;
            }
            if (debugValue1 == null) {
                return false;
            }
            if (!VatUtilities.ArrayEquals(debugValue2.RawValueByteBuffer, debugValue1.RawValueByteBuffer)) {
                return false;
            }

            IDebugValue debugValue21 = forceVal1.GetDebugValue(false);
            IDebugValue debugValue22 = forceVal2.GetDebugValue(false);
            if (debugValue21 == null) {
                return false;
            }
            if (debugValue22 == null) {
                return false;
            }
            if (!VatUtilities.ArrayEquals(debugValue21.RawValueByteBuffer, debugValue22.RawValueByteBuffer)) {
                return false;
            }
            // An unchecked force value on either side blocks the merge, even when address and raw
            // value match.
            if (!forceVal1.Checked) {
                return false;
            }
            if (!forceVal2.Checked) {
                return false;
            }
            return true;
        }

        #endregion private methods
        #region JOB MGT OBSOLETE! Black List!
        /// <summary>
        /// Retrieves the instance reference to a specific VarJob.
        /// </summary>
        /// <param name="vatDevice">Represents the device where to start the job on.</param>
        /// <returns>Returns a object that represents the instance of a running or new allocated offline force job. The result can be null.</returns>
        private VarOfflineForceJob GetVarOfflineForceJob(IVatDevice vatDevice) {
            // Created on demand through the active status table and stored in the job collection,
            // then reused. A null from creation throws, so this overload never returns null.
            VatJob jobType = VatJob.ForceValues;
            VarOfflineForceJob offlineForceJob = this.VarJobCollection.GetOfflineForceJob();

            if (offlineForceJob == null) {
                IVarTable activeForceTableStatus = vatDevice.GetActiveForceTable();

                offlineForceJob = ((VarTableForceStatus)activeForceTableStatus).GetNewVarOfflineForceJob(this) as VarOfflineForceJob;

                if (offlineForceJob == null) {
                    throw new VatServiceException("The creation of the VarJob for " + jobType.ToString() + " on the device " + vatDevice.DeviceString + " failed. Null was returned.");
                }

                // The limitation flag and handler are applied here only when the job is created.
                // Later changes on this table do not reach an existing job.
                offlineForceJob.FireJobLimitation = this.IsJobLimitationExceededEnabled;
                if (this.JobLimitationExceededHandlerProperty != null) {
                    offlineForceJob.JobLimitationExceeded += this.JobLimitationExceededHandlerProperty;
                }
                this.VarJobCollection.SetOfflineForceJob(offlineForceJob);
            }
            return offlineForceJob;
        }



        /// <summary>
        /// Installs the offline force job of this table as the running force job.
        /// </summary>
        private bool StartForceJobs() {

            // check if the list contains values
            if (this.ForceValueList == null) {
                return false;
            }

            // get the corresponding offline force job
            VarOfflineForceJob offlineForceJob = this.VarJobCollection.GetOfflineForceJob();
            if (offlineForceJob == null) {
                return false;
            }

            // install the upper job as running job
            offlineForceJob.InstallAsRunningForceJob();

            return true;
        }

        /// <summary>
        /// Either the var offline force job is recreated or a new one will be created instead
        /// All filter conditions will be ignored. 
        /// To update FF job in accord to the filter conditions also call RebuildVarOfflineForceJob 
        /// </summary>
        /// <param name="device">The device</param>
        private void UpdateVarOfflineForceJob(IVatDevice device) {
            // Unlike UpdateOfflineForceJob, this creates the offline job when it is missing. The
            // rebuild must come before the collision/PDU step and the standardized handling.
            if (device == null) {
                return;
            }
            VarOfflineForceJob offlineForceJob = this.GetVarOfflineForceJob(device);

            if (offlineForceJob == null) {
                return;
            }

            // always call rebuildvarofflineforcejob before calling applystandardized!
            offlineForceJob.RebuildVarOfflineForceJob();

            // VT-SMRD60552 Offline Force job is not updated when table is not forcing
            offlineForceJob.ApplyCheckedCollisionsAndPduSize();

            offlineForceJob.ApplyStandardizedForceHandling();
        }
        #endregion black list!


        #region FORCEJOB BUINESSLOGIC OPERATIONS -- GOOD !

        /// <summary>
        /// Reflects the device's force status table, so every force table on the same device
        /// reports the same value.
        /// </summary>
        public override bool IsForcing {
            get {
                if (this.Device == null) {
                    return false;
                }
                if (((VatDevice)this.Device).VarTableForceStatus == null) {
                    return false;
                }
                return ((VatDevice)this.Device).VarTableForceStatus.IsForcing;
            }
        }
        #endregion
        #region JobManagement

        /// <summary>
        /// Starts the jobs to show the content of the variable table. It is possible to specify, which job type, namely, 
        /// monitor or modify, shall be startet.
        /// </summary>
        /// <param name="iJob">Specifies which job shall be started</param>
        /// <param name="iWaitTime">Only cyclic jobs needs to be started. This option is valid for cyclic jobs only.
        /// Between two jobs there can be a gap in response time up to that value that is specified in iWaitTime.</param>
        public override void StartJobs(VatJob iJob, int iWaitTime) {
            switch (iJob) {
                case VatJob.Monitor: {
                    base.StartJobs(iJob, iWaitTime);
                    break;
                }
                case VatJob.Modify: {
                    throw new VatServiceException("Modify is not supported within Force Tables.");
                }
                case VatJob.ForceValues: {
                    // The result of StartForceJobs is discarded. Job kinds not listed are ignored
                    // without error.
                    this.StartForceJobs();
                    break;
                }
            }
        }

        /// <summary>
        /// Stops the run job.
        /// </summary>
        public override void StopJobs(VatJob iJob) {
            // With no job collection, nothing is stopped, not even monitor jobs.
            if (this.VarJobCollection == null) {
                return;
            }
            switch (iJob) {
                case VatJob.Monitor: {
                    base.StopJobs(iJob);
                    break;
                }
                case VatJob.Modify: {
                    throw new VatServiceException("Modify is not supported within Force Tables.");
                }
                case VatJob.ForceValues: {
                    this.StopForceJobs();
                    break;
                }
            }
        }

        /// <summary>
        /// Flags if a force value line can be forced into a running force job.
        /// </summary>
        /// <param name="varLine">The VarLine to force.</param>
        /// <returns>bool</returns>
        public override bool CanForceLineInRunningForceJob(IVarLine varLine) {

            if (varLine == null) {
                return false;
            }

            //VT-SMRD61316 another defense line. once force show values is executed please no other forcing operations or other wise we get DN violations!
            if (this.MustShowForceValues()) {
                return false;
            }

            // The cast requires a VarLine. Any other IVarLine implementation throws
            // InvalidCastException.
            VarLine va = (VarLine)varLine;
            if (va.IsEmpty) {
                return false;
            }
            // Only lines of this table can be forced through it.
            if (va.Table != this) {
                return false;
            }

            IVarAddressInternal addr = va.Address;
            if (addr == null || addr.Operand == null || string.IsNullOrEmpty(addr.Operand.AbsDispString) || !addr.IsValid) {
                return false;
            }

            //VT-SMRD61316 another defense line. once force show values is executed please no other forcing operations or other wise we get DN violations!
            if (this.MustShowForceValues()) {
                return false;
            }

            VatDevice device = (VatDevice)addr.GetDevice();
            if (device == null) {
                return false;
            }
            if (device.IsConnected() == false) {
                return false;
            }
            if (device.OfflineOnlineMismatch) {
                return false;
            }
            if (!device.CanJob(VarJobBase.GetDebugJobType(VatJob.ForceValues))) {
                return false;
            }
            if (device.IsPeripheralOutputsEnabled == true) {
                return false;
            }
            if (device.IsPeripheralOutputsEnabledExternal == true) {
                return false;
            }
            // A running force job must be owned by this instance and must be started. Either
            // condition alone blocks forcing.
            if (device.IsForceJobRunning && !((VarTableForceStatus)device.GetActiveForceTable()).ForceJob.IsOwnerOfPhysicalForceJob) {
                // there is a another ForceJob started from another instance of the VT do not allow to modify th VF!
                return false;
            }
            if (device.IsForceJobRunning && !((VarTableForceStatus)device.GetActiveForceTable()).ForceJob.IsStarted) {
                return false;
            }

            if (!(device.CurrentOperatingState.IsActive)) {
                return false;
            }

            if (!va.CanForceAddress()) {
                return false;
            }

            // if an address is obsolete you then can set the value in vat
            // VT-SMRD53831
            if (!addr.IsForced || (addr.MaxForceMark & Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks.ObsoleteStartUp) > 0
                || ((null != va.ForceValue) && va.ForceValue.IsInJob)) {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Removes the given line from the currently active force job.
        /// </summary>
        /// <param name="varLine">The line to remove.</param>
        /// <returns>True if successfully removed, false otherwise.</returns>
        public override bool CanRemoveLineFromRunningForceJob(IVarLine varLine) {
            if (varLine == null) {
                return false;
            }

            // Removing checks less than forcing: empty lines, peripheral outputs and
            // MustShowForceValues are not tested here.
            VarLine va = (VarLine)varLine;
            if (va.Table != this) {
                return false;
            }

            IVarAddressInternal addr = va.Address;
            if (addr == null) {
                return false;
            }

            VatDevice device = (VatDevice)addr.GetDevice();
            if (device == null) {
                return false;
            }
            if (device.IsConnected() == false) {
                return false;
            }

            if (device.OfflineOnlineMismatch) {
                return false;
            }

            if (!device.CanJob(VarJobBase.GetDebugJobType(VatJob.ForceValues))) {
                return false;
            }

            if (device.IsForceJobRunning && !((VarTableForceStatus)device.GetActiveForceTable()).ForceJob.IsOwnerOfPhysicalForceJob) {
                // there is a another ForceJob started from another instance of the VT do not allow to modify th VF!
                return false;
            }

            if (device.IsForceJobRunning && !((VarTableForceStatus)device.GetActiveForceTable()).ForceJob.IsStarted) {
                return false;
            }

            if (!(device.CurrentOperatingState.IsActive)) {
                return false;
            }

            if (!va.CanForceAddress()) {
                return false;
            }

            // if an address is obsolete you then can set the value in vat

            // VT-SMRD53831
            // VT-SMRD53381 in marked operands I want to have a possible remove command
            if (addr.IsForced && (addr.MaxForceMark & Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks.ObsoleteStartUp) > 0
                || ((null != va.ForceValue) && va.ForceValue.IsInJob)) {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Adds a line to the force job. 
        /// </summary>
        /// <param name="varLine">The varLine to add.</param>
        /// <param name="jobResultAsync">The result of the job.</param>
        /// <returns>True if added.</returns>
        public override bool ForceLineInRunningForceJob(IVarLine varLine, PLInterface.PLDebug.JobResultHandler jobResultAsync)
        {

            if (varLine == null) {
                return false;
            }

            if (!this.CanForceLineInRunningForceJob(varLine)) {
                return false;
            }

            // The status table comes from the line's own device, not this.Device. Both are the
            // same device only because the line must belong to this table.
            VarTableForceStatus forceStatusTable = (VarTableForceStatus)varLine.Address.GetDevice().GetActiveForceTable();

            if (forceStatusTable == null) {
                return false;
            }

            // Checked is set before CheckedForJob is read. When the job refuses the line, Checked
            // stays true.
            if (!varLine.ForceValue.Checked) {
                varLine.ForceValue.Checked = true;
            }
            if (!varLine.ForceValue.CheckedForJob) {
                // obsolete oder other crosspage pressent and forcing not allowed
                return false;
            }

            return forceStatusTable.ForceJob.ForceLine((VarLine)varLine, jobResultAsync);
        }



        /// <summary>
        /// Removes the given line from the current force job.
        /// </summary>
        /// <param name="varLine">The line to remove.</param>
        /// <param name="jobResultAsync">The result of the job.</param>
        /// <returns>True if successfully removed.</returns>
        public override bool RemoveLineFromRunningForceJob(IVarLine varLine, PLInterface.PLDebug.JobResultHandler jobResultAsync) {
            if (varLine == null) {
                return false;
            }

            if (!CanRemoveLineFromRunningForceJob(varLine)) {
                return false;
            }

            VarTableForceStatus forceStatusTable = (VarTableForceStatus)varLine.Address.GetDevice().GetActiveForceTable();

            if (forceStatusTable == null) {
                return false;
            }

            // The value is unchecked before RemoveLine runs, and it stays unchecked whatever
            // RemoveLine returns.
            if (varLine.ForceValue.Checked) {
                varLine.ForceValue.Checked = false;
            }

            return forceStatusTable.ForceJob.RemoveLine(varLine, jobResultAsync);
        }

        #endregion

        #region FORCE JOB TABLE STATE

        /// <summary>
        /// Gets the type of the vat table.
        /// </summary>
        /// <value>The type of the vat table.</value>
        public override string TableType {
            get {
                return VatStringDefs.Tables.Force;
            }
        }
        #endregion

        #region FORCE HANDLING

        /// <summary>
        /// Appends the VarLine argument as a new VarLine to the end of the Table. The line object holds all necessary information,
        /// e.g. DataAddress, format... The return value is the index, where the new VarLine has been inserted.
        /// </summary>
        /// <param name="line">VarLine contains the force table object structure (non-editable), default = null</param>
        /// <param name="deleteLineIfInvalid">if set to <c>true</c> [delete line if invalid].</param>
        /// <returns>Numeric index of the force line within the force-table</returns>
        public override IVarLine AppendCopyOfVarLine(VarLine line, bool deleteLineIfInvalid) {
            if (line == null) {
                return null;
            }
            IVarAddressInternal addr = line.Address;
            if (addr == null || addr.Operand == null || string.IsNullOrEmpty(addr.Operand.AbsDispString) || !addr.IsValid) {
                return null;
            }
            VarValue vltemp = (VarValue)line.ForceValue;
            if (vltemp == null) {
                return null;
            }
            int appendPosition;
            // A new line goes before the current last row, or at index 0 in an empty table. With 3
            // rows the copy goes to index 2, and the old last row moves to index 3.
            if (this.VarLineCollection.Count == 0)
                appendPosition = 0;
            else
                appendPosition = this.VarLineCollection.Count - 1;
            VarLine vl1 = this.VarLineCollection.InsertNewVarLineAt(appendPosition) as VarLine;
            if (vl1 == null) {
                return null;
            }

            // Byte-width simple-access operands get their ident built from range, offset, width
            // and modifier. All other operands are set by parsing the display string.
            if (addr.Operand is ISimpleAccess && addr.Operand.Width == OperandWidth.Byte) {
                /* 
			      * For /Welrator-Byte-Adressen/ which are accessed with the Window 'Variablentabelle', an Range-Check is necessary. For example it should not be possible to write 
			      * the value 5040 in the Byte-Operand EB 1. In this case should be written the value 255. That means the value should be cutted, so its in the Range from 0..255. In SysViewer 
			      * such a Range-Check does already exist, so we have to map only the EB-Operand to a valid object. 
			      * 
			      * Note: This is only required for Byte-Operands!
			      */
                ISimpleAccess sa = (ISimpleAccess)addr.Operand;
                IIdent id = IdentAccess.CreateSimpleAccess(sa.Range, sa.AbsOffset, sa.Width, sa.SimAccModifier,
                                                           vl1.Address.XRefLocation);
                vl1.Address.SetIdentWithoutParsing(id);
            }
            else
            {
                vl1.Address.SetAddressString(addr.Operand.AbsDispString);
            }
            IVarValueInternal tempForceVar = vl1.ForceValue;
            Format format = vl1.DefaultFormat;
            // Both lines are switched to Hex for the value transfer and the comparison below, and
            // their formats are restored afterwards. On the delete path only the source format is
            // restored, because the copy is deleted.
            vl1.DefaultFormat = Format.Hex;//temporary set to Hex to avoid leading zeros/rounding Dn-violations
            Format oldFormat = line.DefaultFormat;
            line.DefaultFormat = Format.Hex;//temporary set to Hex to avoid leading zeros/rounding Dn-violations
            vl1.Properties["Value"].PropertyValue = vltemp.UserValue;
            // The intention flag is set only around the value and checkbox assignments, so only
            // the copied checked state is treated as the user's intention.
            vl1.KeepUserCheckedIntention = true;
            // The checkbox is written only when the states differ, which avoids a change event
            // that sets the same value again.
            if (tempForceVar.Checked != vltemp.Checked) {
                vl1.Properties["ForceValueCheckBox"].PropertyValue = vltemp.Checked;
            }
            vl1.KeepUserCheckedIntention = false;

            // With deleteLineIfInvalid, the copy must reproduce the operand display string, be
            // valid, carry the same user value and be checked. Otherwise both references are
            // cleared, the copy is deleted and null is returned.
            if (deleteLineIfInvalid) {
                // VT-SMRD29842 UT runs into assert due to internal ident string marker which means hide the string formatting
                if (vl1.Address == null || vl1.Address.Operand == null || vl1.Address.Operand.AbsDispString == null ||
                    addr.Operand.AbsDispString != vl1.Address.Operand.AbsDispString ||
                    !vl1.Address.IsValid || tempForceVar.UserValue == null ||
                    !tempForceVar.IsValid || vltemp.UserValue != tempForceVar.UserValue ||
                    !tempForceVar.Checked) {
                    vl1.ReferencedLine = null;
                    line.ReferencedLine = null;
                    DeleteLine(vl1);
                    line.DefaultFormat = oldFormat;
                    return null;
                }
            }

            // The pairing is mutual. MergeForcedLine relies on this when it appends a copy of a
            // status line, because the copy becomes that status line's partner.
            vl1.ReferencedLine = line;
            line.ReferencedLine = vl1;

            line.DefaultFormat = oldFormat;
            vl1.DefaultFormat = format;

            return vl1;
        }

        internal override void DisposeJobs(bool connectionClosed) {
            if (this.VarJobCollection == null) {
                return;
            }

            VarOfflineForceJob myOfflineForceJob = this.VarJobCollection.GetOfflineForceJob();

            if (myOfflineForceJob != null) {
                // The job is removed from the collection before it is disposed, so the collection
                // never hands out a disposed job.
                this.VarJobCollection.RemoveOfflineForceJob(myOfflineForceJob);
                myOfflineForceJob.Dispose();
            }

            if (this.Device != null) {
                VatDevice vatDevice = (VatDevice)this.Device;
                if (vatDevice != null) {
                    vatDevice.DeviceResultEvent -= this.OnConnectionStateChange;
                    vatDevice.ConditionChangedEvent -= this.OnDeviceConditionChange;
                    vatDevice.DebugMarkJobExtendedEvent -= this.OnDebugMarkJobChange;
                }
            }
            base.DisposeJobs(connectionClosed);
        }

        /// <summary>
        /// Rebuilds the offline job in online mode.
        /// </summary>
        internal override void RebuildOfflineJobInOnlineMode() {
            if (this.VarJobCollection == null) {
                return;
            }

            // Only cyclic force jobs are rebuilt.
            IEnumerable<VarJob> varJobList = this.VarJobCollection.GetJobs(VatJob.ForceValues, ExecutionModeFilter.Cyclic);

            foreach (VarJob varJob in varJobList) {
                varJob.RebuildOfflineJobInOnlineMode();
            }
        }


        /// <summary>
        /// Rebuilds the offline job in offline mode.
        /// </summary>
        internal override void RebuildOfflineJobInOfflineMode() {
            if (this.VarJobCollection == null) {
                return;
            }

            IEnumerable<VarJob> varJobList = this.VarJobCollection.GetJobs(VatJob.ForceValues, ExecutionModeFilter.Cyclic);

            foreach (VarJob varJob in varJobList) {
                varJob.RebuildOfflineJobInOfflineMode();
            }
        }

        #endregion

        #region FORCE FUNCTIONALITY

        /// <summary>
        /// Returns true, if there are at least one VarValue object in the internal list of value checked for force job.
        /// </summary>
        public override bool ContainsLinesToForce {
            get {
                if (this.ForceValueList != null && this.ForceValueList.Count > 0) {
                    return true;
                } else {
                    return false;
                }
            }
        }


        /// <summary>
        /// Gets the force value list.
        /// </summary>
        public override IList<VarValue> ForceValueList {
            get {
                return this.m_ForceValueList;
            }
        }





        /// <summary>
        /// Verifies, if the offline ForceJob is undergone offline actions.
        /// </summary>
        public override bool ContainsModifiedOfflineForceJob {
            get {
                if (this.VarJobCollection != null) {
                    VarOfflineForceJob offlineFF = this.VarJobCollection.GetOfflineForceJob();
                    if (offlineFF != null && offlineFF.IsModified) {
                        if ((offlineFF.ChangedVarLines != null && offlineFF.ChangedVarLines.Count > 0) ||
                            (offlineFF.AddedVarLines != null && offlineFF.AddedVarLines.Count > 0)
                            ) {
                            // On a Plus device, changes are not reported while another instance
                            // owns the running physical force job, so that instance's force job is
                            // left untouched.
                            if (offlineFF.VatDevice.IsPlusDevice && offlineFF.VarForceJob.IsJobRunning && !offlineFF.VarForceJob.IsOwnerOfPhysicalForceJob) {
                                // Wenn dieser Job nicht der Owner ist und wenn die Zielbaugruppe eine PLUS_Device ist

                                // nichts machen
                            } else {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }



        /// <summary>
        /// Returns, if the force table contains only valid operands.
        /// </summary>
        public override bool OfflineForceJobContainsOnlyValidOperands {
            // True when there is no offline job, or when it lists no line it cannot force into the
            // process image.
            get {
                bool returnValue = true;
                if (this.VarJobCollection != null) {
                    VarOfflineForceJob offlineFF = this.VarJobCollection.GetOfflineForceJob();
                    if (offlineFF != null) {
                        if (offlineFF.VarLineListNotInJobCannotForceProcessImage != null
                            && offlineFF.VarLineListNotInJobCannotForceProcessImage.Count > 0) {
                            returnValue = false;
                        }
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Centralized method for adding lines to Forcejob
        /// </summary>
        /// <param name="line">The line to add.</param>
        /// <param name="vatDevice">The device.</param>
        /// <returns>The result.</returns>
        public override AppendJobResult AddLineToForceJob(VarLine line, IVatDevice vatDevice) {
            // The default result is also returned when the force value is null or unchecked, in
            // which case nothing was appended.
            AppendJobResult appendResult = AppendJobResult.NoConnectionToIO;

            IVarValue forceValue = line.ForceValue;
            if (forceValue != null && forceValue.Checked) {
                VarOfflineForceJob offlineForceJob = this.GetVarOfflineForceJob(vatDevice);
                appendResult = offlineForceJob.Append(line);
            }

            return appendResult;
        }

        /// <summary>
        /// Adds a VarValue to the internal force list. In that case IsChecked of the VarValue should set to true.
        /// </summary>
        /// <param name="item">The VarValue which is contained in a VarLine and should be added to the internal force list.</param>
        /// <returns>
        /// Returns true, if the VarValue was succesfully added and otherwise false.
        /// </returns>
        public override bool AddForceValue(VarValue item) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }

            if (item.Line == null) {
                throw new ArgumentException("The value is not attached to a line.", "item");
            }

            // Muted lines and unchecked values are never added. A value already in the list
            // returns true without a second append.
            if (item.Line.Mute || !item.Checked) {
                // as we do not add this value.line within the current action ==> lets return false
                return false;
            }

            if (this.ForceValueList == null) {
                this.m_ForceValueList = new List<VarValue>();
            }
            if (this.ForceValueList.Contains(item)) {
                return true;
            }

            IVarLineInternal line = item.Line;
            VatDevice device = line.Address.GetDevice() as VatDevice;
            if (device == null) {
                return false;
            }

            // The job-capability check applies only while connected. Offline, the line goes
            // straight to the offline force job.
            if (device.IsConnected() && !device.CanJob(VarJobBase.GetDebugJobType(VatJob.ForceValues))) {
                return false;
            }

            VarLine varLine = (VarLine)line;
            AppendJobResult appendJobResult = this.AddLineToForceJob(varLine, line.Address.GetDevice());
            if (appendJobResult != AppendJobResult.Ok) {
                return false;
            }

            // The value joins the list only after the offline job accepted the line, so a rejected
            // line leaves the list unchanged.
            this.ForceValueList.Add(item);
            return true;

        }

        /// <summary>
        /// REmoves a VarValue from the internal force list.
        /// </summary>
        /// <param name="item">The VarValue which is contained in a VarLine and should be removed from the internal force list.</param>
        /// <param name="ignoreCheckedProperty">Flags if the checked property of the value should be ignored when removing.</param>
        /// <returns>
        /// Returns true. if the VarValue was succesfully removed and otherwise false.
        /// </returns>
        public override bool RemoveForceValue(VarValue item, bool ignoreCheckedProperty) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }

            if (item.Line == null) {
                throw new ArgumentException("The value is not attached to a line.", "item");
            }

            // Unless ignoreCheckedProperty is set, a checked value is kept and false is returned.
            if (!ignoreCheckedProperty && item.Checked) {
                return false;
            }

            IVarLineInternal line = item.Line;
            VarOfflineForceJob ffJob = this.GetVarOfflineForceJob(line);


            if (ffJob != null) {
                // If the job refuses the removal, the value stays in the list. A value absent from
                // the list still returns true.
                if (!ffJob.RemoveLine(line, ignoreCheckedProperty)) {
                    return false;
                }
            }

            if (this.ForceValueList != null && this.ForceValueList.Contains(item)) {
                this.ForceValueList.Remove(item);
            }
            return true;
        }
        /// <summary>
        /// Used to add a force value to the list of forced value without changing the checked property of the value
        /// </summary>
        /// <param name="item">A forceable value</param>
        public override void AddValueToForceValueListImplicitely(IVarValue item) {
            if (item == null) {
                return;
            }
            if (this.ForceValueList == null) {
                this.m_ForceValueList = new List<VarValue>();
            }
            // The cast requires a VarValue. The list never holds duplicates.
            if (!this.ForceValueList.Contains((VarValue)item)) {
                this.ForceValueList.Add((VarValue)item);
            }
        }
        /// <summary>
        /// Used to remove a force value from the list of forced value without changing the checked property of the value
        /// </summary>
        /// <param name="item">A forceable value</param>
        public override void RemoveValueFromForceValueListImplicitely(IVarValue item) {
            if (item == null) {
                return;
            }
            if (this.ForceValueList == null) {
                return;
            }
            if (this.ForceValueList.Contains((VarValue)item)) {
                this.ForceValueList.Remove((VarValue)item);
            }
        }

        /// <summary>
        /// Returns the instance of the offline force job.
        /// </summary>
        /// <param name="line">The <see cref="VarLine" />.</param>
        /// <returns>Returns a object that represents the instance of the existing offline force job. The result can be null.</returns>
        public override VarOfflineForceJob GetVarOfflineForceJob(IVarLine line) {
            // The line argument is not used. This overload never creates a job and returns null
            // when none exists.
            VarOfflineForceJob ffJob = null;
            if (this.VarJobCollection != null) {
                ffJob = this.VarJobCollection.GetOfflineForceJob();
            }
            return ffJob;

        }
        #endregion

        #region FORCE BUTTONS

        /// <summary>
        /// Condition on the gui that indicates if the force button should be enabled.
        /// </summary>
        /// <returns>True if the force button can be pushed.</returns>
        public override bool CanForce() {

            //VT-SMRD61316 another defense line. once force show values is executed please no other forcing operations or other wise we get DN violations!
            if (this.MustShowForceValues()) {
                return false;
            }

            if (!this.ContainsLinesToForce) {
                VarTableForceStatus forceStatusTable = (VarTableForceStatus)this.Device.GetActiveForceTable();
                if (forceStatusTable != null) {
                    if (this.ContainsModifiedOfflineForceJob && this.ContainsLinesToForce == false) {
                        if (((VarTableForceStatus)(this.Device.GetActiveForceTable())).IsForcing == true
                            && this.ContainsModifiedOfflineForceJob
                            && this.OfflineForceJobContainsOnlyValidOperands
                            && ((VarTableForceStatus)(this.Device.GetActiveForceTable())).ForceJob.IsOwnerOfPhysicalForceJob
                            && ((VarTableForceStatus)(this.Device.GetActiveForceTable())).ForceJob.IsStarted) {
                            return true;
                        }
                    }
                }
                return false;
            }
            if (!this.ContainsModifiedOfflineForceJob) {
                return false;
            }

            if (!this.OfflineForceJobContainsOnlyValidOperands) {
                return false;
            }
            VatDevice device = (VatDevice)this.Device;

            if (!device.IsConnected()) {
                return false;
            }
            if (!device.CurrentOperatingState.IsActive) {
                return false;
            }

            if (device.OfflineOnlineMismatch) {
                return false;
            }

            if (!device.CanJob(VarJobBase.GetDebugJobType(VatJob.ForceValues))) {
                return false;
            }

            if (device.IsPeripheralOutputsEnabled == true) {
                return false;
            }
            if (device.IsPeripheralOutputsEnabledExternal == true) {
                return false;
            }
            if (device.IsForceJobRunning && !((VarTableForceStatus)device.GetActiveForceTable()).ForceJob.IsOwnerOfPhysicalForceJob) {
                // there is a another ForceJob started from another instance of the VT do not allow to modify th VF!
                return false;
            }
            if (device.IsForceJobRunning && !((VarTableForceStatus)device.GetActiveForceTable()).ForceJob.IsStarted) {
                return false;
            }
            // A forcing status table whose job is not started blocks the button, even when no
            // force job is reported running on the device.
            if (((VarTableForceStatus)device.GetActiveForceTable()).IsForcing && !((VarTableForceStatus)device.GetActiveForceTable()).ForceJob.IsStarted) {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Condition on the gui that indicates if the delete force button should be enabled.
        /// </summary>
        /// <returns>True if the delete force button should be enabled.</returns>
        public override bool CanForceDelete() {
            // True only when the status table has lines, is forcing, and this instance owns the
            // physical force job. MustShowForceValues is checked only in that case.
            VatDevice device = (VatDevice)this.Device;

            if (!device.IsConnected()) {
                return false;
            }

            if (device.OfflineOnlineMismatch) {
                return false;
            }

            if (!device.CurrentOperatingState.IsActive) {
                return false;
            }

            if (!device.CanJob(VarJobBase.GetDebugJobType(VatJob.ForceValues))) {
                return false;
            }

            if (device.IsPeripheralOutputsEnabled == true) {
                return false;
            }
            if (device.IsPeripheralOutputsEnabledExternal == true) {
                return false;
            }

            bool success = false;
            VarTableForceStatus fsTable = device.GetActiveForceTable() as VarTableForceStatus;
            if (fsTable != null) {
                if (fsTable.VarLineCollection != null && fsTable.VarLineCollection.Count > 0) {
                    if (fsTable.IsForcing && fsTable.ForceJob.IsOwnerOfPhysicalForceJob) {
                        //VT-SMRD61316 another defense line. once force show values is executed please no other forcing operations or other wise we get DN violations!
                        success = fsTable.IsForcing;
                        if (this.MustShowForceValues()) {
                            return false;
                        }
                    }
                }
            }
            return success;
        }


        /// <summary>
        /// Determines whether this instance can show force values.
        /// </summary>
        /// <returns>
        /// True, if this instance can show force values.  Otherwise, false.
        /// </returns>
        public override bool CanShowForceValues()
        {
            // Broader than MustShowForceValues: it is also true when a status line is paired with
            // a line of this table that no longer matches it in address overlap, raw value or
            // checked state.
            if (this.ShowForceValuesPreConditionsAreFullfilled() == false)
            {
                return false;
            }


            return this.CanExecuteUpdateForcedOperandsAndValues();
        }

        /// <summary>
        /// Determines whether this instance must show force values.
        /// </summary>
        /// <returns>
        /// True, if this instance must show force values.  Otherwise, false.
        /// </returns>
        public override bool MustShowForceValues()
        {
            // True while some non-empty status line is unpaired or paired with a line of another
            // table. While it is true, CanForce, CanForceLineInRunningForceJob and CanForceDelete
            // return false, so forcing from this table stays blocked until the forced values are
            // shown here.
            if (this.ShowForceValuesPreConditionsAreFullfilled() == false)
            {
                return false;
            }
            return this.MustExecuteUpdateForcedOperandsAndValues();
        }


        /// <summary>
        /// Checks the device and force status conditions that are required to show the force values.
        /// </summary>
        /// <returns>True, if the device is connected, can force and its force status table is forcing.</returns>
        private bool ShowForceValuesPreConditionsAreFullfilled()
        {
            VatDevice device = this.Device as VatDevice;
            if (device == null || !device.IsConnected())
            {
                return false;
            }
            if (!device.CanJob(VarJobBase.GetDebugJobType(VatJob.ForceValues)))
            {
                return false;
            }
            VarTableForceStatus forceStatusTable = device.GetActiveForceTable() as VarTableForceStatus;
            if (forceStatusTable == null || forceStatusTable.VarLineCollection == null || forceStatusTable.VarLineCollection.Count <= 0 || !forceStatusTable.IsForcing)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Determines whether the forced operands and values can be updated into this table.
        /// </summary>
        /// <returns>True, if at least one force status line is not merged or differs from its referenced line.</returns>
        private bool CanExecuteUpdateForcedOperandsAndValues()
        {
            if (this.MustExecuteUpdateForcedOperandsAndValues())
            {
                return true;
            }
            VarTableForceStatus forceStatusTable = this.Device.GetActiveForceTable() as VarTableForceStatus;
            for (int count = forceStatusTable.VarLineCollection.Count, i = 0; i < count; i++)
            {
                VarLine forceStatusLine = (VarLine)forceStatusTable.VarLineCollection[i];
                if (!forceStatusLine.IsEmpty && !LinesEqualsItsReferencedLine(forceStatusLine))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Determines whether the forced operands and values must be updated into this table.
        /// </summary>
        /// <returns>True, if at least one force status line is not referenced by a line of this table.</returns>
        private bool MustExecuteUpdateForcedOperandsAndValues()
        {
            VarTableForceStatus forceStatusTable = (VarTableForceStatus)this.Device.GetActiveForceTable();
            for (int i = 0; i < forceStatusTable.VarLineCollection.Count; i++)
            {
                VarLine forceStatusLine = (VarLine)forceStatusTable.VarLineCollection[i];
                if (forceStatusLine.IsEmpty)
                {
                    continue;
                }
                if (forceStatusLine.ReferencedLine == null || forceStatusLine.ReferencedLine.Table != this)
                {
                    return true;
                }
            }
            return false;
        }
        
        
        /// <summary>
        /// Shows the force values.
        /// </summary>
        /// <returns>
        /// The <see cref="VarLine"/>
        /// </returns>
        public override IVarLine ShowForceValues() {

            // Each status line takes one of four paths. Unpaired lines are merged. Lines paired
            // outside this table, or with a partner that has no table, are unlinked and merged
            // again. Lines paired here that differ are unlinked and merged again. Lines paired
            // here that match are left alone.
            IVarLine ret = null;

            if (!this.CanShowForceValues()) {
                return ret;
            }
            VatDevice device = this.Device as VatDevice;
            if (device == null) {
                return ret;
            }

            VarTableForceStatus forceStatusTable = device.GetActiveForceTable() as VarTableForceStatus;
            if (forceStatusTable == null || forceStatusTable.VarLineCollection == null || forceStatusTable.VarLineCollection.Count <= 0 || !forceStatusTable.IsForcing) {
                return ret;
            }

            // While this flag is set, TryToLinkLineToForceStatusTable returns at once. The
            // references are then set only by MergeForcedLine in the loop below.
            this.m_IsExecutingShowForceValues = true;

            List<IVarLine> touchedLines = new List<IVarLine>(forceStatusTable.VarLineCollection.Count);

            for (int i = 0; i < forceStatusTable.VarLineCollection.Count; i++)
            {
                VarLine vl = (VarLine)forceStatusTable.VarLineCollection[i]; 
                if (vl.ReferencedLine == null)
                {
                    IVarLine cdl = this.MergeForcedLine(vl);

                    if (cdl != null)
                    {
                        touchedLines.Add(cdl);
                    }

                    continue;
                }

                if (null == vl.ReferencedLine.Table || (null != vl.ReferencedLine.Table && vl.ReferencedLine.Table != this))
                {
                    this.RemoveOldReferenceOfLine(vl);
                    IVarLine cdl = this.MergeForcedLine(vl);
                    if (cdl != null)
                    {
                        touchedLines.Add(cdl);
                    }
                }
                else if (null != vl.ReferencedLine.Table && vl.ReferencedLine.Table == this && !LinesEqualsItsReferencedLine(vl))
                {
                    this.RemoveOldReferenceOfLine(vl);
                    IVarLine cdl = this.MergeForcedLine(vl);
                    if (cdl != null)
                    {
                        touchedLines.Add(cdl);
                    }
                }
            }

            // Touched lines go into the force value list and get a view refresh only when a view
            // exists. Without a view the method returns null, even when lines were merged.
            if (this.VarTableView!=null && touchedLines != null && touchedLines.Count > 0) 
            {
                ret = touchedLines[0];
                for (int k = 0; k< touchedLines.Count; k++)
                {
                    // VT-SMRD66600: Value was not shown in Monitoringvalue after checking the line and showing force values
                    this.AddValueToForceValueListImplicitely(touchedLines[k].ForceValue);
                    ((VarLine)touchedLines[k]).VarLineView.DoUpdatedLineChange();

                    // The result is the touched line with the lowest LineNum. For touched lines 7,
                    // 3 and 5, line 3 is returned.
                    if (ret.LineNum > touchedLines[k].LineNum) 
                    {
                        ret = touchedLines[k];
                    }
                }
            }
            // The flag is cleared before the offline job is rebuilt and the checked collisions are
            // stored, so both steps see the final references.
            this.m_IsExecutingShowForceValues = false;

            this.UpdateVarOfflineForceJob(device);


            Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling.StoreCheckedCollisions scc = new Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling.StoreCheckedCollisions();
            scc.StoreCheckedCollisons(this);

            return ret;
        }
        #endregion

        #region Verification

        /// <summary>
        /// Should be called to trigger a verification of the actual known force status objects.
        /// </summary>
        public override void VerifyForceStatus() {
            throw new NotImplementedException("VerifyForceStatus is not implemetned jet!");
        }
        #endregion

        #region ForceTable event handler

        /// <summary>
        /// Called by each IVarForceJob if a requested job was performed.
        /// </summary>
        /// <param name="resultObject">The VarJob that raised the event</param>
        /// <param name="resultArgs">The result of the VarJob</param>
        public override void OnVarForceJobResult(object resultObject, JobResultArgs resultArgs) {
            if (resultObject == null || resultArgs == null) {
                return;
            }
            if (this.IsDisposed || this.IsDisposing) {
                return;
            }

            // Only results from a VarForceJob are handled.
            VarForceJob job = resultObject as VarForceJob;
            if (job == null) {
                return;
            }

            switch (resultArgs.Result) {
                case JobResult.NoConnection: {
                    // When the force job was recreated, all lines are linked again to the new
                    // status lines before clients are notified.
                    if (job.IsRecreatedForceJob) {
                        this.TryToLinkAllLinesToForceStatusTable();
                    }
                    this.FireClientNotification(resultObject, resultArgs);
                    break;
                }
                case JobResult.ParameterError: {
                    this.FireClientNotification(resultObject, resultArgs);
                    break;
                }
                case JobResult.UpdateFailure: {
                    // if this JobResult with Message {"Job is already forced by another application."} is synmatic shown once beforehand,
                    // Security relevant --> CPU does not support status from multiple forcing applications, So no one else should be able to force any value
                    this.FireClientNotification(resultObject, resultArgs);
                    break;
                }
                case JobResult.Ok: {
                    this.FireClientNotification(resultObject, resultArgs);
                    break;
                }
                // Unknown, ConnectionTerminated, DisableRequested and all other results send no
                // client notification.
                case JobResult.Unknown: {
                    break;
                }
                case JobResult.ConnectionTerminated: {
                    // No further notification of this result necessary, because the FC connection change handler will perform that.
                    break;
                }
                case JobResult.DisableRequested:
                //fall through debig mark job handler VT-SMRD70364 3.2.1 fc and debu mark conflict
                default:
                    break;
            }
        }
        #endregion


    }
}
