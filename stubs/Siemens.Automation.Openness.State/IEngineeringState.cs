// Stands in for the host framework's Siemens.Automation.Openness.State interface IEngineeringState, as the PLC languages name it.
using System;

namespace Siemens.Automation.Openness.State
{
    public interface IEngineeringState
    {
        bool ImportMode { get; }
        event EventHandler<EngineeringModeEventArgs> ModeChanged;
    }
}
