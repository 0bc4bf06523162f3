/*
 * Holds the service id strings. The four public interface ids all alias the internal
 * SafetyTelemetry id, so every telemetry interface resolves to the single SafetyTelemetry class.
 */
namespace Siemens.Welrator.Safety.Telemetry
{
	public static class Dlcs
	{
		public const string AccessControlTelemetry  = SafetyTelemetry;
		public const string CompileTelemetry        = SafetyTelemetry;
		public const string DownloadTelemetry       = SafetyTelemetry;
		public const string SafetyModeServiceTelemetry = SafetyTelemetry;
		internal const string SafetyTelemetry = "Siemens.Welrator.Safety.Telemetry.Dlc.SafetyTelemetry";
		internal const string ProjectTelemetryIdProvider = "Siemens.Welrator.Safety.Telemetry.Dlc.ProjectTelemetryIdProvider";
	}
}
