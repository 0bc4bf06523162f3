/*
 * Turns the trace state reported for a job into an editor-level job state, and chooses which
 * timestamp represents the trace, using a lazily created shared instance.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
	using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
	using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

	internal class DeviceTraceHelper : IDeviceTraceHelper
	{
		private static IDeviceTraceHelper s_Instance;

		public static IDeviceTraceHelper Instance
		{
			get
			{
				return s_Instance ?? (s_Instance = new DeviceTraceHelper());
			}
		}

		private DeviceTraceHelper()
		{
		}

		/// <summary>
		/// For an active job whose end trigger has not fired: a trigger with a mode other than
		/// NoTrigger gives TriggerArmed, NoTrigger gives ContinousTrace, and no trigger gives
		/// TraceInProgress. For an active job with the end trigger fired but tracing not done, the
		/// result is TraceInProgress. For an inactive job without a start trigger, the result is
		/// ArmedForReStart; if it has started but is not done, the result is
		/// TraceDoneAndReadInProgress. Every other case gives TraceReadCompleted.
		/// </summary>
		public TraceJobState HandleTraceState(TraceState jobTraceState, bool jobIsActive, DeviceConfigurationTrigger configurationTrigger)
		{
			if (jobIsActive)
			{
				if (!jobTraceState.EndTriggerFired)
				{
					if (configurationTrigger != null)
					{
						if (configurationTrigger.TriggerMode != Configuration.TriggerMode.NoTrigger)
						{
							return TraceJobState.TriggerArmed;
						}
						else
						{
							return TraceJobState.ContinousTrace;
						}
					}

					return TraceJobState.TraceInProgress;
				}

				if (!jobTraceState.TracingDone)
				{
					return TraceJobState.TraceInProgress;
				}
			}
			else
			{
				if (!jobTraceState.StartTriggerFired)
				{
					return TraceJobState.ArmedForReStart;
				}

				if (!jobTraceState.TracingDone)
				{
					return TraceJobState.TraceDoneAndReadInProgress;
				}
			}

			return TraceJobState.TraceReadCompleted;
		}

		/// <summary>
		/// activationTime always receives the start trigger timestamp, even when it is zero. The
		/// end timestamp wins if the end trigger fired, the timestamp is non-zero and the trigger
		/// is not immediate; otherwise a fired, non-zero start timestamp is used; otherwise the
		/// caller's timeStamp. Example: end fired with timestamp 0 and start fired at 500 returns
		/// 500.
		/// </summary>
		public ulong HandleTraceTime(TraceState jobTraceState, ulong timeStamp, bool isImmediatelyTrigger, ref ulong activationTime)
		{
			ulong jobEndTimeStamp = jobTraceState.EndTriggerTimestamp;
			activationTime = jobTraceState.StartTriggerTimestamp;

			//check time stamp validity and decide which time stamp to use
			if (jobTraceState.EndTriggerFired && IsValidTimeStamp(jobEndTimeStamp) && !isImmediatelyTrigger)
			{
				return jobEndTimeStamp;
			}

			ulong jobStartTimeStamp = jobTraceState.StartTriggerTimestamp;
			if (jobTraceState.StartTriggerFired && IsValidTimeStamp(jobStartTimeStamp))
			{
				return jobStartTimeStamp;
			}

			return timeStamp;
		}

		private bool IsValidTimeStamp(ulong timeStamp)
		{
			// Zero means the timestamp was not set.
			return timeStamp != 0;
		}
	}
}
