using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// Adds one new line to a table. Subclasses decide the position, the description texts and the
    /// validation.
    /// </summary>
    internal abstract class CommandBaseAddLine : TransactionCommandBase
    {
        #region Constructor

        protected CommandBaseAddLine(IVatService service)
            : base(service)
        {
        }
        #endregion

        #region Abstract Methods
        /// <summary>
        /// Receives the selected lines, which are never empty because at least one command object
        /// exists, and returns the index passed to InsertNewVarLineAt.
        /// </summary>
        internal abstract int GetInsertPosition(IList<VarLine> linesSelection);

        internal abstract void GetDescriptionResources(out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText);

        /// <summary>
        /// Expected to throw for unsupported commands. Every public entry point calls it first.
        /// </summary>
        internal abstract void CheckCommand(ICommand command);

        #endregion

        #region ICommandTarget
        /// <summary>
        /// Executes the operation and returns the result of command execution.
        /// </summary>
        /// <param name="command">An <see cref="Siemens.Automation.CommonServices.ICommand"/> instance that is identified for execution.</param>
        /// <returns>The result of the command execution.</returns>
        public override CommandResult ExecuteChanges(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The subclass validation must pass before the table is resolved from the first
            // command object.
            CheckCommand(command);

            CommandResult commandResult = new CommandResult(CommandReturnCodes.OK);

            IVarTableInternal table = GetTableFromCommand(command);
            if (table == null)
            {
                // Returns OK rather than Success when no table is found, so the transaction does
                // not flush.
                return commandResult;
            }

            // The table is marked for multiuser before the read-only check, so a read-only table
            // is marked as well.
            this.SetMUAutomarkObject(command, table);

            if (table.IsReadOnly)
            {
                return commandResult;
            }

            // The position is taken before monitor jobs are told to restart, so the restart only
            // wraps the insert itself.
            int insertPos = GetInsertPositionFromCommand(command);

            // Paired with ConfirmRestart below. An exception thrown by the insert skips the
            // confirmation.
            table.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();

            IVarLine insertedVarLine =
                InsertNewLine(
                    table.VarLineCollection,
                    insertPos
                );

            // A null line leaves the result as OK, so nothing is flushed.
            if (insertedVarLine != null)
            {
                // Resizes the visible area to the new line count and keeps the current top row.
                table.SetClientArea(table.CurrentTopRow, table.VarLineCollection.Count);

                // Success is what makes TransactionCommandBase.Execute flush the table.
                commandResult.ReturnCode = CommandReturnCodes.Success;
                commandResult.ReturnValue = insertedVarLine;
            }

            table.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();

            return commandResult;
        }

        /// <summary>
        /// Queries the descriptions of a command implemented in the <c>ICommandTarget</c> interface.
        /// </summary>
        /// <param name="command">The command to query for
        /// descriptions as an <see cref="T:Siemens.Automation.CommonServices.ICommand"/> interface.</param>
        /// <param name="simpleDescription">Simple description string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        /// <param name="detailedDescription">Detailed description string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        /// <param name="tooltipText">Tooltip text string as <see cref="T:Siemens.Automation.Basics.MultiLanguageString"/>.</param>
        public override void GetDescription(ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText)
        {
            CheckCommand(command);

            GetDescriptionResources(out simpleDescription, out detailedDescription, out tooltipText);
        }

        /// <summary>
        /// Gets the undo behavior of the command target regarding a specific command as <see cref="T:Siemens.Automation.CommonServices.TargetUndoBehavior"/>.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            CheckCommand(command);

            return TargetUndoBehavior.IsSeparateCommand;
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
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (updateUi == null)
            {
                throw new ArgumentNullException(nameof(updateUi));
            }

            CheckCommand(command);

            // Default for the standard case is disabled as it applies only to a watchtable table in editing mode.
            updateUi.Enabled = false;

            // Enabled stays false when no table is found or the table is read-only. Returning true
            // still reports the UI as handled.
            IVarTableInternal table = GetTableFromCommand(command);
            if (table == null)
            {
                return true;
            }

            if (table.IsReadOnly)
            {
                return true;
            }

            // Case1: VarTableView is null bcs. we are insie the create mode (when the add default empty table is triggered)
            // Case2: Enable Menu when menu gets UpdateCommandUI and at the same time also HasFocus return true
            bool vatTableFocused = table.VarTableView == null || table.VarTableView.HasFocus == true;
            updateUi.Enabled = vatTableFocused;

            return true;
        }

        /// <summary>
        /// Gets the object to flush.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The object to flush.</returns>
        public override IFlushable GetObjectToFlush(ICommand command)
        {
            CheckCommand(command);

            // A null return tells Transaction.Flush to skip saving.
            IVarTableInternal table = GetTableFromCommand(command);
            if (table == null)
            {
                return null;
            }

            // While autofill is active, the table is not flushed after the edit.
            if (table.AutofillPreventsFlushing)
            {
                return null;
            }

            return table;
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="lineCollection">The line collection.</param>
        /// <param name="insertPos">The line position where the new line has to be inserted.</param>
        protected internal virtual IVarLine InsertNewLine(IVarLineCollection lineCollection, int insertPos)
        {
            // Kept virtual so subclasses can insert a different kind of line.
            var insertedVarLine = lineCollection.InsertNewVarLineAt(insertPos);

            return insertedVarLine;
        }
        #endregion

        #region Private
        /// <summary>
        /// Only the first object's type is checked. Every other object is cast to that same type,
        /// so a mixed list throws InvalidCastException.
        /// </summary>
        private IList<VarLine> GetVarLineSelection(IList commandObjects)
        {
            if (commandObjects[0] is VarLineView)
            {
                // A selection of views is mapped to the lines behind them.
                return (from VarLineView v in commandObjects select v.Line).ToList();
            }

            if (commandObjects[0] is VarLine)
            {
                return (from VarLine l in commandObjects select l).ToList();
            }

            return null;
        }

        /// <summary>
        /// Without a line selection, the new line is appended. For example, 5 existing lines give
        /// position 5.
        /// </summary>
        protected virtual int GetInsertPositionFromCommand(ICommand command)
        {
            IList<VarLine> selection = GetVarLineSelection(command.CommandObjects);
            if (selection != null)
            {
                return GetInsertPosition(selection);
            }

            // Assumes a table is found here. Callers return early when it is null.
            IVarTableInternal table = GetTableFromCommand(command);
            var position = 0;

            if (table.VarLineCollection != null)
            {
                // Assumes the collection is the concrete VarLineCollection, otherwise the cast
                // throws.
                position = ((VarLineCollection)table.VarLineCollection).Count;
            }

            return position;
        }

        /// <summary>
        /// Resolves the table from the first command object only: a line view, a line, or the table
        /// itself. Anything else yields null.
        /// </summary>
        protected virtual IVarTableInternal GetTableFromCommand(ICommand command)
        {
            VarLine varLine = (command.CommandObjects[0] is VarLineView) ? ((VarLineView)command.CommandObjects[0]).Line : command.CommandObjects[0] as VarLine;
            if (varLine != null)
            {
                return varLine.Table;
            }

            return command.CommandObjects[0] as IVarTableInternal;
        }
        #endregion
    }
}
