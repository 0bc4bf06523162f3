// Stands in for the host framework's Siemens.Automation.Openness.State class EngineeringModeEventArgs: a change of the
// engineering mode; it carries whether import mode was on before the change.
using System;

namespace Siemens.Automation.Openness.State
{
    public class EngineeringModeEventArgs : EventArgs
    {
        public EngineeringModeEventArgs(bool importMode)
        {
            ImportMode = importMode;
        }

        public bool ImportMode { get; }
    }
}
