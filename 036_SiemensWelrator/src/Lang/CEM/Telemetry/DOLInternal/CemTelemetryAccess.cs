/*
 * Exposes the process-wide telemetry event source singleton through its interface only.
 */
using Siemens.Welrator.Lang.CEM.Telemetry.DOL;

namespace Siemens.Welrator.Lang.CEM.Telemetry.DOLInternal
{
	public static class CemTelemetryAccess
	{
		public static ICemTelemetryEventSource EventSource => CemTelemetryEventSource.Instance;
	}
}
