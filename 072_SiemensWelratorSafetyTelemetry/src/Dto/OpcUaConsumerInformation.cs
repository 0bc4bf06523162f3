/*
 * Immutable data for one OPC UA consumer, listed in OpcUaInformation. The download event copies
 * its four properties into an anonymous payload item.
 */
namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	#pragma warning disable CA1812
	/// <summary>
	/// EventData lets EventSource serialize this type's public properties when it is used directly
	/// in a payload.
	/// </summary>
	[System.Diagnostics.Tracing.EventData]
	public sealed class OpcUaConsumerInformation
	{
		public OpcUaConsumerInformation(string name, int consumerTimeout, int safetyDataUdtSizeInBytes, int securityPolicy)
		{
			Name                        = name;
			ConsumerTimeout             = consumerTimeout;
			SafetyDataUdtSizeInBytes    = safetyDataUdtSizeInBytes;
			SecurityPolicy              = securityPolicy;
		}

		public int ConsumerTimeout { get; }

		public string Name { get; }

		public int SafetyDataUdtSizeInBytes { get; }

		public int SecurityPolicy { get; }
	}
	#pragma warning restore CA1812
}
