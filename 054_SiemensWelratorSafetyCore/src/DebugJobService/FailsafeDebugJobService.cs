/*
 * Builds a cyclic monitoring job that reads the remaining-mode-time member of the control-1
 * instance block in an F-CPU's first runtime group. The public method gets the debug device for
 * the CPU, creates and configures the monitor job, resolves the data address, and wraps job and
 * device in a FailsafeDebugJob. A null cpu, a null job or a failed Append makes the whole call
 * return null. FailsafeMonitorJobEventArgs pairs a read flag with the monitored integer value.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model.Resources;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.PLInterface.ProgramInformation.Types;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.CrossReference;
using Siemens.Welrator.PlcLanguages.Public.IdentManager;
using Siemens.Welrator.PlcLanguages.Public.Platform;
using Siemens.Welrator.PlcLanguages.Public.Platform.Device;
using Siemens.Welrator.Safety.Core.Common.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.DebugJobService
{
	[DlcServiceId("Siemens.Simatic.Safety.Core.DebugJobService.FailsafeDebugJobService")]
	internal class FailsafeDebugJobService : IFailsafeDebugJobService
	{
		/// <summary>
		/// Name of the monitored member, also used as the first part of the job name.
		/// </summary>
		internal const string RemainingModeTimeIdentifier = "MODE_REMAINING_TIME";
		internal const string MonitorJobIdentifier = "_FailsafeMonitorJob";

        public FailsafeDebugJobService(IDebugService debugService)
		{
			m_DebugService = debugService ?? throw new ArgumentNullException("debugService");
		}

		#region IFailsafeDebugJobService implementation
		IFailsafeDebugJob IFailsafeDebugJobService.CreateRemainingModeTimeMonitorJob(IFCpu cpu, int intervalMs)
		{
			if (cpu is null)
			{
				return null;
			}

            IDebugDevice device = GetDebugDevice(cpu);

			// Created before the address is resolved; a null device yields a null job and an early
			// return.
			IDebugMonitorJob job = CreateRemainingModeTimeMonitorJob(device, intervalMs);
            if(job is null)
            {
				return null;
			}

			// Can be null when there is no control-1 instance or no matching member; it is handed
			// to Append unchanged.
			IDebugDataAddress address = CreateDebugDataAddressForRemainingModeTime(cpu, device);
			IFailsafeDebugJob failsafeJob = new FailsafeDebugJob(device, job);

			// A job whose address could not be appended is not returned.
			if(!failsafeJob.Append(address))
			{
				return null;
			}

			return failsafeJob;
		}
		#endregion IFailsafeDebugJobService implementation

		private IDebugDevice GetDebugDevice(IFCpu cpu)
		{
			ICoreObject cpuCoreObject = cpu.ExtractEncapsulatedCoreObject();
			return m_DebugService.GetDevice(cpuCoreObject);
        }

		private IFInstanceDataBlock GetRtg1Control1InstanceBlock(IFCpu cpu)
		{
			// Only the first runtime group is considered; if there is none, or it has no control-1
			// instance, the result is null.
			IFRuntimegroup rtg1 = cpu.FailsafeProgram.Runtimegroups.FirstOrDefault();
			if (rtg1 is null || !rtg1.ControlBlocks.HasControl1Instance)
			{
				return null;
			}
			return rtg1.ControlBlocks.Control1Instance;
		}

		private IDebugDataAddress CreateDebugDataAddressForRemainingModeTime(IFCpu cpu, IDebugDevice device)
		{
			IFInstanceDataBlock control1InstanceFOM = GetRtg1Control1InstanceBlock(cpu);
			if (control1InstanceFOM is null)
			{
				return null;
			}
			IMemberDataView dataView = MemberViewUtils.CreateMemberDataView(control1InstanceFOM.ExtractEncapsulatedCoreObject(), ViewElements.Online | ViewElements.BlockInterfaceOfInnerStruct | ViewElements.Latest | ViewElements.Actual | ViewElements.DataBlockView);

			// dataView may be null, which gives a null member. The name match is exact and
			// case-sensitive and searches only the top-level children.
			var member = dataView?.Children.FirstOrDefault(child => child.Name.Equals(RemainingModeTimeIdentifier));
			if (member is null)
			{
				return null;
			}
			return device.CreateDataAddress(member);
		}

		private IDebugMonitorJob CreateRemainingModeTimeMonitorJob(IDebugDevice device, int intervalMs)
		{
			// A null device, or a created job that is not an IDebugMonitorJob, gives null.
			IDebugMonitorJob debugJob = device?.CreateJob(JobType.Monitoring) as IDebugMonitorJob;
			if (debugJob is null)
			{
				return null;
			}

			debugJob.OptimizeLevel = MonitoringOptimizationLevel.Off;
			// The job name is MODE_REMAINING_TIME_FailsafeMonitorJob.
			debugJob.JobName = RemainingModeTimeIdentifier + MonitorJobIdentifier;
			// Triggered on event OB30 in cycle mode, with intervalMs passed unchanged as the cycle
			// value.
			debugJob.Trigger.Event = TriggerEvent.OB30;
			debugJob.Trigger.SetMode(TriggerMode.Cycle, intervalMs);

			return debugJob;
		}

		private readonly IDebugService m_DebugService;
	}

	/// <summary>
	/// Immutable pair of a flag telling whether the value was read and the monitored integer value.
	/// </summary>
	internal class FailsafeMonitorJobEventArgs
	{
		public bool IsMonitoredValueRead { get; }
		public int MonitoredValue { get; }

		public FailsafeMonitorJobEventArgs(bool isMonitoredValueRead, int value)
		{
			IsMonitoredValueRead = isMonitoredValueRead;
			MonitoredValue = value;
		}
	}
}
