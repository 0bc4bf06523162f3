/*
 * Immutable OPC UA provider name and short connection type, copied into the download event's
 * OpcUaProviders list.
 */
namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	#pragma warning disable CA1812
	[System.Diagnostics.Tracing.EventData]
	public sealed class OpcUaProviderInformation
	{
		public OpcUaProviderInformation(string name, short connectionType)
		{
			Name = name;
			ConnectionType = connectionType;
		}

		public short ConnectionType { get; }

		public string Name { get; }
	}
	#pragma warning restore CA1812
}
