/*
 * Event source for access-control telemetry, reached through the lazily created Logger singleton.
 * Each method writes a manifest event with its id only when IsActivated is true and a listener has
 * enabled the source.
 */
using System;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry.EventSource.AccessControl
{
	[System.Diagnostics.Tracing.EventSource(Name = "Siemens-Welrator-Safety-AccessControl")]
	internal sealed class AccessControlEventSource : System.Diagnostics.Tracing.EventSource, IAccessControlLogger, IEventSourceActivator
	{
		/// <summary>
		/// Starts true; setting it to false suppresses writes even while a listener has the source
		/// enabled.
		/// </summary>
		public bool IsActivated { get; set; } = true;

		private AccessControlEventSource()
		{ }

		public static IAccessControlLogger Logger => s_SingletonLogger.Value;

		[System.Diagnostics.Tracing.Event(AccessControlEventId.FProgramPasswordRemovedByUmac)]
		public void FProgramPasswordRemovedByUmac(string product, string projectId, string plcFamily, string message)
		{
			if (IsActivated && IsEnabled())
			{
				// EventSource requires WriteEvent's arguments to match the method's parameters in
				// number, order and type.
				WriteEvent(AccessControlEventId.FProgramPasswordRemovedByUmac, product, projectId, plcFamily, message);
			}
		}

		[System.Diagnostics.Tracing.Event(AccessControlEventId.FlexibleFLinkParametersChanged)]
		public void FlexibleFLinkParametersChanged(string product, string projectId, string plcFamily, string orderNumber, string connectionId, string direction, int fMonitoringTime, int udtSizeInBytes)
		{
			if (IsActivated && IsEnabled())
			{
				WriteEvent(AccessControlEventId.FlexibleFLinkParametersChanged, product, projectId, plcFamily, orderNumber, connectionId, direction, fMonitoringTime, udtSizeInBytes);
			}
		}

		/// <summary>
		/// Lazy creates a single instance on first use of Logger; because the constructor is
		/// private, no second source with the same name is built here.
		/// </summary>
		private static readonly Lazy<IAccessControlLogger> s_SingletonLogger = new Lazy<IAccessControlLogger>(() =>
			{
				return new AccessControlEventSource();
			});
	}
}
