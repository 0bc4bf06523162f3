/*
 * Lets the command processor run a rename. The target answers only for the command id it shares
 * with RenameWorkflowHandlerDlc, reads a single RenameScope from the command objects and passes it
 * to the rename service. Execute turns the service's RenameResult into a command result.
 * GetDescription builds a localized text from the scope's token text and new name, and undo
 * behavior is reported as FullyManagedUndo.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Platform.DOL.Resources;
using Siemens.Welrator.Lang.Platform.DOL.Workflow.Rename;
using Siemens.Welrator.Lang.Platform.DOLInternal.Rename;

namespace Siemens.Welrator.Lang.Platform.DOL.Rename
{
    /// <summary>
    /// Command target for Rename operations that enables CommandProcessor handling.
    /// </summary>
    internal class RenameWorkflowCommandTarget : ICommandTarget
    {
        /// <summary>
        /// Must equal the id the handler uses to create the command; otherwise IsResponsible
        /// rejects the command.
        /// </summary>
        private const string CommandId = "IECPL.Platform.Rename";
        private readonly IRenameService m_RenameService;

        public RenameWorkflowCommandTarget(IRenameService renameService)
        {
            m_RenameService = renameService ?? throw new ArgumentNullException(nameof(renameService));
        }
        
        public string CreateMacro(ICommand command)
        {
            // Doesn't create macro
            return null;
        }
        
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            // Argument checks and the cast happen inside PerformRename, before the service is
            // called.
            var renameResult = PerformRename(command);
            
            // Cancelled maps to Canceled and Failed throws; any other result returns Ok.
            switch (renameResult)
            {
                case RenameResult.Cancelled:
                    return new CommandResult(CommandReturnCodes.Canceled);
                case RenameResult.Failed:
                {
                    throw new InvalidOperationException("Rename operation failed. ");
                }
                default:
                    return new CommandResult(CommandReturnCodes.Ok);
            }
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Assumes the first command object is a RenameScope, the same layout PerformRename
            // requires.
            var renameScope = (RenameScope)command.CommandObjects[0];
            var renameDescription = new MultiLanguageString("DescriptionRename", 
                typeof(CommandResources), renameScope.RenameToken.Text, renameScope.NewName);
            simpleDescription = renameDescription;
            detailedDescription = renameDescription;
            tooltipText = renameDescription;
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command) => TargetUndoBehavior.FullyManagedUndo;

        public bool IsResponsible(ICommand command)
        {
            // Ordinal string equality, so the id must match exactly, including case.
            return command.CommandID == CommandId;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            // For commands with other ids, or a null UI update, the UI is left untouched and false
            // is returned.
            if (!IsResponsible(command) || updateUi == null)
            {
                return false;
            }

            updateUi.Enabled = true;
            return true;
        }

        private RenameResult PerformRename(ICommand command)
        {
            // Exactly one command object is required; zero or several throw before any cast.
            if (command.CommandObjects.Count != 1)
            {
                throw new ArgumentException("Unexpected Command objects count");
            }

            // Any object other than a RenameScope here fails the cast with an
            // InvalidCastException.
            var renameScope = (RenameScope)command.CommandObjects[0];

            return m_RenameService.PerformRename(renameScope);
        }
    }
}
