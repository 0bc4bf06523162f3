/*
 * Implements all four public telemetry interfaces in one class. Each method first checks its DTO
 * arguments for null and returns silently if any is missing. Otherwise it reads the project id
 * from the injected provider, flattens the DTO into plain fields and forwards them to the matching
 * event source's Logger singleton. Whether anything is actually written is then decided by that
 * event source, which needs both IsActivated and an enabled listener.
 */
using System;

using Siemens.Automation.Basics;

using Siemens.Welrator.Safety.Telemetry.Dto;
using Siemens.Welrator.Safety.Telemetry.EventSource.AccessControl;
using Siemens.Welrator.Safety.Telemetry.EventSource.Compile;
using Siemens.Welrator.Safety.Telemetry.EventSource.Download;
using Siemens.Welrator.Safety.Telemetry.EventSource.SafetyModeService;

namespace Siemens.Welrator.Safety.Telemetry.Dlc
{
	[DlcServiceId(Dlcs.SafetyTelemetry)]
	internal class SafetyTelemetry : IAccessControlTelemetry, ICompileTelemetry, IDownloadTelemetry, ISafetyModeServiceTelemetry, IDisposable
	{
		/// <summary>
		/// The interfaces use this as their message default. C# takes defaults from the type a call
		/// is made through, so FastCommissioningHardwareConfigurationChanged and
		/// ManagementOfFailsafeInSoftwareUnitsEnvironment get "N/A" only when called through
		/// ICompileTelemetry.
		/// </summary>
		internal const string NotAvailable = "N/A";
		private readonly IProjectTelemetryIdProvider m_ProjectTelemetryIdProvider;

		public SafetyTelemetry(IProjectTelemetryIdProvider projectTelemetryIdProvider)
		{
			m_ProjectTelemetryIdProvider = projectTelemetryIdProvider ?? throw new ArgumentNullException(nameof(projectTelemetryIdProvider));
		}

		public void FProgramPasswordRemovedByUmac(PlcInformation plcInformation, string message = NotAvailable)
		{
			if (plcInformation == null)
			{ return; }

			// The project id is fetched per call and only after the null check, so a null PLC
			// causes no provider access.
			AccessControlEventSource.Logger.FProgramPasswordRemovedByUmac(plcInformation.Product, m_ProjectTelemetryIdProvider.ProjectInformation.Id, plcInformation.PlcFamily, message);
		}

		public void FlexibleFLinkParametersChanged(PlcInformation plcInformation, FlexibleFLinkInformation fLinkInformation)
		{
			if (plcInformation == null)
			{ return; }

			if (fLinkInformation == null)
			{ return; }

			// The connection id sent is the shortened hash computed in FlexibleFLinkInformation,
			// not the raw communication GUID.
			AccessControlEventSource.Logger.FlexibleFLinkParametersChanged(plcInformation.Product, m_ProjectTelemetryIdProvider.ProjectInformation.Id, plcInformation.PlcFamily, fLinkInformation.OrderNumber, fLinkInformation.Id, fLinkInformation.Direction, fLinkInformation.FMonitoringTime, fLinkInformation.UdtSizeInBytes);
		}

		public void FastCommissioningHardwareConfigurationChanged(PlcInformation plcInformation, string message)
		{
			if (plcInformation == null)
			{ return; }

			CompileEventSource.Logger.FastCommissioningHardwareConfigurationChanged(plcInformation.Product, m_ProjectTelemetryIdProvider.ProjectInformation.Id, plcInformation.PlcFamily, message);
		}

		public void ManagementOfFailsafeInSoftwareUnitsEnvironment(FailsafeSoftwareUnitsInformation softwareUnitsInformation, string message)
		{
			if (softwareUnitsInformation == null)
			{ return; }

			// Arguments follow the logger signature (enabled flag, firmware, family, order
			// number), which differs from the order of the DTO constructor.
			CompileEventSource.Logger.ManagementOfFailsafeInSoftwareUnitsEnvironment(softwareUnitsInformation.Product, m_ProjectTelemetryIdProvider.ProjectInformation.Id, softwareUnitsInformation.SafetyUnitsEnabled, softwareUnitsInformation.FirmwareVersion, softwareUnitsInformation.PlcFamily, softwareUnitsInformation.OrderNumber, message);
		}

		public void GroupsWithGroupSignaturesWrittenToSystemInfoDb(PlcInformation plcInformation, GroupInformation groupInformation)
		{
			if (plcInformation == null)
			{ return; }

			if (groupInformation == null)
			{ return; }

			CompileEventSource.Logger.GroupsWithGroupSignaturesWrittenToSystemInfoDb(plcInformation.Product, m_ProjectTelemetryIdProvider.ProjectInformation.Id, plcInformation.PlcFamily, groupInformation.GroupCountAll, groupInformation.GroupCountOnRootLevel, groupInformation.GroupCountOnLevel1, groupInformation.GroupCountOnLevel2, groupInformation.GroupCountOnLevel3, groupInformation.GroupCountOnLevel4, groupInformation.GroupCountOnLevel5);
		}

		public void OpcUaConfigurationChangedV2(OpcUaInformation opcUaInformation)
		{
			if (opcUaInformation == null)
			{ return; }

			// Only the wrapper is null-checked; its PLC and its three sequences are passed on
			// unchanged and are read inside the download event source.
			DownloadEventSource.Logger.OpcUaConfigurationChangedV2(opcUaInformation.Product, m_ProjectTelemetryIdProvider.ProjectInformation.Id, opcUaInformation.OpcUaPlc, opcUaInformation.Runtimegroups, opcUaInformation.OpcUaProviders, opcUaInformation.OpcUaConsumers);
		}

		public void RestartDeactivateTimerExecuted(PlcInformation plcInformation, string message = NotAvailable)
		{
			if (plcInformation == null)
			{ return; }

			// The public method RestartDeactivateTimerExecuted maps to the logger method with the
			// longer Successful name, which writes event id
			// RestartDeactivateSafetyModeTimerExecuted.
			SafetyModeServiceEventSource.Logger.RestartDeactivateSafetyModeTimerExecutedSuccessful(plcInformation.Product, m_ProjectTelemetryIdProvider.ProjectInformation.Id, plcInformation.PlcFamily, message);
		}

		public void Dispose()
		{
		}
	}
}
