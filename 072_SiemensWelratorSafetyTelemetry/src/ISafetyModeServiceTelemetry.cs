/*
 * Public safety mode service contract; the message defaults to "N/A", and a null PLC skips the
 * event.
 */
using Siemens.Automation.Basics;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry
{
	[DlcServiceId(Dlcs.SafetyModeServiceTelemetry)]
	public interface ISafetyModeServiceTelemetry
	{
		void RestartDeactivateTimerExecuted(PlcInformation plcInformation, string message = Dlc.SafetyTelemetry.NotAvailable);
	}
}
