/*
 * Implements the "Common.Reset" command for a force table by deleting all of its lines. Execute
 * opens the table if it is not fully initialized, copies its line collection into a list and hands
 * that list to a new "Common.Delete" command. It runs that command through the VatService command
 * processor and returns its result. CheckCommand guards the description, undo and UI methods so
 * they reject any other command ID. IsResponsible also requires a BrowsableForceTable as the first
 * command object.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Commands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Siemens.Welrator.PlcLanguages.VatService.Commands;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.Utilities;
    using Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

    internal class CmdOpennessCommonResetTable : CommandBase
    {
        private IOpnsUndoDescriptionProvider m_OpnsUndoDescriptionProvider;

        public CmdOpennessCommonResetTable(IVatService service, IOpnsUndoDescriptionProvider opnsUndoDescriptionProvider) : base(service)
        {
            if (opnsUndoDescriptionProvider == null)
            {
                throw new ArgumentNullException("opnsUndoDescriptionProvider");
            }
            m_OpnsUndoDescriptionProvider = opnsUndoDescriptionProvider;
        }

        /// <summary>
        /// Throws for a null command or any ID other than "Common.Reset"; it returns nothing, so
        /// callers use it only for its exceptions.
        /// </summary>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            else if ("Common.Reset" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }
        }

        /// <summary>
        /// Never returns false: every unsupported case throws, so the method either accepts the
        /// command or raises an exception.
        /// </summary>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            else if ("Common.Reset" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }
            else if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command command.CommandID without command objects is not supported.");
            }
            BrowsableForceTable browsableForceTable = command.CommandObjects[0] as BrowsableForceTable;
            if (browsableForceTable == null)
            {
                throw new VatServiceInvalidOperationException("Command object must be BrowsableForceTable!");
            }
            return true;
        }

        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (command.CommandObjects[0] == null)
            {
                throw new ArgumentNullException("command");
            }
            CheckCommand(command);
            // Success stays the result whenever no delete is issued, for example when the first
            // object is not a BrowsableForceTable, its Table is null, or its line collection is
            // null.
            CommandResult commandResult = new CommandResult(CommandReturnCodes.Success);
            if (command.CommandObjects.Count >= 1)
            {
                if (command.CommandObjects[0] != null)
                {
                    BrowsableForceTable browsableForceTable = command.CommandObjects[0] as BrowsableForceTable;
                    if (browsableForceTable != null && browsableForceTable.Table != null)
                    {
                        // The table is opened when it is not fully initialized, before its line
                        // collection is read below.
                        if (!browsableForceTable.Table.IsInitializedCompletely)
                        {
                            browsableForceTable.Table.Open();
                        }
                        if (((IVarTable)browsableForceTable.Table).VarLineCollection != null)
                        {
                            NameObjectCollection parameters = new NameObjectCollection();
                            // Lines are copied into a separate list so the delete command receives
                            // a fixed set instead of the table's own collection. An empty table
                            // still issues a delete with an empty list.
                            IList objects = new List<IVarLine>();
                            foreach (object line in (IEnumerable)((IVarTable)browsableForceTable.Table).VarLineCollection)
                            {
                                objects.Add(line);
                            }
                            // Service must be the concrete VatService for this cast. The delete
                            // runs with no parameters, and its CommandResult replaces the Success
                            // default.
                            ICommand command2 = ((VatService)Service).CommandProcessor.CreateCommand("Common.Delete", objects, parameters);
                            commandResult = ((VatService)Service).CommandProcessor.Execute(command2).CommandResult;
                        }
                    }
                }
            }
            return commandResult;
        }

        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            CheckCommand(command);
            // All three description outputs get the same text from the undo description provider.
            simpleDescription = detailedDescription = tooltipText = m_OpnsUndoDescriptionProvider.GetDescription(command);
        }

        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            CheckCommand(command);
            // ApplyChanges is returned for every command that passes the ID check.
            return TargetUndoBehavior.ApplyChanges;
        }

        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            // Always true once the ID check passes; updateUi is not used.
            CheckCommand(command);
            return true;
        }
    }
}
