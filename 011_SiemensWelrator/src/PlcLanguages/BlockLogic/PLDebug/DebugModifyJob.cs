/*
 * Builds and runs a debug job that writes values to a device. Append checks each address for
 * collisions, hands the value this job and the device, runs the failsafe check and, when a TIS job
 * already exists, pushes the value there before adding it to the local value list. Install,
 * Remove, Replace and ProcessJobResults try to take the object's monitor without waiting, and
 * return silently if another thread holds it or the job is disposed. FillJob replays the local
 * list into the TIS job. Clone copies the TIS job and value list into a new registered job, and
 * Recreate rebuilds the list and trigger from the re-established TIS job.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Internal;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
	/// <summary>
	/// Summary description for DebugModifyJob.
	/// </summary>
	public class DebugModifyJob : DebugJob, IDebugModifyJob
	{
		/// <summary>
		/// 处理 Modifyjob 构造函数
		/// </summary>
		public DebugModifyJob()
		{
		}

		/// <summary>
		/// 处理 Modifyjob append 函数
		/// </summary>
		/// <param name="dataAddress"></param>
		/// <param name="debugValue"></param>
		/// <param name="collisions"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		public AppendJobResult Append(IDebugDataAddress dataAddress, IDebugValue debugValue, out ModifyCollision[] collisions)
		{
			if (dataAddress == null)
			{
				throw new ArgumentNullException("dataAddress");
			}
			if (debugValue == null)
			{
				throw new ArgumentNullException("debugValue");
			}
			// A non-null collision array means the address overlaps an entry already in the list;
			// the caller receives that same array through the out parameter.
			collisions = ValueList.CheckCollisions(dataAddress);
			if (collisions != null)
			{
				return AppendJobResult.NotAllowed;
			}
			// On plus devices a plain modify also checks the paired data-block range (internal
			// with internal static, load with load static). For example, an address in DB_internal
			// is tested again as DB_internal_static; other ranges leave dBPart equal to range and
			// skip the second check.
			if (JobType == JobType.Modify && Device.IsPlusDevice)
			{
				TisServer.Range range = ((DebugDataAddress)dataAddress).TisDataAddress.Range;
				TisServer.Range dBPart = range;
				switch (range)
				{
					case TisServer.Range.DB_internal_static:
						dBPart = TisServer.Range.DB_internal;
						break;
					case TisServer.Range.DB_internal:
						dBPart = TisServer.Range.DB_internal_static;
						break;
					case TisServer.Range.DB_load:
						dBPart = TisServer.Range.DB_load_static;
						break;
					case TisServer.Range.DB_load_static:
						dBPart = TisServer.Range.DB_load;
						break;
				}
				if (dBPart != range)
				{
					((DebugDataAddress)dataAddress).TisDataAddress.Range = dBPart;
					// The range is switched on the caller's own address object only for this check
					// and is set back to the original range right after it.
					collisions = ValueList.CheckCollisions(dataAddress);
					((DebugDataAddress)dataAddress).TisDataAddress.Range = range;
					if (collisions != null)
					{
						return AppendJobResult.NotAllowed;
					}
				}
			}
			((DebugValue)debugValue).Init(this, (DebugDevice)Device);
			if (!((DebugValue)debugValue).AttachDataAddress(dataAddress))
			{
				return AppendJobResult.WrongAddress;
			}
			// When a failsafe service exists it may reject the entry; its messages are flushed to
			// the feedback context without blocking, and the append is reported as WrongAddress.
			if (FailsafeService != null)
			{
				IMessageCell msgs = FailsafeService.ModifyDebugEntry(Trigger.Event, ((DebugTrigger)Trigger).TriggerMode, (IFailsafeEntry)debugValue);
				if (msgs != null)
				{
					((DebugDevice)Device).DebugService.FeedbackContext.FlushDelayed(msgs, DisplayStrategy.NonBlocking);
					return AppendJobResult.WrongAddress;
				}
			}

			// Without a TIS job the value is only kept locally, and FillJob pushes it later; on a
			// TIS failure the value is detached from the job before the result is returned.
			if (TisJob != null)
			{
				AppendJobResult result = AppendToTisJob(debugValue);
				if (result != AppendJobResult.OK)
				{
					debugValue.DetachJob();
					return result;
				}
			}
			ValueList.Append((DebugValue)debugValue);
			return AppendJobResult.OK;
		}

		/// <summary>
		/// 处理 Modifyjob checkoverlap set get 函数
		/// </summary>
		/// <exception cref="DebugServiceException"></exception>
		public bool CheckOverlaps
		{
			get
			{
				// Both accessors cast TisJob to ITisModifyJob, so they need a TIS job to exist;
				// the setter turns any non-zero TisResult into a DebugServiceException.
				return ((ITisModifyJob)TisJob).CheckOverlaps;
			}
			set
			{
				TisResult tisResult = ((ITisModifyJob)TisJob).SetCheckOverlaps(value);
				if (tisResult != 0)
				{
					throw new DebugServiceException("Tis Error: " + tisResult.ToString());
				}
			}
		}

		/// <summary>
		/// 处理 Modifyjob clone 函数
		/// </summary>
		/// <returns></returns>
		public IDebugModifyJob Clone()
		{
			// The new job's result callback is handed to the TIS clone before the job is
			// initialised. A fresh trigger is then rebuilt from the cloned TIS trigger, and the
			// new job is added to the device's job list before its value list is copied.
			DebugModifyJob debugModifyJob = new DebugModifyJob();
			ITisModifyJob tisModifyJob = null;
			TisResult tisResult = ((ITisModifyJob)TisJob).Clone(out tisModifyJob, debugModifyJob.OnJobResultAsync);
			debugModifyJob.Init((DebugDevice)Device, JobType);
			DebugTrigger debugTrigger = new DebugTrigger();
			debugTrigger.Init((DebugDevice)Device, debugModifyJob);
			debugTrigger.Recreate(((ITisJob)tisModifyJob).Trigger);
			debugModifyJob.Trigger = debugTrigger;
			debugModifyJob.TisJob = tisModifyJob;
			((DebugDevice)Device).JobList.Add(debugModifyJob);
			int lastTouchedEntry = 0;
			ITisValueList tisValueList = tisModifyJob.GetValueList(false, out lastTouchedEntry);
			DebugValueList debugValueList = m_ValueList.Clone(tisValueList, debugModifyJob);
			if (debugValueList == null)
			{
				return null;
			}
			debugModifyJob.ValueList = debugValueList;
			return debugModifyJob;
		}

		/// <summary>
		/// 处理 Modifyjob getvaluelist 函数
		/// </summary>
		/// <returns></returns>
		public IDebugValueList GetValueList()
		{
			return m_ValueList;
		}

		/// <summary>
		/// 处理 Modifyjob recreate 函数
		/// </summary>
		public void Recreate()
		{
			// ErrorForcedConsist is handled like OK: the value list and then the trigger are
			// rebuilt from the TIS job, and Reinstalled is reported only when both succeed;
			// otherwise a generic error is sent.
			TisResult tisResult = ((ITisModifyJob)TisJob).Recreate();
			switch(tisResult)
			{
				case TisResult.OK:
				case TisResult.ErrorForcedConsist:
				{
					int lastTouchedEntry;
					ITisValueList tisValueList = ((ITisModifyJob)TisJob).GetValueList(false, out lastTouchedEntry);
					if (!m_ValueList.Recreate(tisValueList, this))
					{
						SendErrorMessage(TisResult.Error, 0, Array.Empty<string>());
						break;
					}
					if (!((DebugTrigger)Trigger).Recreate(TisJob.Trigger))
					{
						SendErrorMessage(TisResult.Error, 0, Array.Empty<string>());
						break;
					}
					JobResultArgs e = new JobResultArgs();
					e.Result = JobResult.Reinstalled;
					SendJobResult(e);
					break;
				}
				default:
				{
					SendErrorMessage(tisResult, 0, Array.Empty<string>());
					break;
				}
			}
		}

		/// <summary>
		/// Set once the connection has been legitimated for this job; for a permanent modify on a
		/// plus device it lets Replace skip a repeated legitimation.
		/// </summary>
		private bool m_IsLegitimated;

		/// <summary>
		/// 处理 Modifyjob replace 函数
		/// </summary>
		/// <param name="jobToReplace"></param>
		public void Replace(IDebugModifyJob jobToReplace)
		{
			// TryEnter without a timeout: if another thread holds the lock, the call returns at
			// once and does nothing.
			if (!Monitor.TryEnter(this))
			{
				return;
			}
			try
			{
				if (IsDisposed)
				{
					return;
				}
				// Checks run in this order: non-empty list (throws), failsafe pre-install check,
				// force capability, then the argument. A null jobToReplace is therefore reported
				// only if the earlier checks pass.
				if (ValueList.GetSize() == 0)
				{
					throw new DebugServiceException("The value list of the new job is empty.");
				}

				if (!FailsafePreInstallCheck())
				{
					return;
				}

				if (JobType == JobType.ForceModify && !Device.CanJob(JobType.ForceModify))
				{
					SendErrorMessage("BL_CANNOT_FORCE", DisplayStrategy.NonBlocking);
					return;
				}
				if (jobToReplace == null)
				{
					throw new ArgumentNullException("jobToReplace");
				}
				DebugModifyJob debugModifyJob = jobToReplace as DebugModifyJob;
				if (debugModifyJob == null)
				{
					SendErrorMessage("BL_CANNOT_REPLACE", DisplayStrategy.NonBlocking);
					return;
				}
				TisResult tisResult;
				// Legitimation is skipped only when all three hold: permanent modify, plus device,
				// and already legitimated. In every other case the device is asked, and a returned
				// message aborts the replace.
				if (JobType != JobType.ModifyPermanent || !Device.IsPlusDevice || !m_IsLegitimated)
				{
					IMessageCell msgs = Device.LegitimateConnection(JobType, true);
					if (msgs != null)
					{
						SendErrorMessage(msgs);
						return;
					}
					m_IsLegitimated = true;
				}
				// The flag is passed on to the other job only when both jobs are permanent
				// modifies, so that job can also skip legitimation in a later Replace.
				if (JobType == JobType.ModifyPermanent && m_IsLegitimated && debugModifyJob.JobType == JobType.ModifyPermanent)
                {
					debugModifyJob.IsLegitimated = true;
				}
				// The TIS trigger is updated from this job's trigger before the replace;
				// WrongTrigger gets its own message, and any other non-zero result gets a generic
				// debug message.
				if (TisJob.Trigger != null && (tisResult = ((DebugTrigger)Trigger).SetTisTrigger(TisJob.Trigger)) != 0)
				{
					switch (tisResult)
					{
						case TisResult.WrongTrigger:
							SendErrorMessage("BL_TR_COND", DisplayStrategy.NonBlocking);
							return;
					}
					SendErrorMessage("BL_DEBUG", DisplayStrategy.NonBlocking);
					return;
				}

				// Forced-area results give a blocking two-second message only for force jobs, and
				// a plain cannot-replace message otherwise; BufferConflict and ConsisErr report
				// the TIS code itself.
				tisResult = ((ITisModifyJob)TisJob).Replace((ITisModifyJob)debugModifyJob.TisJob);
				switch (tisResult)
				{
					case TisResult.OK:
						break;
					case TisResult.ErrorForced:
					case TisResult.ErrorForcedConsist:
						if (JobType != JobType.ForceModify)
						{
							SendErrorMessage("BL_CANNOT_REPLACE", DisplayStrategy.NonBlocking);
						}
						else
						{
							SendErrorMessage("BL_DEBUG_FORCE_REPLACE_OCCUPIED", DisplayStrategy.Blocking2Seconds);
						}
						break;
					case TisResult.BufferConflict:
					case TisResult.ConsisErr:
						SendErrorMessage(tisResult, 0);
						break;
					default:
						SendErrorMessage("BL_CANNOT_REPLACE", DisplayStrategy.NonBlocking);
						break;
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// 处理 Modifyjob dispose 函数
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Waits up to 500 ms for the lock; if it cannot be taken, neither the value list nor
			// the base class is disposed.
			if (Monitor.TryEnter(this, 500))
			{
				try
				{
					if (disposing && m_ValueList != null)
					{
						m_ValueList.Dispose();
						m_ValueList = null;
					}
					base.Dispose(disposing);
				}
				finally
				{
					Monitor.Exit(this);
				}
			}
		}

		/// <summary>
		/// 处理 Modifyjob install 函数
		/// </summary>
		public override void Install()
		{
			if (!Monitor.TryEnter(this))
			{
				return;
			}
			try
			{
				if (IsDisposed)
				{
					return;
				}
				// An empty list throws instead of installing; a force job on a device that cannot
				// force only shows a message and is not installed.
				if (ValueList.GetSize() == 0)
				{
					throw new DebugServiceException("The value list is empty.");
				}
				if (JobType == JobType.ForceModify && !Device.CanJob(JobType.ForceModify))
				{
					SendErrorMessage("BL_CANNOT_FORCE", DisplayStrategy.NonBlocking);
				}
				else
				{

					base.Install();
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// 处理 Modifyjob remove 函数
		/// </summary>
		public override void Remove()
		{
			if (!Monitor.TryEnter(this))
			{
				return;
			}
			try
			{
				if (IsDisposed)
				{
					return;
				}
				// Only force jobs re-legitimate the connection before removal, and only they map
				// forced-area results to the occupied message; any other non-zero result is sent
				// as a TIS error.
				if (JobType == JobType.ForceModify)
				{
					IMessageCell msgs = Device.LegitimateConnection(JobType, true);
					if (msgs != null)
					{
						SendErrorMessage(msgs);
						return;
					}
				}
				TisResult tisResult = TisResult.NoError;
				if (TisJob != null)
				{
					tisResult = TisJob.Remove();
				}
				if (JobType == JobType.ForceModify)
				{
					switch (tisResult)
					{
						case TisResult.ErrorForcedConsist:
						case TisResult.ErrorForced:
							SendErrorMessage("BL_DEBUG_FORCE_REMOVE_OCCUPIED", DisplayStrategy.Blocking2Seconds);
							return;
					}
				}
				if (tisResult != 0)
				{
					SendErrorMessage(tisResult, 0, Array.Empty<string>());
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// 处理 Modifyjob fill 函数
		/// </summary>
		/// <returns></returns>
		internal override string FillJob()
		{
			// Returns null on success or a message key otherwise; values are appended in list
			// order, and the first non-OK result stops the loop.
			if (TisJob == null)
			{
				return "BL_INT_ERROR";
			}
			foreach (DebugValue value in m_ValueList)
			{
				AppendJobResult appendJobResult = AppendToTisJob(value);
				if (appendJobResult != 0)
				{
					return "BL_DEBUG_OAM_ERROR";
				}
			}
			return null;
		}

		/// <summary>
		/// 处理 Modifyjob detach vali 函数
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		internal override bool DetachValue(DebugValue val)
		{
			return m_ValueList.Remove(val);
		}

		/// <summary>
		/// 处理 Modifyjob process job result 函数
		/// </summary>
		/// <param name="args"></param>
		internal override void ProcessJobResults(JobResultArgs args)
		{
			// Returns silently when the lock is held elsewhere or the job is disposed; ResetValues
			// is called on the list only when the result reports changes.
			if (!Monitor.TryEnter(this))
			{
				return;
			}
			try
			{
				if (IsDisposed)
				{
					return;
				}

				if (args.Changes > 0 && m_ValueList != null)
				{
					m_ValueList.ResetValues();
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// 处理 Modifyjob failsafe entries 函数
		/// </summary>
		/// <returns></returns>
		protected override IFailsafeEntry[] GetFailsafeEntries()
		{
			// Every value in the list is returned as a failsafe entry, in list order.
			List<IFailsafeEntry> entries = new List<IFailsafeEntry>();
			foreach (DebugValue debugValue in m_ValueList)
			{
				entries.Add(debugValue);
			}
			return entries.ToArray();
		}

		/// <summary>
		/// 处理 Modifyjob appendtotis 函数
		/// </summary>
		/// <param name="debugValue"></param>
		/// <returns></returns>
		private AppendJobResult AppendToTisJob(IDebugValue debugValue)
		{
			TisResult result = TisResult.OK;
			// A value with a non-empty ReplaceList sends those entries to the TIS job instead of
			// itself, stopping at the first failure; the cast assumes the value implements
			// IFailsafeEntry.
			IFailsafeEntry failsafeEntry = debugValue as IFailsafeEntry;
			if (failsafeEntry.ReplaceList != null && failsafeEntry.ReplaceList.Length > 0)
			{
				foreach (IFailsafeEntry replaceEntry in failsafeEntry.ReplaceList)
				{
					DebugValue dv = replaceEntry as DebugValue;
					result = ((ITisModifyJob)TisJob).Append(((DebugDataAddress)dv.DataAddress).GetTisDataAddressModify(), dv.TisValue);
					if (result != 0)
					{
						break;
					}
				}
			}
			else
			{
				result = ((ITisModifyJob)TisJob).Append(((DebugDataAddress)debugValue.DataAddress).GetTisDataAddressModify(), ((DebugValue)debugValue).TisValue);
            }

			// Warning maps to Collision and ErrFull to Full; any other non-OK code becomes
			// WrongAddress.
			switch (result)
			{
				case TisResult.OK:
					return AppendJobResult.OK;
				case TisResult.Warning:
					return AppendJobResult.Collision;
				case TisResult.ErrFull:
					return AppendJobResult.Full;
			}
			return AppendJobResult.WrongAddress;
		}

		/// <summary>
		/// 处理 Modifyjob valuelist 内容
		/// </summary>
		private DebugValueList m_ValueList = new DebugValueList();
		/// <summary>
		/// 处理 Modifyjob valuelist
		/// </summary>
		public DebugValueList ValueList
		{
			get
			{
				return m_ValueList;
			}
			private set
			{
				m_ValueList = value;
			}
		}

		protected bool IsLegitimated
		{
			get
            {
				return m_IsLegitimated;
			}
			set
            {
				m_IsLegitimated = value;
			}
		}
    }
}
