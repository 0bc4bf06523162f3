/*
 * Logger contract for the download event, taking the OPC UA PLC and the three sequences as DTOs
 * rather than flattened values.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry.EventSource.Download
{
	interface IDownloadLogger
	{
		void OpcUaConfigurationChangedV2(string product, string projectId, OpcUaPlcInformation opcUaPlc, IEnumerable<RuntimegroupInformation> runtimegroups, IEnumerable<OpcUaProviderInformation> opcUaProviders, IEnumerable<OpcUaConsumerInformation> opcUaConsumers);
	}
}
