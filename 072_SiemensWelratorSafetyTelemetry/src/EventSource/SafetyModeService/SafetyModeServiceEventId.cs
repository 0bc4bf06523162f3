/*
 * Event id of the single safety mode service event.
 */
namespace Siemens.Welrator.Safety.Telemetry.EventSource.SafetyModeService
{
	static class SafetyModeServiceEventId
	{
		public const int RestartDeactivateSafetyModeTimerExecuted = 1;
	}
}
