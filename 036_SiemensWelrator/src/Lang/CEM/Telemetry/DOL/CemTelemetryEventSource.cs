using System.Diagnostics.Tracing;
using Siemens.Welrator.Lang.CEM.Telemetry.DOLInternal;

namespace Siemens.Welrator.Lang.CEM.Telemetry.DOL
{
	/// <summary>
	/// The event source name is what trace listeners subscribe to. Changing it breaks existing
	/// subscriptions.
	/// </summary>
	[EventSource(Name = "Siemens-Welrator-Lang-CEM-Telemetry")]
	internal sealed class CemTelemetryEventSource : EventSource, ICemTelemetryEventSource
	{
		static readonly CemTelemetryEventSource s_Instance = new CemTelemetryEventSource();

		/// <summary>
		/// Created once with the type, so the name is registered only once per process.
		/// </summary>
		internal static ICemTelemetryEventSource Instance => s_Instance;

		private CemTelemetryEventSource() : base()
		{ }

		/// <summary>
		/// Events left at _NOT_SET are dropped. The "G" format uses the enum member name as the
		/// event name.
		/// </summary>
		public void WriteData<T>(CemTelemetryEvent @event, T data)
		{
			if (@event == CemTelemetryEvent._NOT_SET) return;
			Write(string.Format("{0:G}", @event), data);
		}

		bool ICemTelemetryEventSource.IsEnabled()
		{
			return IsEnabled();
		}
	}
}
