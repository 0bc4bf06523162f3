/*
 * Writes diagnostic messages to one process-wide EventSource, using the message level's name as
 * the event name. The payload is wrapped in an object with a Data field, plus a Name field when an
 * identifier is given. Undefined levels and null payloads are ignored.
 */
using System.Diagnostics.Tracing;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;

namespace Siemens.Welrator.Lang.Telemetry.DOL
{
	[EventSource(Name = "Siemens-Simatic-Lang-Diagnostics")]
	internal sealed class SplDiagnosticsEventSource : EventSource, ISplDiagnosticsEventSource
	{
		private static readonly ISplDiagnosticsEventSource s_Instance = new SplDiagnosticsEventSource();

		public static ISplDiagnosticsEventSource Instance => s_Instance;

		private SplDiagnosticsEventSource()
		{
		}

		public void Write<T>(MessageLevel @event, T data)
		{
			if (@event == MessageLevel.Undefined || data == null)
			{
				return;
			}
			Write(@event.ToString("G"), new { Data = data });
		}
		
		public void Write<T>(MessageLevel @event, string eventIdentifier, T data)
		{
			if (@event == MessageLevel.Undefined || data == null)
			{
				return;
			}

			// A blank identifier falls back to the overload without Name, so Warning with
			// identifier " " writes only the Data field.
			if (string.IsNullOrWhiteSpace(eventIdentifier))
			{
				Write(@event, data);
				return;
			}

			Write(@event.ToString("G"), new { Name = eventIdentifier, Data = data });
		}

		bool ISplDiagnosticsEventSource.IsEnabled()
		{
			return IsEnabled();
		}
	}
}
