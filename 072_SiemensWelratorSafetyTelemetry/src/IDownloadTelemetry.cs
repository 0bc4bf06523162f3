/*
 * Public download telemetry contract; a null OpcUaInformation makes the call do nothing.
 */
using Siemens.Automation.Basics;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry
{
	[DlcServiceId(Dlcs.DownloadTelemetry)]
	public interface IDownloadTelemetry
	{
		void OpcUaConfigurationChangedV2(OpcUaInformation opcUaInformation);
	}
}
