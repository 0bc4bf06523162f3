/*
 * Holds "N/A", the same text as SafetyTelemetry.NotAvailable.
 */
namespace Siemens.Welrator.Safety.Telemetry.EventSource
{
	static class Message
	{
		public const string NotAvailable = "N/A";
	}
}
