// Stands in for the host framework's project manager service that gives the open project its
// telemetry id. The DlcServiceId lets the start hand it to the DLCs that take it.
using Siemens.Automation.Basics;

namespace Siemens.Automation.ProjectManager
{
    [DlcServiceId("Siemens.Automation.ProjectManager.ProjectTelemetryIdProvider")]
    public interface IProjectTelemetryIdProvider
    {
        /// <summary>The telemetry id of the open project; null while no project is open.</summary>
        string ProjectId { get; }
    }
}
