namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    using System;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Class to register for the project version changes and further notify its dependent classes.
    /// </summary>
    internal class ProjectVersionChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectVersionChanged" /> class.
        /// </summary>
        /// <param name="instructionLogic">The instruction logic instance.</param>
        /// <param name="lcsResourceManager">LCS resource manager.</param>
        public ProjectVersionChanged(IProjectVersionChanged instructionLogic, ILCSResourceManagerInternal lcsResourceManager)
        {
            // The resource manager may be null; then registering and unregistering do nothing and
            // no upgrade is ever triggered.
            if (instructionLogic == null)
            {
                throw new ArgumentNullException(nameof(instructionLogic));
            }

            m_LcsResourceManager = lcsResourceManager;
            m_InstructionLogicProjectVersionChanged = instructionLogic;
        }

        /// <summary>
        /// Registers for the project version change event.
        /// </summary>
        internal void RegisterEvents()
        {
            // RegisterEvents and UnregisterEvents have to be called in pairs, otherwise the
            // manager keeps this handler and the logic alive.
            if (m_LcsResourceManager != null)
            {
                m_LcsResourceManager.ProjectVersionChanged += ProjectVersionChangedForInstructionSet;
            }
        }

        /// <summary>
        /// Unregisters for the project version change event.
        /// </summary>
        internal void UnregisterEvents()
        {
            if (m_LcsResourceManager != null)
            {
                m_LcsResourceManager.ProjectVersionChanged -= ProjectVersionChangedForInstructionSet;
            }
        }

        /// <summary>
        /// This method notifies the instruction logic for an upgrade of instruction set during the project version change.
        /// </summary>
        /// <param name="sender">Sender for the event.</param>
        /// <param name="args">Argument for the project version changed event.</param>
        private void ProjectVersionChangedForInstructionSet(object sender, LcsProjectVersionChangedEventArgs args)
        {
            // Any project version change triggers an instruction set upgrade; the event arguments
            // are not looked at.
            m_InstructionLogicProjectVersionChanged.UpdgradeInstructionSet();
        }

        private readonly ILCSResourceManagerInternal m_LcsResourceManager;
        private readonly IProjectVersionChanged m_InstructionLogicProjectVersionChanged;
    }
}
