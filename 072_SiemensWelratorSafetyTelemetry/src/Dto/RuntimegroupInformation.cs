/*
 * Immutable runtime group name and cycle time; the download event emits CycleTime under the field
 * name Cycle.
 */
namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	#pragma warning disable CA1812
	[System.Diagnostics.Tracing.EventData]
	public sealed class RuntimegroupInformation
	{
		public RuntimegroupInformation(string name, int cycleTime)
		{
			Name      = name;
			CycleTime = cycleTime;
		}

		public int CycleTime { get; }

		public string Name { get; }
	}
	#pragma warning restore CA1812
}
