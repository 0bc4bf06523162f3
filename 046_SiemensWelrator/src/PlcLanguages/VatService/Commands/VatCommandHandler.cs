using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// Routes each command to a handler created by the factory. Handlers are recreated for every
    /// call.
    /// </summary>
    internal class VatCommandHandler : ICommandTarget
    {
        private ICommandHandlerFactory Factory { get; }

        internal VatCommandHandler(ICommandHandlerFactory factory)
        {
            Factory = factory;
        }

        /// <summary>
        /// Creates the macro representation, as a string, of the command target regarding a specific command.
        /// The <c>UndoBehavior</c> of the command target must not be <c>TargetUndoBehavior.NonUndoable</c>.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The macro.</returns>
        public virtual string CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        /// <summary>
        /// Executes the operation and returns the result of command execution.
        /// </summary>
        /// <param name="command">An <see cref="Siemens.Automation.CommonServices.ICommand"/> instance that is identified for execution.</param>
        /// <returns>The result of the command execution.</returns>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // When the helper returns false, Execute reports Success without running any handler.
            if (!ProjectStateHelper.IsCommandInReadonlyProject(command))
            {
                return new CommandResult(CommandReturnCodes.Success);
            }

            CommandResult result = new CommandResult(CommandReturnCodes.OK);
            // Throws ArgumentNullException for a null or empty ID.
            var commandTarget = GetCommandHandler(command.CommandID);
            if (commandTarget != null)
            {
                result = commandTarget.Execute(command);
            }

            return result;
        }

        /// <summary>
        /// Queries the descriptions of a command implemented in the <c>ICommandTarget</c> interface.
        /// </summary>
        /// <param name="command">The command to query for
        /// descriptions as an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <param name="simpleDescription">Simple description string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        /// <param name="detailedDescription">Detailed description string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        /// <param name="tooltipText">Tooltip text string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            // Null texts are returned when no handler exists for the ID.
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;

            var commandTarget = GetCommandHandler(command.CommandID);
            if (commandTarget != null)
            {
                commandTarget.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
            }
        }

        /// <summary>
        /// Gets the undo behavior of the command target regarding a specific command as <see cref="T:Siemens.Automation.CommonServices.TargetUndoBehavior"/>.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The undo behavior.</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // Unknown or null IDs are treated as non-undoable.
            TargetUndoBehavior undoBehavior = TargetUndoBehavior.NonUndoable;
            if (command.CommandID == null)
            {
                return undoBehavior;
            }

            var commandTarget = GetCommandHandler(command.CommandID);
            if (commandTarget != null)
            {
                undoBehavior = commandTarget.GetUndoBehavior(command);
            }

            return undoBehavior;
        }

        /// <summary>
        /// Determines whether the object implementing the <c>ICommandTarget</c> interface is responsible for
        /// an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> command.
        /// </summary>
        /// <param name="command">The command to query for
        /// descriptions as an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <returns>
        /// <c>true</c>, if the command target is responsible for the command; otherwise,<c>false</c>.
        /// </returns>
        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            bool isResponsible = false;
            // A null ID returns false here, but an empty ID throws in GetCommandHandler.
            if (command.CommandID == null)
            {
                return isResponsible;
            }

            var commandTarget = GetCommandHandler(command.CommandID);
            if (commandTarget != null)
            {
                isResponsible = commandTarget.IsResponsible(command);
            }
            return isResponsible;
        }

        /// <summary>
        /// Updates the UI of the menu item using the interface <c>ICommandUIUpdate</c> to communicate.
        /// </summary>
        /// <param name="command">The command to query its description, as an
        /// <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <param name="updateUi">The UI of the command as the <see cref="T:Siemens.Automation.CommonServices.ICommandUIUpdate"/> interface.</param>
        /// <returns>
        /// <c>true</c> if UI is updated; otherwise,<c>false</c>.
        /// </returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (updateUi == null)
            {
                throw new ArgumentNullException(nameof(updateUi));
            }

            // If project is readonly menu commands are always diabled
            if (!ProjectStateHelper.IsCommandInReadonlyProject(command))
            {
                updateUi.Enabled = false;
                return true;
            }

            bool isUpdated = false;
            // Returns false without changing Enabled when the ID is null.
            if (command.CommandID == null)
            {
                return isUpdated;
            }

            var commandTarget = GetCommandHandler(command.CommandID);
            if (commandTarget != null)
            {
                isUpdated = commandTarget.UpdateCommandUI(command, updateUi);
            }

            return isUpdated;
        }

        /// <summary>
        /// Returns null for unsupported IDs. Null and empty IDs throw.
        /// </summary>
        private ICommandTarget GetCommandHandler(String commandId)
        {
            if (String.IsNullOrEmpty(commandId))
            {
                throw new ArgumentNullException(nameof(commandId));
            }

            ICommandTarget commandTarget = null;
            if (Factory.IsCommandSupported(commandId))
            {
                commandTarget = Factory.CreateCommandHandler(commandId);
            }

            return commandTarget;
        }
    }
}
