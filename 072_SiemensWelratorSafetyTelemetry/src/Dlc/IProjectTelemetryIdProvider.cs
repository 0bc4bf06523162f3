/*
 * Declares the contract that supplies the current project's identifier, wrapped in a
 * ProjectInformation object.
 */
using Siemens.Automation.Basics;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry.Dlc
{
	[DlcServiceId(Dlcs.ProjectTelemetryIdProvider)]
	internal interface IProjectTelemetryIdProvider
	{
		ProjectInformation ProjectInformation { get; }
	}
}
