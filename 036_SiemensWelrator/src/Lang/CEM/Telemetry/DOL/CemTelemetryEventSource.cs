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
		static CemTelemetryEventSource s_Instance;

		/// <summary>
		/// Lazily created without a lock, so concurrent first calls could construct more than one
		/// instance.
		/// </summary>
		internal static ICemTelemetryEventSource Instance => s_Instance ??= new CemTelemetryEventSource();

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
