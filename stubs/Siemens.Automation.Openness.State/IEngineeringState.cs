// Stands in for the host framework's Siemens.Automation.Openness.State interface IEngineeringState, as the PLC languages name it.
using System;

namespace Siemens.Automation.Openness.State
{
    public interface IEngineeringState : IEngineeringMode
    {
        bool ImportMode { get; }
        bool ExportMode { get; }
        /// <summary>Whether any engineering mode is active.</summary>
        bool ModeActive { get; }
        EngineeringMode ActiveMode { get; }
        /// <summary>Whether a project migration runs.</summary>
        bool MigrationMode { get; }
        /// <summary>Whether an external application (Openness) drives the engineering.</summary>
        bool ExternalApplicationMode { get; }
        event EventHandler<EngineeringModeEventArgs> ModeChanged;
    }
}
