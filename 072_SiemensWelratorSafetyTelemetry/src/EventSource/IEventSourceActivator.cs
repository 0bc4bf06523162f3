/*
 * Switch that each event source exposes to suppress writes independently of listeners.
 */
namespace Siemens.Welrator.Safety.Telemetry.EventSource
{
	internal interface IEventSourceActivator
	{
		bool IsActivated { get; set; }
	}
}
