/*
 * Event source for the safety mode service with one manifest event. It is reached through the
 * lazily created Logger singleton and writes only when IsActivated is true and a listener is
 * enabled.
 */
using System;
using System.Diagnostics.Tracing;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry.EventSource.SafetyModeService
{
	[System.Diagnostics.Tracing.EventSource(Name = "Siemens-Welrator-Safety-SafetyModeService")]
	internal sealed class SafetyModeServiceEventSource : System.Diagnostics.Tracing.EventSource, ISafetyModeServiceLogger, IEventSourceActivator
	{
		/// <summary>
		/// Defaults to true; false blocks the write even when a listener has enabled the source.
		/// </summary>
		public bool IsActivated { get; set; } = true;

		private SafetyModeServiceEventSource()
		{ }

		public static ISafetyModeServiceLogger Logger => s_SingletonLogger.Value;

		[Event(SafetyModeServiceEventId.RestartDeactivateSafetyModeTimerExecuted)]
		public void RestartDeactivateSafetyModeTimerExecutedSuccessful(string product, string projectId, string plcFamily, string message)
		{
			if (IsActivated && IsEnabled())
			{
				WriteEvent(SafetyModeServiceEventId.RestartDeactivateSafetyModeTimerExecuted, product, projectId, plcFamily, message);
			}
		}

		/// <summary>
		/// Lazy builds the only instance on first access to Logger.
		/// </summary>
		private static readonly Lazy<ISafetyModeServiceLogger> s_SingletonLogger = new Lazy<ISafetyModeServiceLogger>(() =>
			{
				return new SafetyModeServiceEventSource();
			});
	}
}
