using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using System;


namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>
    /// Implements the CommandTarget for the "IECPL.BlockLogic.AddNewBlockInPortalView".
    /// </summary>
    internal class AddNewToInPortalView : ICommandTarget
    {
        /// <summary>
        /// Compared ordinally and case-sensitively with the command id.
        /// </summary>
        private const string s_AddNewBlockInPortalView = "IECPL.BlockLogic.AddNewBlockInPortalView";

        /// <summary>
        /// Is the target responsible for this command.
        /// </summary>
        /// <param name="command">The command to check for.</param>
        /// <returns>If true command is responsible, otherwise false.</returns>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            return command.CommandID.Equals(s_AddNewBlockInPortalView);
        }

        /// <summary>
        /// Updates UI to correspond to the command's status.
        /// </summary>
        /// <param name="command">The command to deal with.</param>
        /// <param name="updateUi">Describe how the command shall update the UI.</param>
        /// <returns>True, if operation succeeded, otherwise false.</returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUi == null)
            {
                throw new ArgumentNullException("updateUi");
            }
            // The command is enabled/disabled dependent on the readOnly flag.
            updateUi.Enabled = false;
            // Without a working context the command stays disabled.
            if (command.WorkingContext != null)
            {
                ICorePersistence corePersistence = (ICorePersistence)command.WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence");
                if (corePersistence == null)
                {
                    // A missing core persistence throws instead of leaving the command disabled.
                    throw new System.InvalidOperationException("Couldn't load core persistence during update UI of command 'IECPL.TechnologicalObject.AddNewToInPortalView'");
                }
                // Enabled exactly when the project is not read-only.
                updateUi.Enabled = !corePersistence.IsReadOnly;
            }
            // Always reports success, whatever state was set.
            return true;
        }

        /// <summary>
        /// Executes the supported commands.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>A <c>CommandResult</c>.</returns>
        public CommandResult Execute(ICommand command)
        {
            // Does nothing and always reports success.
            return new CommandResult(CommandReturnCodes.success);
        }

        /// <summary>
        /// Gets the undo behavior of command.
        /// </summary>
        /// <param name="command">The command to get the undo behavior for.</param>
        /// <returns>A <c>TargetUndoBehavior</c>.</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Marked not undoable.
            return TargetUndoBehavior.restriction_not_undoable;
        }

        /// <summary>
        /// Provides description for command command.
        /// </summary>
        /// <param name="command">The command to get spec. description for.</param>
        /// <param name="simpleDescription">If not null, a simple description.</param>
        /// <param name="detailedDescription">If not null, a detailed description.</param>
        /// <param name="tooltipText">If not null, a tooltip text description.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // No descriptions or tooltip are provided.
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        /// <summary>
        /// Create macro for the given command.
        /// </summary>
        /// <param name="command">Macro shall be created.</param>
        /// <returns>"null" if no macro can be created, otherwise the macro.</returns>
        public string CreateMacro(ICommand command)
        {
            // Returns an empty string, never null.
            return string.Empty;
        }
    }
}
