/*
 * Collects addresses to be read from a device into a monitor job. Append creates the value list on
 * first use, registers the address with the TIS job when one exists, and wraps the returned TIS
 * value in a DebugValue; without a TIS job the value is only stored locally. FillJob later applies
 * any stored optimization level and re-appends every stored address, rebinding each value to its
 * new TIS value. Replacing a monitor job throws NotSupportedException.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Internal;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
	/// <summary>
	/// Summary description for DebugMonitorJob.
	/// </summary>
	public class DebugMonitorJob : DebugJob, IDebugMonitorJob
	{
		private DebugValueList m_ValueList;

		/// <summary>
		/// 处理 Monitorjob 构造函数
		/// </summary>
		public DebugMonitorJob()
		{
			m_ValueList = null;
		}

		/// <summary>
		/// 处理 Monitorjob append 函数
		/// </summary>
		/// <param name="dataAddress"></param>
		/// <param name="debugValue"></param>
		/// <returns></returns>
		public AppendJobResult Append(IDebugDataAddress dataAddress, out IDebugValue debugValue)
		{
			// The out value is null on every failure path; a null address is reported as
			// WrongAddress rather than thrown.
			debugValue = null;
			if (dataAddress == null)
			{
				return AppendJobResult.WrongAddress;
			}
			if (m_ValueList == null)
			{
				m_ValueList = new DebugValueList();
			}
			ITisValue tisValue = null;
			if (TisJob != null)
			{
				TisResult tisResult = ((ITisMonitorJob)TisJob).Append(((DebugDataAddress)dataAddress).GetTisDataAddressMonitor(), out tisValue);
				// ErrFull maps to Full, and every other TIS error is reported as Collision; in
				// both cases nothing is added locally.
				if (tisResult != 0)
				{
					if (tisResult == TisResult.ErrFull)
					{
						return AppendJobResult.Full;
					}
					return AppendJobResult.Collision;
				}
			}
			DebugValue debugValue2 = new DebugValue();
			debugValue2.DataAddress = dataAddress;
			debugValue2.Init(tisValue, this, (DebugDevice)Device);
			m_ValueList.Append(debugValue2);
			debugValue = debugValue2;
			return AppendJobResult.OK;
		}

		/// <summary>
		/// 处理 Monitorjob optimize level set get 函数
		/// </summary>
		/// <exception cref="DebugServiceException"></exception>
		public MonitoringOptimizationLevel OptimizeLevel
		{
			get
			{
				// The live TIS setting takes precedence; otherwise the level stored by the setter
				// is returned, or None if none was set.
				if (TisJob != null)
				{
					return ((ITisMonitorJob)TisJob).OptimizeLevel;
				}
				if (m_MonOptLevel.HasValue)
				{
					return m_MonOptLevel.Value;
				}
				return MonitoringOptimizationLevel.None;
			}
			set
			{
				// Stored first so FillJob can apply it to a TIS job set later; when a TIS job
				// exists, a TIS error is thrown after the value has already been stored.
				m_MonOptLevel = new MonitoringOptimizationLevel?(value);
				if (TisJob != null)
				{
					TisResult tisResult = ((ITisMonitorJob)TisJob).SetOptimizeLevel(value);
					if (tisResult != 0)
					{
						throw new DebugServiceException("Tis Error: " + tisResult.ToString());
					}
				}
			}
		}

		private MonitoringOptimizationLevel? m_MonOptLevel;

		/// <summary>
		/// 处理 Monitorjob getvaluelist 函数
		/// </summary>
		/// <returns></returns>
		public IDebugValueList GetValueList()
		{
			return m_ValueList;
		}

		/// <summary>
		/// 处理 Monitorjob replace 函数
		/// </summary>
		/// <param name="cloneJob"></param>
		/// <exception cref="NotSupportedException"></exception>
		public void Replace(IDebugMonitorJob cloneJob)
		{
			throw new NotSupportedException("Replacing a monitor job is not supported.");
		}

		/// <summary>
		/// 处理 Monitorjob dispose 函数
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && m_ValueList != null)
			{
				m_ValueList.Dispose();
				m_ValueList = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 处理 Monitorjob fill 函数
		/// </summary>
		/// <returns></returns>
		internal override string FillJob()
		{
			// No list means nothing was appended, which counts as success; otherwise a full job
			// returns BL_SIZE and any other failure returns BL_INT_ERROR.
			if (m_ValueList == null)
			{
				return null;
			}
			ITisMonitorJob tisMonitorJob = TisJob as ITisMonitorJob;
			if (tisMonitorJob == null)
			{
				return "BL_INT_ERROR";
			}
			if (m_MonOptLevel.HasValue)
			{
				TisResult tisResult = tisMonitorJob.SetOptimizeLevel(m_MonOptLevel.Value);
				if (tisResult != 0)
				{
					return "BL_INT_ERROR";
				}
			}
			foreach (DebugValue value in m_ValueList)
			{
				ITisValue monitorValue = null;
				TisResult tisResult = tisMonitorJob.Append(((DebugDataAddress)value.DataAddress).GetTisDataAddressMonitor(), out monitorValue);
				if (tisResult != 0)
				{
					if (tisResult == TisResult.ErrFull)
					{
						return "BL_SIZE";
					}
					return "BL_INT_ERROR";
				}
				value.Init(monitorValue, this, (DebugDevice)Device);
			}
			return null;
		}

		/// <summary>
		/// 处理 Monitorjob detach vali 函数
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		internal override bool DetachValue(DebugValue val)
		{
			return m_ValueList?.Remove(val) ?? false;
		}

		/// <summary>
		/// 处理 Monitorjob process job result 函数
		/// </summary>
		/// <param name="args"></param>
		internal override void ProcessJobResults(JobResultArgs args)
		{
			// Runs without taking the lock and without a disposed check; ResetValues is called
			// only when changes were reported and a list exists.
			if (args.Changes > 0 && m_ValueList != null)
			{
				m_ValueList.ResetValues();
			}
		}
	}
}
