/*
 * Groups the OPC UA PLC data and the runtime group, provider and consumer sequences for the
 * download event. The sequences are kept as the references given and are enumerated only when the
 * event is written, so a lazy query is evaluated at that point, and not at all if the event source
 * is off.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	public sealed class OpcUaInformation : SafetyInformation
	{
		public OpcUaInformation(OpcUaPlcInformation opcUaPlc, IEnumerable<RuntimegroupInformation> runtimegroups, IEnumerable<OpcUaProviderInformation> opcUaProviders, IEnumerable<OpcUaConsumerInformation> opcUaConsumers)
		{
			OpcUaPlc = opcUaPlc;
			Runtimegroups      = runtimegroups;
			OpcUaProviders     = opcUaProviders;
			OpcUaConsumers     = opcUaConsumers;
		}

		public IEnumerable<OpcUaConsumerInformation> OpcUaConsumers { get; }
		public OpcUaPlcInformation OpcUaPlc { get; }
		public IEnumerable<OpcUaProviderInformation> OpcUaProviders { get; }
		public IEnumerable<RuntimegroupInformation> Runtimegroups { get; }
	}
}
