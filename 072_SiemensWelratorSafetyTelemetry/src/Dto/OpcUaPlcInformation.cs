/*
 * Immutable name, family, type and firmware data of the OPC UA PLC; the download event copies
 * these four strings into its OpcUaPlc payload field.
 */
namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	#pragma warning disable CA1812
	[System.Diagnostics.Tracing.EventData]
	public class OpcUaPlcInformation
	{
		public OpcUaPlcInformation(string name, string targetFamily, string typeName, string firmwareVersion)
		{
			Name            = name;
			TargetFamily    = targetFamily;
			TypeName        = typeName;
			FirmwareVersion = firmwareVersion;
		}

		public string FirmwareVersion { get; }
		public string Name { get; }
		public string TargetFamily { get; }
		public string TypeName { get; }
	}
	#pragma warning restore CA1812
}
