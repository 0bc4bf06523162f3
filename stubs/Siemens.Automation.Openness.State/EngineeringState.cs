// Stands in for the host framework's engineering state of a working context (Siemens.Automation.Openness.State): the
// engineering modes active in it. The start runs no import, export, migration or external application, so no mode is
// active until one is entered.
using System;

namespace Siemens.Automation.Openness.State
{
    public sealed class EngineeringState : IEngineeringState
    {
        private EngineeringMode m_ActiveMode;

        public EngineeringMode ActiveMode => m_ActiveMode;

        public bool ImportMode => (m_ActiveMode & EngineeringMode.Import) != 0;

        public bool ExportMode => (m_ActiveMode & EngineeringMode.Export) != 0;

        public bool ModeActive => m_ActiveMode != EngineeringMode.None || MigrationMode || ExternalApplicationMode;

        public bool MigrationMode { get; set; }

        public bool ExternalApplicationMode { get; set; }

        public event EventHandler<EngineeringModeEventArgs> ModeChanged;

        /// <summary>Enters (or, with <paramref name="active"/> false, leaves) an engineering mode.</summary>
        public void SetMode(EngineeringMode mode, bool active)
        {
            m_ActiveMode = active ? m_ActiveMode | mode : m_ActiveMode & ~mode;
            ModeChanged?.Invoke(this, new EngineeringModeEventArgs(ImportMode));
        }
    }
}
