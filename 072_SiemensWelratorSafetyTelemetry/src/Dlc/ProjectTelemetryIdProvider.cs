/*
 * Adapts the ProjectManager's project telemetry id provider to the local interface by wrapping its
 * ProjectId in a ProjectInformation object.
 */
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.Safety.Telemetry.Dlc
{
	[DlcServiceId(Dlcs.ProjectTelemetryIdProvider)]
	internal class ProjectTelemetryIdProvider : IProjectTelemetryIdProvider
	{
		private readonly global::Siemens.Automation.ProjectManager.IProjectTelemetryIdProvider m_ProjectTelemetryIdProvider;

		public ProjectTelemetryIdProvider(global::Siemens.Automation.ProjectManager.IProjectTelemetryIdProvider projectTelemetryIdProvider)
		{
			// A null provider fails here at construction, not later on the first event.
			m_ProjectTelemetryIdProvider = projectTelemetryIdProvider ?? throw new ArgumentNullException(nameof(projectTelemetryIdProvider));
		}

		/// <summary>
		/// Builds a new ProjectInformation on every read, so each event records the ProjectId the
		/// wrapped provider returns at that moment.
		/// </summary>
		public Dto.ProjectInformation ProjectInformation => new Dto.ProjectInformation(m_ProjectTelemetryIdProvider.ProjectId);
	}
}
