/*
 * Handles a command whose only accepted id is the add-default-empty-line id. Every entry point
 * first runs CheckCommand, which throws on a null command or any other id. Execute takes a
 * BrowsableVarTable as the first command object, loads its table if needed and asks the concrete
 * line collection to add a trailing empty line. The shared description text comes from the
 * injected provider.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Commands
{
    using System;
    using Siemens.Welrator.PlcLanguages.VatService.Commands;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing;
    using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// Handles the "IECPL.VatService.AddDefaultEmptyLine" command for a watch or force table: the
    /// table gets the empty line that the editor keeps at its end, if it lacks it.
    /// </summary>
    internal class CmdOpennessAddDefaultEmptyLine : CommandBase
    {
        /// <summary>
        /// Supplies the one text used as simple description, detailed description and tooltip
        /// alike.
        /// </summary>
        private readonly IOpnsUndoDescriptionProvider m_OpnsUndoDescriptionProvider;

        public CmdOpennessAddDefaultEmptyLine(IVatService service, IOpnsUndoDescriptionProvider opnsUndoDescriptionProvider) : base(service)
        {
            // A null provider is refused here, so GetDescription can call it without a check.
            if (opnsUndoDescriptionProvider == null)
            {
                throw new ArgumentNullException("opnsUndoDescriptionProvider");
            }
            m_OpnsUndoDescriptionProvider = opnsUndoDescriptionProvider;
        }

        /// <summary>
        /// Shared guard of every entry point: a null command throws ArgumentNullException, and any
        /// id other than the add-default-empty-line id throws, so this handler never serves another
        /// command.
        /// </summary>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            else if (VatStringDefs.CommandIds.CommandAddDefaultEmptyLineCommandId != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }
        }

        public override bool IsResponsible(ICommand command)
        {
            CheckCommand(command);
            // A bad command object throws rather than returning false, so true is the only answer
            // this method ever gives.
            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command command.CommandID without command objects is not supported.");
            }
            if (!(command.CommandObjects[0] is BrowsableVarTable))
            {
                throw new VatServiceInvalidOperationException("Command object must be BrowsableVarTable!");
            }
            return true;
        }

        public override CommandResult Execute(ICommand command)
        {
            CheckCommand(command);
            // Only the first command object is used; any further objects are ignored.
            if (command.CommandObjects != null && command.CommandObjects.Count >= 1
                && command.CommandObjects[0] is BrowsableVarTable browsableVarTable && browsableVarTable.Table != null)
            {
                // The table is opened first so its line collection is loaded.
                if (!browsableVarTable.Table.IsInitializedCompletely)
                {
                    browsableVarTable.Table.Open();
                }
                // If the line collection is not the concrete VarLineCollection, no line is added
                // and the command still reports success.
                if (((IVarTable)browsableVarTable.Table).VarLineCollection is VarLineCollection lines)
                {
                    lines.EnsureThatLastEmptyVarLineExists();
                }
            }
            // Success is returned as well when there is no command object, it is not a
            // BrowsableVarTable, or its table is null.
            return new CommandResult(CommandReturnCodes.Success);
        }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            CheckCommand(command);
            simpleDescription = detailedDescription = tooltipText = m_OpnsUndoDescriptionProvider.GetDescription(command);
        }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            CheckCommand(command);
            // The undo behaviour is fixed and does not depend on the command's objects.
            return TargetUndoBehavior.ApplyChanges;
        }

        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            CheckCommand(command);
            // Once the id passes the check, the command UI is always reported as updated.
            return true;
        }
    }
}
