using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Value;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Views;
using Siemens.Welrator.Lang.VatService.Businesslogic.Device;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.Unification.Settings;
using Siemens.Welrator.Lang.VatService.Internal;
using DebugMarkJobChanges = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.MarkJobChanges;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
	/// <summary>
	/// Represents a force status table.
	/// </summary>
	internal class VarTableForceStatus : VarTableBase, IVarTableForceStatus
	{
		#region private fields
		bool m_IsMonitoring = false;
		int m_MonitorWaitTime = 0;

		bool m_IsForcing = false;

		//collection with parameters
		int m_MonitorSingleShotWaitTime = 0;
		IVarLine[] m_MonitorSingleShotVarLines = null;
		int m_CurrentTopRow;
		int m_CurrentBottomRow;
		private bool m_MergeForceJob = true;
		private IList<VarValue> m_ForceValueList = null;

		private bool m_IsReadOnly = false;
		bool m_JobConversionDone = false;
		private IVarTableView m_VarTableView;
		private IList<IVarTrigger> m_PreDefinedTriggers;

		private DeviceResultHandler m_DeviceResultEvent;
		#endregion

		#region internally used properties

		internal bool JobConversionDone
		{
			get { return m_JobConversionDone; }
			set { m_JobConversionDone = value; }
		}

		/// <summary>
		/// Gets the plus force job.
		/// </summary>
		/// <value>The plus force job.</value>
		internal VarForceJob ForceJob
		{
			get
			{
				// Verify on Null reference.
				if (VarJobCollection == null)
				{
					return null;
				}

				// Return the requested job.
				return VarJobCollection.FindJob(VatJob.Force, null, ExecutionMode.Cyclic) as VarForceJob;
			}
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets the comment line support for this table.
		/// </summary>
		/// <value>The comment line support.</value>
		public override ICommentLineSupport CommentLineSupport
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether is an Expert VAT table or not.
		/// </summary>
		/// <value><c>true</c> if this instance is an expert table; otherwise, <c>false</c>.</value>
		public override bool ExpertMode
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region ctor
		public VarTableForceStatus(VatService service, IVarTableStorage storage, IVatDeviceInternal vatDevice)
			: base(service, storage)
		{
			MunichMode = true;
			Device = vatDevice;

			((VatDevice)Device).DeviceResultEventHighPriority += new DeviceResultHandler(OnConnectionStateChange);
			((VatDevice)Device).DebugMarkJobExtendedEvent += new JobResultHandler(OnDebugMarkJobChange);
		}
		#endregion        

		#region internally used methods

		/// <summary>
		/// Stops & removes the running force job, so we are ready to install a new one.
		/// </summary>
		internal void AllowReCreatingForceJob()
		{
			ForceJob.CleanUpForceJob();
			CleanVarTableForce();
			// --> Recreate job on next connect(only true, if we have the owner of the job)
			m_MergeForceJob = true;
		}

		internal void UpdateAfterForceJobRemoved()
		{
			if (ForceJob != null)
			{
				ForceJob.UpdateAfterForceJobRemoved();
				m_MergeForceJob = false;
			}
		}
		/// <summary>
		/// Gets the var offline force job.
		/// </summary>
		/// <param name="varTable">Var Table Internal</param>
		/// <returns>IVarOfflineForceJob</returns>
		internal IVarOfflineForceJob GetNewVarOfflineForceJob(IVarTableInternal varTable)
		{
			if (Device == null)
			{
				return null;
			}
			return ForceJob.GetNewVarOfflineForceJob(varTable);
		}

		/// <summary>
		/// Merges the force job.
		/// </summary>
		internal void MergeForceJob()
		{
			if (ForceJob != null)
			{
				ForceJob.ReCreateForceJob();
				m_MergeForceJob = false;
			}
		}

		internal VarJob GetVarJob(IVarLine line, VatJob jobType, bool singleShot)
		{
			VarJob varJob = null;
			// Without a value of the requested kind, no job lookup happens and null is returned.
			if (VarJobCollection != null && line.GetValue(jobType) != null)
			{
				varJob = GetVarJob(jobType, line.GetValue(jobType).GetTrigger(), singleShot);
			}
			return varJob;
		}

		/// <summary>
		/// Single shot always uses the shared predefined "Now" trigger and ignores the given
		/// trigger. A null trigger finds a job only for Force.
		/// </summary>
		internal VarJob GetVarJob(VatJob jobType, IVarTrigger varTrigger, bool singleShot)
		{
			VarJob varJob = null;
			if (singleShot)
			{
				// Search for a "SingleShot Once" job.
				varJob = VarJobCollection.FindJob(jobType, VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.Now), ExecutionMode.SingleShot);
			}
			else
			{
				if (varTrigger != null)
				{
					if (varTrigger.Cyclic)
					{
						// Search for a cyclic job.
						varJob = VarJobCollection.FindJob(jobType, varTrigger, ExecutionMode.Cyclic);
					}
					else
					{
						// Search for a "Once" job.
						varJob = VarJobCollection.FindJob(jobType, varTrigger, ExecutionMode.Once);
					}
				}
				else if (VatJob.Force == jobType)
				{
					varJob = VarJobCollection.FindJob(jobType, null, ExecutionMode.Cyclic);
				}
			}
			return varJob;
		}

		// Force user variables
		internal bool IsForcingDebugDataAddress(IDebugDataAddress debugDataAddress)
		{
			if (debugDataAddress == null)
			{
				return false;
			}

			if (ForceJob == null)
			{
				return false;
			}

			return ForceJob.IsForcingDebugDataAddress(debugDataAddress);
		}

		// Force user variables
		internal bool IsForcingDebugValue(IDebugValue debugValue)
		{
			if (debugValue == null)
			{
				return false;
			}

			if (ForceJob == null)
			{
				return false;
			}

			return ForceJob.IsForcingDebugValue(debugValue);
		}

		#endregion
		#region VarTableBase Members

		/// <summary>
		/// Indicates whether the table is servergenerated.
		/// Global tables are generated by service.
		/// </summary>
		public override bool IsGlobal
		{
			get
			{

				return false;
			}
		}

		/// <summary>
		/// Gets the current top row.
		/// </summary>
		/// <value>The current top row.</value>
		public override int CurrentTopRow
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Gets the current bottom row.
		/// </summary>
		/// <value>The current bottom row.</value>
		public override int CurrentBottomRow
		{
			get
			{
				return VarLineCollection.Count;
			}
		}

		/// <summary>
		/// Gets the var table view.
		/// </summary>
		/// <value>The var table view.</value>
		public override IVarTableView VarTableView
		{
			get
			{
				return m_VarTableView;
			}
			set
			{
				m_VarTableView = value;
			}
		}


		/// <summary>
		/// Determines whether this instance is read only.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is read only; otherwise, <c>false</c>.
		/// </returns>
		public override bool IsReadOnly
		{
			get
			{
				return m_IsReadOnly;
			}
			set
			{
				m_IsReadOnly = value;
			}
		}

		/// <summary>
		/// Opens this instance.
		/// </summary>
		public override void Open()
		{
			// Verify if the table has allready been initialized.
			if (IsInitializedCompletely)
			{
				return;
			}
			else if (JobLimitationExceededHandlerProperty == null)
			{
				// The job limitation handler must exist before the force job is created, because
				// the job subscribes to it only at creation.
				JobLimitationExceededHandlerProperty = new JobLimitationExceeded(OnJobLimitationExceeded);
			}

			base.Open();

			// Create Force Job (only valid in online mode).
			CreateVarForceJob();
			// Disallow the editing of the table.
			IsReadOnly = true;
			// Merging with a force job already running on the controller happens only when the
			// device is connected at open.
			if (Device.IsConnected())
			{
				RecreateRunningForceJob();
			}
		}

		/// <summary>
		/// Appends a copy of a var line the force table.
		/// </summary>
		/// <param name="line">The source line.</param>
		/// <param name="deleteLineIfInvalid">true = deletes the force line in case of doing something wrong with it</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">a <see langword="null"/> reference was used in a invalid way</exception>        
		public override IVarLine AppendCopyOfVarLine(VarLine line, bool deleteLineIfInvalid)
		{
			if (line == null)
			{
				throw new ArgumentNullException("line");
			}

			// Enable editing of the table.
			IsReadOnly = false;

			try
			{
				IVarAddressInternal address = line.Address;

				// The operand must have a non-empty absolute display string and be valid before it
				// is copied. Otherwise an ArgumentException is thrown.
				if (address == null || address.Operand == null || String.IsNullOrEmpty(address.Operand.AbsDispString) || !address.IsValid)
				{
					throw new ArgumentException("A line with an invalid operand address cannot be added to the force table.");
				}

				// Only force values that are set, valid and checked for a job may be copied into
				// the table.
				if (line.ForceValue == null || String.IsNullOrEmpty(line.ForceValue.UserValue) || !line.ForceValue.IsValid ||
					!line.ForceValue.CheckedForJob)
				{
					throw new ArgumentException("A line with an invalid force value cannot be added to the force table.");
				}

				VarLine newLine = (VarLine)NewLine();
				// The ident and the constant are set without parsing, so the copy keeps the source
				// objects' meaning instead of re-reading their text.
				newLine.Address.SetIdentWithoutParsing(IdentAccess.CreateIdent(address.Operand));
				newLine.DefaultFormat = line.DefaultFormat;

				VarValue value = (VarValue)newLine.ForceValue;
				value.SetConstantWithoutParsing((IConstant)IdentAccess.CreateIdent(line.ForceValue.Constant));

				// Copy the checked status from the line (some times the user value is approved, but value is not marked as checked; is not only at Insert a an empty line in the table).
				if (!value.Checked)
				{
					value.Checked = line.ForceValue.Checked;
				}

				// The operand address representation and the address originale expression should really be the same, because it is the same address.
				if ((newLine.Address.Operand == null || newLine.Address.Operand.AbsDispString == null) || address.Operand.AbsDispString != newLine.Address.Operand.AbsDispString
					// Line validity                
					||
					!newLine.Address.IsValid
					// Value validity
					|| !value.IsValid || !value.CheckedForJob)
				{
					// Delete line --> Clean VarTableForce.
					DeleteLine(newLine);
					return null;
				}
				else
				{
					// The two lines reference each other, so changes to either can be traced back
					// to the other.
					newLine.ReferencedLine = line;
					line.ReferencedLine = newLine;
					// Automatically refresh Line
					if (VarTableView != null)
					{
						line.VarLineView.DoUpdatedLineChange();
					}
				}
				return newLine;
			}
			finally
			{
				IsReadOnly = true;
			}
		}

		/// <summary>
		/// Adds the force value.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>True if the force value is added.</returns>        
		public override bool AddForceValue(VarValue item)
		{

			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			if (item.Line == null)
			{
				throw new ArgumentException("The value is not attached to a line.", "item");
			}

			if (item.Line.Mute)
			{
				return false;
			}
			if (!item.Checked)
			{
				return false;
			}
			if (m_ForceValueList == null)
			{
				m_ForceValueList = new List<VarValue>();
			}
			// The item is already in the force list
			if (m_ForceValueList.Contains(item))
			{
				return true;
			}

			// A new line is added
			IVarLineInternal varLineInternal = item.Line;

			// Get the device from the line, otherwise try to get the device from the table
			VatDevice device = varLineInternal.Address.GetDevice() as VatDevice;
			if (device == null)
			{
				return false;
			}

			// Verify if the forcing is supported by PLC.
			if (device.IsConnected() && !device.CanJob(VarJob.GetDebugJobType(VatJob.Force)))
			{
				return false;
			}


			// Install / Try to add the line to the Force Job
			AppendJobResult linecreator = AddLineToForceJob((VarLine)varLineInternal, varLineInternal.Address.GetDevice());
			// Adding to List if no error was returned
			if (linecreator != AppendJobResult.OK)
			{
				return false;
			}
			// Add line to the forcevalue list
			ForceValueList.Add(item);
			return true;
		}

		/// <summary>
		/// Removes the force value.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="ignoreCheckedProperty">If set to true, then the checked state of the value is ignored and the value gets removed from list anyway</param>
		/// <returns>True if the force value is removed, otherwise false</returns>        
		public override bool RemoveForceValue(VarValue item, bool ignoreCheckedProperty)
		{

			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			if (item.Line == null)
			{
				throw new ArgumentException("The value is not attached to a line.", "item");
			}

			// A checked value stays forced unless the caller asks for the checked state to be
			// ignored.
			if (!ignoreCheckedProperty && item.Checked)
			{
				// Is already checked. It's not allowable to remove!
				return false;
			}

			//remove line from force job
			IVarLineInternal varLineInternal = item.Line;
			// If the force job refuses to drop the line, the value stays in the list.
			if (ForceJob != null && !ForceJob.RemoveLine(varLineInternal, ignoreCheckedProperty))
			{
				return false;
			}
			//remove line from the forcevalue list
			if (ForceValueList != null && ForceValueList.Contains(item))
			{
				ForceValueList.Remove(item);
				return true;
			}
			// True is returned even when the value was not in the list, as long as the job removal
			// succeeded.
			return true;

		}

		public override void AddValueToForceValueListImplicitely(IVarValue item)
		{
			if (item is null)
			{
				return;
			}

			if (m_ForceValueList == null)
			{
				m_ForceValueList = new List<VarValue>();
			}
			// Implicit add and remove change only the list and never talk to the force job.
			if (!m_ForceValueList.Contains((VarValue)item))
			{
				m_ForceValueList.Add((VarValue)item);
			}
		}

		public override void RemoveValueFromForceValueListImplicitely(IVarValue item)
		{
			if (item is null)
			{
				return;
			}

			if (ForceValueList == null)
			{
				return;
			}

			if (ForceValueList.Contains((VarValue)item))
			{
				ForceValueList.Remove((VarValue)item);
			}
		}

		/// <summary>
		/// Gets the var offline force job.
		/// </summary>
		/// <param name="line">Varline</param>
		/// <returns>VarOfflineForceJob</returns>
		public override VarOfflineForceJob GetVarOfflineForceJob(IVarLine line)
		{
			VarOfflineForceJob offlineForceJob = null;

			if (VarJobCollection != null)
			{
				offlineForceJob = VarJobCollection.GetOfflineForceJob();
			}
			return offlineForceJob;
		}

		/// <summary>
		/// Deletes the line.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <exception cref="VatServiceException">If deleting the line failed.</exception>
		public override void DeleteLine(IVarLine line)
		{
			bool result = VarLineCollection.DeleteVarLine(line);
			if (!result)
			{
				throw new VatServiceException("The VarLine could not be deleted.");
			}
		}


		/// <summary>
		/// Gets the size of this instance.
		/// </summary>
		/// <returns></returns>
		public override int GetSize()
		{
			return VarLineCollection.Count;
		}

		/// <summary>
		/// Gets a var line collection by its UID.
		/// </summary>
		/// <param name="uid">The UID.</param>
		/// <returns></returns>
		public override IVarLine GetVarLineByUid(int uid)
		{
			if (IsDisposed || IsDisposing)
			{
				return null;
			}

			if (VarLineCollection == null)
			{
				return null;
			}

			IVarLineCollection co = this.GetVarLineCollectionByUId(VarLineCollection, uid);
			if (co == null)
			{
				return null;
			}

			// The uid is resolved to a line number, and the line is then read by that index.
			int index = co.GetVarLine(uid).LineNum;
			IVarLine varLine = co[index];
			return varLine;
		}

		/// <summary>
		/// Gets the trigger names.
		/// </summary>
		/// <returns></returns>
		public override IList GetTriggerNames()
		{
			List<string> triggers = new List<string>();
			triggers.Add(PreDefinedTrigger.Smart.ToString());
			triggers.Add(PreDefinedTrigger.BeginCyclic.ToString());
			triggers.Add(PreDefinedTrigger.BeginOnce.ToString());
			triggers.Add(PreDefinedTrigger.EndCyclic.ToString());
			triggers.Add(PreDefinedTrigger.EndOnce.ToString());
			triggers.Add(PreDefinedTrigger.StopCyclic.ToString());
			triggers.Add(PreDefinedTrigger.StopOnce.ToString());

			return triggers;
		}

		/// <summary>
		/// Starts the jobs
		/// </summary>        
		/// <param name="iJob">The job type.</param>
		/// <param name="iWaitTime">The monitor wait time.</param>
		public override void StartJobs(VatJob iJob, int iWaitTime)
		{
			if (VarJobCollection == null)
			{
				return;
			}

			switch (iJob)
			{
				case VatJob.Monitor:
					{
						base.StartJobs(iJob, iWaitTime);
						break;
					}
				case VatJob.Modify:
					throw new VatServiceException("Modify is not supported within Force Tables.");
				case VatJob.Force:
					{
						StartForceJobs();
						break;
					}
				default:
					break;
			}
		}

		/// <summary>
		/// Stops the jobs.
		/// </summary>       
		/// <param name="iJob">The job type.</param>
		public override void StopJobs(VatJob iJob)
		{
			if (VarJobCollection == null)
			{
				return;
			}

			switch (iJob)
			{
				case VatJob.Monitor:
					{
						base.StopJobs(iJob);
						break;
					}
				case VatJob.Modify:
					throw new VatServiceException("Modify is not supported within Force Tables.");
				case VatJob.Force:
					{
						StopForceJobs();
						break;
					}
				default:
					break;
			}
		}

		/// <summary>
		/// Singles the shot.
		/// </summary>
		/// <param name="iJob">The job.</param>
		/// <param name="iWaitTime">The i wait time.</param>
		/// <param name="lines">The lines.</param>
		public override void SingleShot(VatJob iJob, int iWaitTime, IVarLine[] lines)
		{
			switch (iJob)
			{
				case VatJob.Monitor:
					m_MonitorSingleShotWaitTime = iWaitTime;
					m_MonitorSingleShotVarLines = lines;
					SingleShotMonitor();
					break;
				case VatJob.Modify:
					throw new VatServiceException("Modify is not supported within Force Tables.");
			}
		}

		/// <summary>
		/// Gets the job state.
		/// </summary>
		/// <param name="iJob">The job.</param>
		/// <returns></returns>
		public override VatJobState GetJobState(VatJob iJob)
		{
			throw new VatServiceException("This method has to be overwritten in the derived classes.");
		}

		/// <summary>
		/// Gets the size of the job.
		/// </summary>
		/// <param name="iJob">The i job.</param>
		/// <returns></returns>
		public override int GetJobSize(VatJob iJob)
		{
			throw new VatServiceException("This method has to be overwritten in the derived classes.");
		}

		/// <summary>
		/// Determines whether collison state is already changed.
		/// </summary>
		/// <param name="iJob">The i job.</param>
		/// <returns>
		/// 	<c>true</c> if [is collison changed]; otherwise, <c>false</c>.
		/// </returns>
		public override bool IsCollisonChanged(VatJob iJob)
		{
			throw new VatServiceException("This method has to be overwritten in the derived classes.");
		}
		#endregion

		#region ITableVariables Members

		/// <summary>
		/// Determines if the monitor job is running or not.
		/// </summary>        
		/// <value>
		/// 	<c>true</c> if is monitoring; otherwise, <c>false</c>.
		/// </value>
		public override bool IsMonitoring
		{
			get { return m_IsMonitoring; }
		}

		/// <summary>
		/// Gets or sets the monitor wait time(in milliseconds).
		/// </summary>
		/// <value>The monitor wait time.</value>
		public override int MonitorWaitTime
		{

			get
			{
				return m_MonitorWaitTime;
			}

			set
			{
				m_MonitorWaitTime = value;
			}
		}

		/// <summary>
		/// Verifies the monitor status.
		/// </summary>
		public override void VerifyMonitorStatus()
		{

			m_IsMonitoring = false;
			if (VarJobCollection != null)
			{
				// Verify all MonitorJobs for running jobs.
				IEnumerable<VarJob> varJobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnce);
				// Search for all jobs executed in tableview monitor mode
				foreach (VarJob varJob in varJobs)
				{
					// The comparison is by reference against the cached predefined trigger, so
					// both sides must come from the same trigger cache.
					if ((object)varJob.Trigger != (object)GetTriggerByName("Now") && varJob.IsJobRunning)
					{
						m_IsMonitoring = true;
						return;
					}
				}
			}
		}
		#endregion

		#region IVarTable Members

		/// <summary>
		/// A force table doesn't support modify.
		/// </summary>
		public override bool IsModifying
		{
			get { return false; }
		}

		/// <summary>
		/// Determines if the force job is running or not.
		/// </summary>        
		/// <value>
		/// 	<c>true</c> if is forcing; otherwise, <c>false</c>.
		/// </value>
		public override bool IsForcing
		{
			get { return m_IsForcing; }
		}
		#endregion

		#region IVarTableForceStatus Members

		/// <summary>
		/// Gets the force values.
		/// </summary>
		/// <value>The force values.</value>
		public override IList<VarValue> ForceValueList
		{
			get
			{
				return m_ForceValueList;
			}
		}

		/// <summary>
		/// recreates the running force job
		/// </summary>        
		public override void RecreateRunningForceJob()
		{
			// Merging happens only once per reset of m_MergeForceJob. MergeForceJob clears the
			// flag, and Finished results, disconnects and DisposeJobs set it again.
			if (m_MergeForceJob && IsInitializedCompletely && Device != null)
			{
				VatDevice device = (VatDevice)Device;
				// Verify if the forcing is supported by PLC.
				if (device.IsConnected() && device.CanJob(VarJob.GetDebugJobType(VatJob.Force)))
				{
					// Create and start the Force job
					if (device.IsJobRunning(JobType.VisTypeForced, out _, out _))
					{
						if (ForceJob == null)
						{
							CreateVarForceJob();
						}
						// The device flag is set before merging, so that the Exception branch of
						// OnVarForceJobResult and OnDebugMarkJobChange do not start another
						// rebuild during this merge.
						device.IsAlreadyReCreatingForceJob = true;
						MergeForceJob();
					}
				}
			}
		}

		public override AppendJobResult AddLineToForceJob(VarLine line, IVatDevice vatDevice)
		{
			// Lines without a checked force value are reported as not legitimated and are never
			// appended.
			AppendJobResult retVal = AppendJobResult.ERR_NO_LEGITIMATION_FOR_JOB;
			IVarValue value = line.ForceValue;
			if (value != null && value.Checked)
			{
				retVal = ForceJob.Append(line);
			}
			return retVal;
		}

		/// <summary>
		/// Determins if forcing is possible
		/// </summary>
		/// <returns>If TRUE then is possible to delete all forced values</returns>        
		public override bool CanForceDelete()
		{
			return IsForcing;
		}

		/// <summary>
		/// Verifies the force status.
		/// </summary>
		public override void VerifyForceStatus()
		{
			m_IsForcing = false;
			if (ForceJob.IsJobRunning)
			{
				m_IsForcing = true;
				return;
			}
		}

		/// <summary>
		/// Job Result event: For detailed information about a result variable, use the Result variable within JobResult
		/// </summary>
		/// <param name="resultObject">Information about result, this is allways a force VarJob</param>
		/// <param name="resultArgs">The result.</param>              
		public override void OnVarForceJobResult(object resultObject, JobResultArgs resultArgs)
		{
			if ((resultObject == null) || (resultArgs == null))
			{
				return;
			}

			VarForceJob varJob = resultObject as VarForceJob;
			if (varJob == null)
			{
				return;
			}

			switch (resultArgs.Result)
			{
				// Normal forcing
				case JobResult.Changed:
					{
						// Verify The force status.
						VerifyForceStatus();
						// Update the view.
						FireClientNotification(resultObject, resultArgs);

						// Clean runs after the client notification, so listeners still see the
						// lines as they were before unforced lines are dropped.
						CleanVarTableForce();
						UpdateVarTableForceView();
					}
					break;
				case JobResult.Finished:
					{
						// Verify The force status.
						VerifyForceStatus();

						FireClientNotification(resultObject, resultArgs);

						// Update the view.
						CleanVarTableForce();
						UpdateVarTableForceView();
						// A finished force job allows the next connect or merge to install it
						// again.
						m_MergeForceJob = true;
					}
					break;
				case JobResult.Enabled:
					{
						// Update the event view.
						FireClientNotification(resultObject, resultArgs);
						break;
					}
				//"JobResult.Exception" indicates that an error happens while the Force Job running...
				// forcing is not allowed due to security implications, syntax error in force reaseon, event function mode offline - etc..
				case JobResult.Exception:
					{
						bool forceStoppedDuingConnect = false;
						// Every part of the error id must be present before the ids are compared
						// as strings.
						if (resultArgs.ErrorMessage != null && resultArgs.ErrorMessage.Id != null &&
							resultArgs.ErrorMessage.Id.MessageId != null && resultArgs.ErrorMessage.Id.ServiceId != null)
						{
							// Is the force job still allowed to legitimate? If not, we have to start new debug session because we gone online with disabled force permission.
							if ((resultArgs.ErrorMessage.Id.ServiceId.Equals("feedbackblocklogic", StringComparison.InvariantCultureIgnoreCase) &&
								resultArgs.ErrorMessage.Id.MessageId.Equals("BL_CANNOT_LEGITIMATE", StringComparison.InvariantCultureIgnoreCase))
								|| (resultArgs.ErrorMessage.Id.ServiceId == "140" && resultArgs.ErrorMessage.Id.MessageId == "53409"))
							{
								forceStoppedDuingConnect = true;
							}
						}

						if (forceStoppedDuingConnect)
						{
							// Verify The force status.
							VerifyForceStatus();
							// Update the event view.
							FireClientNotification(resultObject, resultArgs);
							// Update the view.
							CleanVarTableForce();
							// Update VarTableForceView
							UpdateVarTableForceView();
							break;
						}

						// Verify The force status.
						VerifyForceStatus();

						// Update the event view.
						FireClientNotification(resultObject, resultArgs);

						// Update the view.
						CleanVarTableForce();
						UpdateVarTableForceView();
						if (Device != null)
						{
							VatDevice device = (VatDevice)Device;
							// Recreate RunningForceJob while reconnecting after a connection to a device was established
							if (!device.IsAlreadyReCreatingForceJob)
							{
								m_MergeForceJob = true;
								// ReCreate or create new force job
								RecreateRunningForceJob();
							}
							else
							{
								device.IsAlreadyReCreatingForceJob = false;
							}
						}

					}
					break;
				case JobResult.Disabled:
				case JobResult.DebugMarkDeleted:
				default:
					break;
			}
		}
		/// <summary>
		/// Called when [debug mark job change].(Series of deleted mark/marks and added mark/marks combiened in a group.)
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="resultArgs">The <see cref="Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobResultArgs"/> instance containing the event data.</param>     
		public override void OnDebugMarkJobChange(object sender, JobResultArgs resultArgs)
		{
			if (sender == null)
			{
				return;
			}
			if (resultArgs == null)
			{
				return;
			}
			// Mark changes are ignored while the force job is being recreated, installed, replaced
			// or removed. Those operations raise mark events of their own, and reacting to them
			// would start a second rebuild of the same job.
			if (ForceJob == null)
			{
				return;
			}
			if (ForceJob.VatDevice.IsAlreadyReCreatingForceJob)
			{
				return;
			}
			if (ForceJob.JobInstallationInProgress)
			{
				return;
			}
			if (ForceJob.IsReplacing)
			{
				return;
			}
			if (ForceJob.IsRemoving)
			{
				return;
			}

			switch (resultArgs.Result)
			{
				case JobResult.Changed:
					{
						bool reCreateJob = false;
						MarkJobResultArgs markJobResultArgs = (MarkJobResultArgs)resultArgs;
						// Conversion information added or removed takes priority. Ident mark
						// changes are only looked at when neither conversion flag is set.
						if ((markJobResultArgs.MarkJobChanges & DebugMarkJobChanges.ConversionInformationAdded) != 0 ||
							(markJobResultArgs.MarkJobChanges & DebugMarkJobChanges.ConversionInformationRemoved) != 0)
						{
							// A rebuild needs both a conversion change and a force job that
							// reports itself as changed.
							if (ForceJob.CheckIfForceJobChanged() == true)
							{
								if (!ForceJob.VatDevice.IsAlreadyReCreatingForceJob)
								{
									// The recreating flag is read again here because
									// CheckIfForceJobChanged ran since the guard at the top of the
									// method.
									reCreateJob = true;
								}
							}
						}
						else if ((markJobResultArgs.MarkJobChanges & DebugMarkJobChanges.IdentMarkChanges) != 0)
						{
							if (ForceJobHasChanged_IdentMarkBased(markJobResultArgs))
							{
								if (!ForceJob.VatDevice.IsAlreadyReCreatingForceJob)
								{
									reCreateJob = true;
								}
							}
						}

						if (reCreateJob)
						{
							// Ownership checks and the actual rebuild happen inside this call, not
							// in the event handler.
							ReCreateForceJobIfNeccessary();
							break;
						}
					}
					break;
			}
		}
		/// <summary>
		/// Occurs when [device result event].
		/// </summary>
		public override event DeviceResultHandler DeviceResultEvent
		{
			add
			{
				// The handler is stored here as well as on the device. Dispose uses the stored
				// field to decide whether the device events still need unhooking.
				m_DeviceResultEvent += value;
				if (Device != null)
				{
					((VatDevice)Device).DeviceResultEvent += value;
				}
			}
			remove
			{
				m_DeviceResultEvent -= value;
				if (Device != null)
				{
					((VatDevice)Device).DeviceResultEvent -= value;
				}
			}
		}
		private JobResultHandler m_MonitorJobResultEvent;
		/// <summary>
		/// Occurs when [monitor job result event].
		/// </summary>
		public override event JobResultHandler MonitorJobResultEvent
		{
			add
			{
				m_MonitorJobResultEvent += value;
				if (VarJobCollection != null)
				{
					IEnumerable<VarJob> varJobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnce);

					foreach (VarJob varJob in varJobs)
					{
						if (varJob.IsJobRunning)
						{
							JobResultArgs jrr = new JobResultArgs();
							jrr.Result = JobResult.Changed;
							jrr.Changes = varJob.ValueList.Count;
							// A new subscriber is sent one Changed result per running monitor job,
							// so it starts in step with jobs that are already running.
							value(this, jrr);
						}
					}
				}
			}
			remove
			{
				m_MonitorJobResultEvent -= value;
				if (VarJobCollection != null)
				{
					IEnumerable<VarJob> varJobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnce);

					foreach (VarJob varJob in varJobs)
					{
						if (varJob.IsJobRunning)
						{
							JobResultArgs jrr = new JobResultArgs();
							jrr.Result = JobResult.Finished;
							jrr.Changes = varJob.ValueList.Count;
							// An unsubscribing handler gets a Finished result for each running
							// job, so it can clear its state.
							value(this, jrr);
						}
					}
				}
			}
		}
		public override event JobResultHandler ModifyJobResultEvent { add { } remove { } }
		public override event JobResultHandler ForceJobResultEvent
		{
			add
			{
				if (value == null)
				{
					return;
				}

				// Adding a handler replays Changed when the force job is running. Removing one
				// sends that handler Finished.
				ForceJobResultEventProperty = (JobResultHandler)Delegate.Combine(ForceJobResultEventProperty, value);
				if (ForceJob != null && ForceJob.IsJobRunning)
				{
					JobResultArgs jrr = new JobResultArgs();
					jrr.Result = JobResult.Changed;
					value(ForceJob, jrr);
				}
			}

			remove
			{
				if (value == null)
				{
					return;
				}

				ForceJobResultEventProperty = (JobResultHandler)Delegate.Remove(ForceJobResultEventProperty, value);
				if (ForceJob != null && ForceJob.IsJobRunning)
				{
					JobResultArgs jrr = new JobResultArgs();
					jrr.Result = JobResult.Finished;
					value(ForceJob, jrr);
				}
			}
		}
		public override event VarTableEventHandler VarTableDeletedEvent { add { } remove { } }
		public override event VarTableEventHandler VarTableChangedEvent { add { } remove { } }
		#endregion

		/// <summary>
		/// Disposes the specified clean managed resources.
		/// </summary>
		/// <param name="cleanManagedResources">if set to <c>true</c> [clean managed resources].</param>
		internal override void Dispose(bool cleanManagedResources)
		{
			try
			{
				// Setting IsDisposing first makes event handlers that arrive during teardown
				// return early.
				IsDisposing = true;

				// Closes an open table view
				if (m_VarTableView != null)
				{
					m_VarTableView.Close();
					m_VarTableView = null;
				}
				// Jobs are disposed before the device drops the table and before base.Dispose,
				// because the jobs still refer to this table and its device.
				DisposeJobs(false);

				m_IsMonitoring = false;
				m_MonitorWaitTime = 0;
				m_MonitorSingleShotWaitTime = 0;
				m_JobConversionDone = false;
				m_MonitorSingleShotVarLines = null;
				m_MonitorJobResultEvent = null;

				if (Device != null)
				{
					VatDevice device = (VatDevice)Device;

					if (device != null)
					{
						device.RemoveTable(this);
						// The constructor's high-priority and mark handlers are unhooked.
						((VatDevice)Device).DeviceResultEventHighPriority -= new DeviceResultHandler(OnConnectionStateChange);
						((VatDevice)Device).DebugMarkJobExtendedEvent -= new JobResultHandler(OnDebugMarkJobChange);
					}
				}
				m_DeviceResultEvent = null;
				if (m_PreDefinedTriggers != null)
				{
					m_PreDefinedTriggers.Clear();
					m_PreDefinedTriggers = null;
				}
				m_IsReadOnly = false;

				m_CurrentBottomRow = 0;
				m_CurrentTopRow = 0;
			}
			finally
			{
				base.Dispose(cleanManagedResources);
			}
		}
		/// <summary>
		/// Cleans the var table force.
		/// </summary>
		void CleanVarTableForce()
		{
			if (VarLineCollection != null && VarLineCollection.Count > 0)
			{
				bool onlineState = Device != null && Device.IsConnected();

				List<IVarLine> changedValues = ForceJob.VarValues;
				// Every line is dropped when nothing is actually being forced online: the job has
				// stopped or been removed, no value is forced, or the device is offline.
				if (!ForceJob.IsJobRunning || ForceJob.IsJobRemoved || changedValues == null || changedValues.Count == 0 || !onlineState)
				{
					// Clean force values.
					VarLineCollection.DeleteAll();
				}
				else
				{
					// Lines are first collected and then deleted in a second pass, because
					// DeleteLine changes the collection that is being indexed.
					List<IVarLine> deleteLines = new List<IVarLine>();
					int varValueCount = VarLineCollection.Count;
					for (int i = 0; i < varValueCount; i++)
					{
						IVarValue checkValue = VarLineCollection[i].ForceValue;
						// A line is kept if its value is checked or if the running force job still
						// holds the line.
						if (checkValue != null &&
							checkValue.Checked == false && !changedValues.Contains(checkValue.Line))
						{
							deleteLines.Add(VarLineCollection[i]);
						}
					}

					if (deleteLines.Count > 0)
					{
						varValueCount = deleteLines.Count;
						for (int i = 0; i < varValueCount; i++)
						{
							DeleteLine(deleteLines[i]);
						}
					}
				}
			}
		}

		public override IVarTrigger GetTriggerByName(string triggerName)
		{
			IVarTrigger varTrigger = null;
			bool patternFound = false;
			if (!String.IsNullOrEmpty(triggerName))
			{
				// The name is lower-cased because the switch in FindPreDefinedTriggerByName
				// matches only lower-case literals.
				triggerName = triggerName.ToLower(CultureInfo.InvariantCulture);
				bool nameFound = false;
				List<string> triggerNameList = (List<string>)GetTriggerNames();
				// Only names in the list from GetTriggerNames reach the lookup. Any other name,
				// including user triggers, gives null.
				for (int i = 0; i < triggerNameList.Count && !nameFound; i++)
				{
					if (triggerNameList[i].Equals(triggerName, StringComparison.InvariantCultureIgnoreCase))
					{
						nameFound = true;
					}
				}

				if (nameFound)
				{
					patternFound = FindPreDefinedTriggerByName(triggerName, out varTrigger);
					return varTrigger;
				}
			}

			// pattern not found - perhaps it is a user trigger whos use we will not allow in PLusTest
			return varTrigger;
		}

		bool FindPreDefinedTriggerByName(string name, out IVarTrigger varTrigger)
		{
			bool success = false;
			varTrigger = null;

			// Predefined triggers are cached, so repeated lookups of the same name return the same
			// instance. The reference comparisons elsewhere in this class depend on that.
			if (m_PreDefinedTriggers == null)
			{
				m_PreDefinedTriggers = new List<IVarTrigger>(8);
			}
			else
			{
				for (int i = 0; i <  m_PreDefinedTriggers.Count && !success; i++)
				{
					if (m_PreDefinedTriggers[i] != null && m_PreDefinedTriggers[i].Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
					{
						success = true;
						varTrigger = m_PreDefinedTriggers[i];
					}
				}
			}

			// On a cache miss the trigger is created and added to the cache. A name the switch
			// does not cover leaves success false and the trigger null.
			if (!success || varTrigger == null)
			{
				switch (name)
				{
					case "now":
						varTrigger = VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.Now);
						m_PreDefinedTriggers.Add(varTrigger);
						success = true;
						break;
					case "beginonce":
						varTrigger = VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.BeginOnce);
						m_PreDefinedTriggers.Add(varTrigger);
						success = true;
						break;
					case "begincyclic":
						varTrigger = VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.BeginCyclic);
						m_PreDefinedTriggers.Add(varTrigger);
						success = true;
						break;
					case "endonce":
						varTrigger = VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.EndOnce);
						m_PreDefinedTriggers.Add(varTrigger);
						success = true;
						break;
					case "endcyclic":
						varTrigger = VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.EndCyclic);
						m_PreDefinedTriggers.Add(varTrigger);
						success = true;
						break;
					case "smart":
						varTrigger = VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.Smart);
						m_PreDefinedTriggers.Add(varTrigger);
						success = true;
						break;
					case "stoponce":
						varTrigger = VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.StopOnce);
						m_PreDefinedTriggers.Add(varTrigger);
						success = true;
						break;
					case "stopcyclic":
						varTrigger = VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.StopCyclic);
						m_PreDefinedTriggers.Add(varTrigger);
						success = true;
						break;
				}
			}
			return success;
		}

		/// <summary>
		/// Updates the var table force view.
		/// </summary>
		void UpdateVarTableForceView()
		{
			if (VarTableView != null)
			{
				((VarTableViewForceStatus)VarTableView).UpdateVarTableForceView();
			}
		}

		/// <summary>
		/// Called when [connection state change event].
		/// </summary>
		/// <param name="resultObject">The result object.</param>
		/// <param name="resultArgs">The <see cref="Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DeviceResultArgs"/> instance containing the event data.</param>
		void OnConnectionStateChange(object resultObject, DeviceResultArgs resultArgs)
		{
			if ((resultObject == null) || (resultArgs == null))
			{
				return;
			}

			if (IsDisposed || IsDisposing)
			{
				return;
			}

			switch (resultArgs.ConnectionState)
			{
				#region ConnectionState.Connected

				// On connect, job fitness is updated before the force job is recreated, and the
				// offline job is converted to online after that.
				case ConnectionState.Connected:
					{
						// Update IsFitForJob
						UpdateFitForJobStatus(true);
						// re-install force job while reconnecting after a connection to a device was established
						RecreateRunningForceJob();
						// After reconnecting conversion of the force jobs is needed if SYM/ASC deployment is active.
						RebuildOfflineJobInOnlineMode();
					}
					break;

				#endregion

				#region ConnectionState.ConnectionBroken

				case ConnectionState.ConnectionBroken:
					{
						// A broken connection keeps the table lines. Only a full disconnect also
						// cleans them.
						CleanUpRunningForceJob();
						StopRunningJobsWhenGoneOffline();
						DisposeMonitorJobs();
					}
					break;

				#endregion

				#region ConnectionState.Disconnected

				case ConnectionState.Disconnected:
					{
						CleanUpRunningForceJob();
						// Lines are cleaned after the running job is marked offline, so the device
						// is seen as offline and every line is dropped.
						CleanVarTableForce();
						// Update IsFitForJob
						UpdateFitForJobStatus(false);
						StopRunningJobsWhenGoneOffline();
						DisposeMonitorJobs();
						// Conversion of force jobs is needed if SYM/ASC depolyment is active.
						RebuildOfflineJobInOfflineMode();
					}
					break;

				#endregion

				#region Unknown ConnectionState

				// Any state not listed throws. The states that follow are deliberately handled as
				// no-ops.
				default:
					throw new VatServiceException("Unknown ConnectionState.");

				#endregion

				#region ConnectionState.InConfigChange

				case ConnectionState.InConfigChange:
					break;

				#endregion

				#region ConnectionState.UpdatingSymbolTables

				case ConnectionState.UpdatingSymbolTables:
					break;

				#endregion

				#region ConnectionState.Reconnecting

				case ConnectionState.Reconnecting:
					break;

				#endregion
			}
		}

		/// <summary>
		/// Calls the monitor job specific methods.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <param name="vatDevice">The vat device.</param>
		/// <param name="iJob">The job.</param>
		/// <param name="iWaitTime">The waittime.</param>
		/// <param name="singleShot">if set to <c>true</c> [single shot].</param>
		/// <returns></returns>
		AppendJobResult AddLineToJob(VarLine line, IVatDeviceInternal vatDevice, VatJob iJob, int iWaitTime, bool singleShot)
		{
			AppendJobResult retVal = AppendJobResult.ERR_NO_LEGITIMATION_FOR_JOB;
			switch (iJob)
			{
				case VatJob.Monitor:
					retVal = AddLineToMonitorJob(line, vatDevice, iWaitTime, singleShot);
					break;
				case VatJob.Modify:
					throw new VatServiceException("Modify is not supported within Force Tables.");
				case VatJob.Force:
					retVal = AddLineToForceJob(line, vatDevice);
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Disposes the jobs.
		/// </summary>
		/// <param name="connectionClosed">if set to <c>true</c> [connection closed].</param>
		void DisposeJobs(bool connectionClosed)
		{
			if (VarJobCollection != null)
			{                
				DisposeMonitorJobs();

				// Clean up and remove all cyclic jobs.
				IEnumerable<VarJob> varJobs = VarJobCollection.GetJobs(VatJob.Force, ExecutionModeFilter.Cyclic);
				foreach (VarJob varJob in varJobs)
				{
					VarJobCollection.RemoveJob(varJob);
					varJob.Dispose();
				}

				// Reset forcing flag.
				m_IsForcing = false;
				// Forcing variables again.            
				m_MergeForceJob = true;
			}
		}

		/// <summary>
		/// Stops the running jobs when gone offline.
		/// </summary>
		void StopRunningJobsWhenGoneOffline()
		{
			if (VarJobCollection == null)
			{
				return;
			}
			IEnumerable<VarJob> varJobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnceSingleShot);
			foreach (VarJob varJob in varJobs)
			{
				varJob.UpdateWhenGoneOffline();
			}

			// Reset monitoring flag.
			m_IsMonitoring = false;
			m_MonitorWaitTime = 0;
			m_MonitorSingleShotWaitTime = 0;
		}

		internal override void UpdateFitForJobStatus(bool online)
		{
			base.UpdateFitForJobStatus(online);
			// Without a force job there are no referenced tables to update.
			if (ForceJob != null) // e.g. if service goes online without offline start
			{
				ForceJob.UpdateFitForJobStatusInReferencedTables(online);
			}
		}

		/// <summary>
		/// Installs and starts single shot jobs.
		/// </summary>
		/// <param name="iJob">The job type.</param>
		private void InstallAndStartSingleShotJobs(Siemens.Welrator.Lang.Model.Debugging.VatJob iJob)
		{
			if (VarJobCollection == null)
			{
				return;
			}

			if (iJob == VatJob.Modify)
			{
				throw new VatServiceException("Modify is not supported within Force Tables.");
			}

			//Install & start

			// First collecting then install ovoids deconstruction bug while remove within this block
			IList<VarJob> installJobs = new List<VarJob>();
			IEnumerable<VarJob> singleShotJobs = VarJobCollection.GetJobs(iJob, ExecutionModeFilter.SingleShot);

			foreach (VarJob singleShotJob in singleShotJobs)
			{
				// Single-shot monitor jobs with no values are removed and disposed instead of
				// being installed.
				if (iJob == VatJob.Monitor && singleShotJob.VarValues.Count == 0)
				{
					VarJobCollection.RemoveJob(singleShotJob);
					singleShotJob.Dispose();
				}
				else
				{
					installJobs.Add(singleShotJob);
				}
			}

			if (installJobs.Count > 0)
			{
				foreach (VarJob singleShotJob in installJobs)
				{

					// Increment counter only for Monitor jobs, because Force job and Modify job are SingleShots themselves
					if (iJob == VatJob.Monitor)
					{
						// This runs once per monitor job, and each call passes the total number of
						// jobs that will be installed. With 3 jobs, StartJobInstallation(3) is
						// called three times.
						VarMonitorJobExecutionManager.StartJobInstallation(installJobs.Count);
					}
					if (iJob == VatJob.Monitor)
					{
						// A single-shot job takes its start wait time from MonitorWaitTime, not
						// from the wait time passed to SingleShot.
						singleShotJob.UpdateStartWaitTime(MonitorWaitTime);
					}

					singleShotJob.Install();
				}
			}
			else if (installJobs.Count == 0)
			{
				// Monitoring error - jobs not started because no lines exist.
				switch (iJob)
				{
					case VatJob.Monitor:
						if (VarTableView != null)
						{
							VarTableView.EnableMonitorNowButton();
						}
						((ISwitchStateNotify)MonitorNow).Enabled();
						break;
					case VatJob.Modify:
						throw new VatServiceException("Modify is not supported within Force Tables.");

				}
			}
		}

		#region Force

		/// <summary>
		/// If the table is in online mode, then if there are cyclic debug jobs, which are going to be converted
		/// by VarJobCollection.GetOfflineForceJob() from offline to online mode, then convert them. This is requested by PLC Debug.
		/// </summary>
		private void RebuildOfflineJobInOnlineMode()
		{

			// JobConversionDone makes sure the online conversion runs once per connection. The
			// offline conversion runs only if an online conversion happened, and it always clears
			// the flag.
			if (JobConversionDone == false)
			{
				JobConversionDone = true;

				if (VarJobCollection == null)
				{
					return;
				}

				IEnumerable<VarJob> varJobs = VarJobCollection.GetJobs(VatJob.Force, ExecutionModeFilter.Cyclic);

				foreach (VarJob varJob in varJobs)
				{
					varJob.RebuildOfflineJobInOnlineMode();
				}
			}
		}
		/// <summary>
		/// If the table is in offline mode, then if there are cyclic debug jobs, which are online,
		/// then convert them to offline jobs. This is requested by PLC Debug.
		/// </summary>
		private void RebuildOfflineJobInOfflineMode()
		{
			if (JobConversionDone)
			{
				if (VarJobCollection == null)
				{
					return;
				}

				IEnumerable<VarJob> varJobs = VarJobCollection.GetJobs(VatJob.Force, ExecutionModeFilter.Cyclic);

				foreach (VarJob varJob in varJobs)
				{
					varJob.RebuildOfflineJobInOfflineMode();
				}
			}

			JobConversionDone = false;
		}
		/// <summary>
		/// Job Result event: For detailed information about a result variable, use the Result variable within JobResult
		/// </summary>
		/// <param name="resultObject">Information about result (Monitor, Modify, Force), this is allways a VarJob</param>
		/// <param name="resultArgs">Job Result information</param>
		/// <returns></returns>
		void OnVarJobResult(object resultObject, JobResultArgs resultArgs)
		{
			if ((resultObject == null) || (resultArgs == null))
			{
				return;
			}

			if (IsDisposed || IsDisposing)
			{
				return;
			}

			VarJob varJob = (VarJob)resultObject;

			switch (varJob.VarJobType)
			{
				case VatJob.Monitor:
					OnVarMonitorJobResult(resultObject, resultArgs);
					break;
				case VatJob.Modify:
					throw new VatServiceException("Modify is not supported within Force Tables.");
				case VatJob.Force:
					OnVarForceJobResult(resultObject, resultArgs);
					break;
			}
		}

		/// <summary>
		/// Calls the monitor job specific methods.
		/// </summary>
		private AppendJobResult AddLineToMonitorJob(VarLine line, IVatDeviceInternal vatDevice, int iWaitTime, bool singleShot)
		{
			AppendJobResult retVal = AppendJobResult.ERR_NO_LEGITIMATION_FOR_JOB;
			IVarValue value = line.MonitorValue;
			// Check if the monitor value is set.

			if (value != null && value.Checked)
			{
				VarMonitorJob varMonitorJob = GetVarMonitorJob(vatDevice, value.GetTrigger(), iWaitTime, singleShot);
				retVal = varMonitorJob.Append(line);
			}
			return retVal;
		}


		/// <summary>
		/// Gets the var monitor job.
		/// </summary>
		/// <param name="vatDevice">The vat device.</param>
		/// <param name="varTrigger">The var trigger.</param>
		/// <param name="iWaitTime">The i wait time.</param>
		/// <param name="singleShot">if set to <c>true</c> [single shot].</param>
		/// <returns></returns>
		private VarMonitorJob GetVarMonitorJob(IVatDeviceInternal vatDevice, IVarTrigger varTrigger, int iWaitTime, bool singleShot)
		{
			VatJob vatJob = VatJob.Monitor;
			VarMonitorJob varMonitorJob = (VarMonitorJob)GetVarJob(vatJob, varTrigger, singleShot);

			// Create a new job, if there is no old job matching the requesting properties.
			if (varMonitorJob == null)
			{
				varMonitorJob = new VarMonitorJob(this, vatDevice, iWaitTime, singleShot ? VarTrigger.GetPredefinedTrigger(PreDefinedTrigger.Now) : varTrigger, OptimizeLevel, OnVarJobResult);


				varMonitorJob.SingleShot = singleShot;

				// For JobLimitationExceeded event.
				if (JobLimitationExceededHandlerProperty != null)
				{
					varMonitorJob.JobLimitationExceeded += JobLimitationExceededHandlerProperty;
				}

				VarJobCollection.AddJob(varMonitorJob);
			}

			return varMonitorJob;
		}

		/// <summary>
		/// Singles the shot monitor.
		/// </summary>
		/// <returns></returns>
		bool SingleShotMonitor()
		{
			VatJob vatJob = VatJob.Monitor;

			VatDevice vatDevice = (VatDevice)Device;

			if (vatDevice == null)
			{
				return false;
			}

			// Verify if the monitoring is supported by PLC.
			if (!vatDevice.CanJob(VarJob.GetDebugJobType(vatJob)))
			{
				// Function is not supported.
				return false;
			}

			// Single shot monitoring variables.
			if (m_MonitorSingleShotVarLines == null)
			{
				// Setup lines for single shoting.
				int startRow = CurrentTopRow;
				// Rows run from CurrentTopRow up to, but not including, CurrentBottomRow. For
				// example, top 2 and bottom 5 monitor rows 2, 3 and 4. An empty table forces the
				// count to zero, so the loop does nothing.
				int rowCount = CurrentBottomRow;

				if (VarLineCollection.Count == 0)
				{
					rowCount = 0;
				}

				for (int i = startRow; i < rowCount; i++)
				{
					VarLine varLine = (VarLine)VarLineCollection[i];
					if (!varLine.Mute)
					{
						// Muted lines are skipped. Every line that is added goes into the shared
						// "Now" single-shot monitor job.
						AddLineToJob(varLine, vatDevice, vatJob, m_MonitorSingleShotWaitTime, true); ;
					}
				}
			}
			else
			{
				// Selected for single shoting.
				for (int i = 0; i < m_MonitorSingleShotVarLines.Length; i++)
				{
					VarLine varLine = (VarLine)m_MonitorSingleShotVarLines[i];
					if (!varLine.Mute)
					{
						AddLineToJob(varLine, vatDevice, vatJob, m_MonitorSingleShotWaitTime, true);
					}
				}
			}

			InstallAndStartSingleShotJobs(vatJob);
			// The explicit selection is cleared, so the next single shot without lines falls back
			// to the row range.
			m_MonitorSingleShotVarLines = null;
			return true;
		}

		/// <summary>
		/// Disposes the monitor jobs.
		/// </summary>
		void DisposeMonitorJobs()
		{
			if (VarJobCollection == null)
			{
				return;
			}
			IEnumerable<VarJob> monitorJobs = VarJobCollection.GetJobs(VatJob.Monitor, ExecutionModeFilter.CyclicOnceSingleShot);
			foreach (VarJob varJob in monitorJobs)
			{
				VarJobCollection.RemoveJob(varJob);
				varJob.Dispose();
			}
			// Reset monitoring flag.
			m_IsMonitoring = false;
		}

		/// <summary>
		/// Handle Job result events of jobs job.
		/// The monitoring values are served by Vat.
		/// </summary>
		/// <param name="resultObject">The result object.</param>
		/// <param name="resultArgs">The result args.</param>
		private void OnVarMonitorJobResult(object resultObject, JobResultArgs resultArgs)
		{
			if ((resultObject == null) || (resultArgs == null))
			{
				return;
			}

			if (this.IsDisposed || this.IsDisposing)
			{
				return;
			}

			VarJob varJob = resultObject as VarJob;

			// Retrieve value notification status.
			ExecutionMode execMode = varJob.VarJobExecutionMode;

			switch (resultArgs.Result)
			{
				case JobResult.Enabled:
				case JobResult.Disabled:
					//  Status of monitoring.
					if (ExecutionMode.SingleShot != execMode)
					{
						// Jobs whose trigger is the same object as the one returned by
						// GetTriggerByName("Now") do not set the monitoring flag. The comparison
						// is by reference.
						if ((object)varJob.Trigger != (object)GetTriggerByName("Now"))
						{
							if (varJob.IsJobRunning && !m_IsMonitoring)
							{
								m_IsMonitoring = true;
							}
						}
					}
					break;
				case JobResult.Finished:
					{
						//Verify The monitor status.
						VerifyMonitorStatus();

					}
					break;
				case JobResult.Changed:
					//Verify The monitor status.
					VerifyMonitorStatus();
					break;
				case JobResult.Exception:
					//Verify The monitor status.
					VerifyMonitorStatus();
					break;
				case JobResult.DebugMarkDeleted:
				default:
					break;
			}


			//Inform Outside
			if (m_MonitorJobResultEvent != null)
			{
				m_MonitorJobResultEvent(resultObject, resultArgs);
			}

			// When the task execution mode has been "smart" and receives an error then we need to throw it away!
			if (resultArgs.Result == JobResult.Exception)
			{
				// After listeners have been told, jobs that failed or finished are removed and
				// disposed, so they are not reused by GetVarJob.
				VarJobCollection.RemoveJob(varJob);
				varJob.Dispose();
			}
			//End the SingleShot Job after receiving the result message for the change monitoring
			else if (resultArgs.Result == JobResult.Finished)
			{
				VarJobCollection.RemoveJob(varJob);
				varJob.Dispose();
			}
		}

		/// <summary>
		/// Stops the force Job.
		/// </summary>
		private void StopForceJobs()
		{
			if (VarJobCollection == null)
			{
				return;
			}

			// Force jobs are removed only while the table is forcing.
			if (CanForceDelete())
			{
				// Establish the removal of force jobs.
				IEnumerable<VarJob> varForceJobs = VarJobCollection.GetJobs(VatJob.Force, ExecutionModeFilter.Cyclic);
				foreach (VarJob varJob in varForceJobs)
				{
					varJob.Remove();
				}
			}
		}

		private bool StartForceJobs()
		{
			// This method will install or reactivate a force job.
			if (ForceValueList == null)
			{
				return false;
			}
			// Create force job.
			VarOfflineForceJob offlineForceJob = VarJobCollection.GetOfflineForceJob();
			if (offlineForceJob == null)
			{
				return false;
			}

			// Starting force means promoting the offline force job to the running force job. It
			// fails when there is no force value list or no offline job.
			offlineForceJob.InstallAsRunningForceJob();
			return true;
		}

		/// <summary>
		/// Creates the var force job if table has a valid VatDevice.
		/// </summary>
		private void CreateVarForceJob()
		{
			if (Device == null)
			{
				// A force table without a device cannot be opened.
				throw new VatServiceInvalidOperationException("Error creating the ForceJob. There was an invalid number of VatDevices detected for the VatTableForce.");
			}

			// Find the job if there is one.
			VarForceJob varForceJob = VarJobCollection.FindJob(VatJob.Force, null, ExecutionMode.Cyclic) as VarForceJob;

			// There is no matching job found.
			if (varForceJob == null)
			{
				varForceJob = new VarForceJob(this, (IVatDeviceInternal)Device, OnVarJobResult);
				varForceJob.FireJobLimitation = IsJobLimitationExceededEnabled;
				// For JobLimitationExceeded event.
				if (JobLimitationExceededHandlerProperty != null)
				{
					varForceJob.JobLimitationExceeded += JobLimitationExceededHandlerProperty;
				}
				VarJobCollection.AddJob(varForceJob);
			}
		}

		/// <summary>
		/// Cleans up running force job.
		/// </summary>
		private void CleanUpRunningForceJob()
		{
			if (VarJobCollection == null)
			{
				return;
			}

			IEnumerable<VarJob> varForceJobs = VarJobCollection.GetJobs(VatJob.Force, ExecutionModeFilter.Cyclic);

			foreach (VarJob varJob in varForceJobs)
			{
				varJob.UpdateWhenGoneOffline();
			}

			// Going offline clears forcing and allows the force job to be merged again on the next
			// connect.
			m_IsForcing = false;
			// Forcing variables again.            
			m_MergeForceJob = true;
		}
		/// <summary>
		/// Checks if a force job changed and creates a new force job if needed
		/// </summary>
		void ReCreateForceJobIfNeccessary()
		{
			if (ForceJob != null)
			{
				if (ForceJob.JobInstallationInProgress || ForceJob.IsReplacing || ForceJob.IsRemoving)
				{
					return;
				}
			}

			// Whether a rebuild is allowed depends on the device kind. For a plus device, and for
			// a scope other than Asypt or Mini, the table must not already own the physical force
			// job.
			if (((VatDevice)Device).IsPlusDevice)
			{
				// Check if re-create job is allowed. Apperantly, the table has not forced a FW force job.
				if (ForceJob.IsOwnerOfPhysicalForceJob)
				{
					return;
				}
			}
			else
			{
				// Check if re-create job is allowed.
				PlcScope scope = IecplUtilities.GetTargetInfo(((VatDevice)Device).ControllerTarget).PlcScope;
				// Asypt and Mini scopes skip the ownership check and may always go on to the
				// change check.
				if ((scope != PlcScope.Asypt) && (scope != PlcScope.Mini))
				{
					// CPU-S5 --> only local jobs are allowed
					// RTX --> only borrowed memory jobs are allowed
					if (ForceJob.IsOwnerOfPhysicalForceJob)
					{
						return;
					}
				}
			}

			if (ForceJob.CheckIfForceJobChanged() == true)
			{
				if (((VatDevice)Device).IsAlreadyReCreatingForceJob == false)
				{
					bool hasOnlyJob_VisTypeOnline, hasOnlyJobs_VisTypeOnline_and_VisTypeOnlineCompare;
					// A running forced-type job on the device leads to a full rebuild. Otherwise,
					// if the table still believes it is forcing, only the table data is brought up
					// to date.
					if (Device.IsJobRunning(JobType.VisTypeForced, out hasOnlyJob_VisTypeOnline, out hasOnlyJobs_VisTypeOnline_and_VisTypeOnlineCompare))
					{
						// The old job is cleaned up and the merge flag is set first, so that
						// RecreateRunningForceJob passes its m_MergeForceJob gate.
						AllowReCreatingForceJob();
						RecreateRunningForceJob();
					}
					else if (IsForcing)
					{
						// forcing is stopped or start conditiions in CPU can't be fulfilled
						// --> only update table data
						UpdateAfterForceJobRemoved();
					}
				}
			}
		}

		/// <summary>
		/// Verifies if the ForceJob has changed.
		/// Compare the back reference of the table an mark values
		/// </summary>
		/// <returns>True if ForceJob has changed</returns>
		private bool ForceJobHasChanged_IdentMarkBased(MarkJobResultArgs args)
		{
			if (args == null)
			{
				return false;
			}

			IList<IIdent> changedIdents = args.Idents;
			if (changedIdents == null || changedIdents.Count == 0)
			{
				return false;
			}

			for (int i = 0; i < changedIdents.Count; i++)
			{
				IIdent id = changedIdents[i];
				if (id is ISimpleAccess)
				{
					ISimpleAccess simpleAccess = id as ISimpleAccess;
					if (simpleAccess.DebugMarkValues != null && simpleAccess.DebugMarkValues.Length != 0)
					{
						for (int j = 0; j < simpleAccess.DebugMarkValues.Length; j++)
						{
							// Any forced-type debug mark on a changed simple-access ident counts
							// as a change to the force job.
							if (simpleAccess.DebugMarkValues[j].JobType == JobType.VisTypeForced)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public override void UpdateOnOnlineOfflineCompareStateChange(List<VarLine> linesToUpdate)
		{
			if (linesToUpdate == null)
			{
				return;
			}
			VarForceJob force = ForceJob;
			if (force == null)
			{
				return;
			}
			if (VarLineCollection == null || VarLineCollection.Count == 0)
			{
				return;
			}

			VatDevice device = Device as VatDevice;
			if (device == null)
			{
				return;
			}

			IForceTable table = Service.GetForceTable(device.ControllerTarget) as IForceTable;
			if (table == null)
			{
				return;
			}

			// The order matters: the lines are cleared, the force job's debug values are merged
			// back in, and then the force table relinks its lines to this status table.
			VarLineCollection.DeleteAll();

			ForceJob.MergeDebugValuesIntoForceTable();

			table.TryToLinkAllLinesToForceStatusTable();
		}
		#endregion
	}
}
