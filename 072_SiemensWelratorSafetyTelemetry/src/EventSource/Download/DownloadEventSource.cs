/*
 * Event source for download telemetry, whose single event carries nested OPC UA data. Instead of a
 * manifest event, it uses the self-describing Write overload with an anonymous type. The PLC
 * becomes a nested object, and each sequence is projected into a list of anonymous items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;

using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Telemetry.EventSource.Download
{
	[System.Diagnostics.Tracing.EventSource(Name = "Siemens-Welrator-Safety-Download")]
	internal sealed class DownloadEventSource : System.Diagnostics.Tracing.EventSource, IDownloadLogger, IEventSourceActivator
	{
		public bool IsActivated { get; set; } = true;

		private DownloadEventSource()
		{ }

		public static IDownloadLogger Logger => s_SingletonLogger.Value;

		/// <summary>
		/// NonEvent stops EventSource from treating this method as a manifest event, which its
		/// nested and sequence parameters could not be.
		/// </summary>
		[NonEvent]
		public void OpcUaConfigurationChangedV2(string product, string projectId, OpcUaPlcInformation opcUaPlc, IEnumerable<RuntimegroupInformation> runtimegroups, IEnumerable<OpcUaProviderInformation> opcUaProviders, IEnumerable<OpcUaConsumerInformation> opcUaConsumers)
		{
			if (IsActivated && IsEnabled())
			{
				// The event name is the string given here. opcUaPlc and all three sequences are
				// read inside this block, so they must be non-null whenever the source is both
				// activated and enabled.
				Write("OpcUaConfigurationChangedV2", new
				{
					Product       = product,
					ProjectId     = projectId,
					OpcUaPlc      = new
					{
						Name            = opcUaPlc.Name,
						TargetFamily    = opcUaPlc.TargetFamily,
						TypeName        = opcUaPlc.TypeName,
						FirmwareVersion = opcUaPlc.FirmwareVersion
					},
					Runtimegroups = runtimegroups.Select(runtimegroup => new
					{
						Name        = runtimegroup.Name,
						Cycle       = runtimegroup.CycleTime
					}),
					OpcUaProviders = opcUaProviders.Select(opcUaProvider => new
					{
						Name           = opcUaProvider.Name,
						ConnectionType = opcUaProvider.ConnectionType
					}),
					OpcUaConsumers = opcUaConsumers.Select(opcUaConsumer => new
					{
						Name                     = opcUaConsumer.Name,
						ConsumerTimeout          = opcUaConsumer.ConsumerTimeout,
						SafetyDataUdtSizeInBytes = opcUaConsumer.SafetyDataUdtSizeInBytes,
						SecurityPolicy           = opcUaConsumer.SecurityPolicy
					})
				});
			}
		}

		/// <summary>
		/// Created once, on first access to Logger, through the private constructor.
		/// </summary>
		private static readonly Lazy<IDownloadLogger> s_SingletonLogger = new Lazy<IDownloadLogger>(() =>
			{
				return new DownloadEventSource();
			});
	}
}
