/*
 * Logger contract for the safety mode service event, taking flattened product, project, family and
 * message values.
 */
using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry.EventSource.SafetyModeService
{
	interface ISafetyModeServiceLogger
	{
		void RestartDeactivateSafetyModeTimerExecutedSuccessful(string product, string projectId, string plcFamily, string message);
	}
}
