using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// This command handles the delete of table lines.
    /// </summary>
    internal class CmdCommonDeleteLine : TransactionCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CmdCommonDeleteLine"/> class.
        /// </summary>
        /// <param name="service">The <see cref="IVatService"/> which uses the instance.</param>
        public CmdCommonDeleteLine(IVatService service) : base(service)
        {
        }

        /// <inheritdoc />
        public override CommandResult ExecuteChanges(ICommand command)
        {
            // Throws unless the id is Common.Delete and the first object is a line or line view.
            CheckCommand(command);

            CommandResult rslt = new CommandResult(CommandReturnCodes.Failed);
            IList commandObjectList = command.CommandObjects;
            // The table is taken from the first object only, so every selected line is assumed to
            // belong to that table.
            IVarTableInternal varTable = GetVarTableObjectFrom(commandObjectList);

            // A missing or not fully initialized table leaves the result at Failed and deletes
            // nothing.
            if (varTable == null || !varTable.IsInitializedCompletely)
            {
                return rslt;
            }

            SetMUAutomarkObject(command, varTable, false);

            // Monitor jobs are prepared for restart before lines change and confirmed after, so
            // the restart covers the reduced line set.
            varTable.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();
            // Begin and end update frame the delete so the grid does not redraw for each removed
            // line.
            InvokeGridActionBeginUpdate(varTable);

            // Delete in business logic:
            IList<IVarLine> varLineList =  PrepareLinesForDelete(commandObjectList);
            ((IVarTable)varTable).DeleteRange(varLineList);

            // If DeleteRange throws, the end update and the monitor restart confirmation below are
            // skipped.
            InvokeGridActionEndUpdate(varTable);

            if (varTable.VarTableView != null)
            {
                // Status columns are refreshed after the grid update ends, since deleting lines
                // can change what the remaining rows show.
                varTable.VarTableView.UpdateGridStatusColumns();
            }

            varTable.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();

            rslt.ReturnCode = CommandReturnCodes.Success;
            rslt.ReturnValue = varTable;
            return rslt;
        }

        /// <inheritdoc />
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            CheckCommand(command);
            simpleDescription = new MultiLanguageString("DescriptionCommonDeleteLine", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            detailedDescription = new MultiLanguageString("DescriptionCommonDeleteLine", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            tooltipText = new MultiLanguageString("DescriptionCommonDeleteLine", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
        }

        /// <summary>
        /// Should return if this command adds an undo step.
        /// </summary>
        /// <param name="command">The command which GUI has sent to the VAT-Service target.</param>
        /// <returns>Always 'Transactional' for this command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            CheckCommand(command);
            return TargetUndoBehavior.Transactional;
        }

        /// <inheritdoc />
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if ("Common.Delete" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            object commandObject = command.CommandObjects[0];
            // Checks the first object only; the other selected objects are checked later per line.
            return commandObject is IVarLine || commandObject is IVarLineView;
        }

        /// <inheritdoc />
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            CheckCommand(command);
            if (updateUi == null)
            {
                throw new ArgumentNullException("updateUi");
            }

            IList commandObjectList = command.CommandObjects;
            // Stays true when every selected line can be deleted; one line that cannot be deleted
            // disables the whole command.
            bool canDeleteAllObjects = true;
            if (commandObjectList != null)
            {
                foreach (object commandObject in commandObjectList)
                {
                    IVarLineInternal varLine = GetVarLineObjectFrom(commandObject);
                    // A null line, for example a view whose Line is null, also disables the
                    // command.
                    if (varLine == null || !CanDeleteObject(varLine))
                    {
                        canDeleteAllObjects = false;
                        break;
                    }
                }
            }

            updateUi.Enabled = canDeleteAllObjects;
            return true;
        }

        /// <inheritdoc />
        public override IFlushable GetObjectToFlush(ICommand command)
        {
            CheckCommand(command);
            // Flushes the table of the first selected line, the same table that ExecuteChanges
            // changes.
            return GetVarTableObjectFrom(command.CommandObjects);
        }

        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if ("Common.Delete" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            IList commandObjectList = command.CommandObjects;
            if (commandObjectList == null || commandObjectList.Count == 0)
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " + command.CommandID +
                    " without command objects is not supported.");
            }

            object commandObject = commandObjectList[0];
            if (!(commandObject is IVarLineView) && !(commandObject is IVarLine))
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " + command.CommandID + " is not supported for the command object.");
            }
        }

        /// <summary>
        /// Checks if the var line can be deleted, considering the following conditions:
        ///  - Variable is not used in jobs.
        ///  - Variable is not locked against deletion.
        ///  - Order of conditions in method is important for performance.
        /// </summary>
        /// <param name="line">The variable line.</param>
        /// <returns>Returns true if the object can be deleted and false if not.</returns>
        private bool CanDeleteObject(IVarLineInternal line)
        {
            // The order puts the cheap read-only and lock checks first; any true condition keeps the
            // line.
            if (line.IsReadOnly || line.LockedAgainstDeletion)
            {
                return false;
            }

            IVarValueInternal forceValue = (IVarValueInternal)line.ForceValue;
            if (forceValue != null)
            {
                // A force value in a job blocks deletion only in a table that implements
                // IVarTableForceStatus.
                if (forceValue.IsInJob && line.Table is IVarTableForceStatus)
                {
                    return false;
                }
            }

            IVarValueInternal modifyValue = (IVarValueInternal)line.ModifyValue;
            if (modifyValue != null)
            {
                // The modified-once check is only reached when the line has a modify value; a line
                // without one skips it.
                if (modifyValue.IsInJob || modifyValue.IsInSingleShotJob
                    || line.LockedAgainstDeletion || line.WasModifiedOnce())
                {
                    return false;
                }
            }
            return true;
        }

        private IVarLineInternal GetVarLineObjectFrom(object commandObject)
        {
            IVarLineInternal varLine;
            IVarLineView varLineView = commandObject as IVarLineView;
            if (varLineView != null)
            {
                // A view is unwrapped to its underlying line; any other object is cast directly
                // and throws if it is no IVarLineInternal.
                varLine = (IVarLineInternal)varLineView.Line;
            }
            else
            {
                varLine = (IVarLineInternal)commandObject;
            }
            return varLine;
        }

        private IVarTableInternal GetVarTableObjectFrom(IList commandObjects)
        {
            IVarLineInternal varLine = GetVarLineObjectFrom(commandObjects[0]);
            return (IVarTableInternal)varLine.Table;
        }

        /// <summary>
        /// Handles CM blocking variables.
        /// !! This method has the side effect that the values of BuM and CM are deleted if the line
        /// will delete physically. This has to be done in order to release BuM or CM jobs.
        /// </summary>
        /// <param name="commandObjectList">The objects.</param>
        /// <returns>Returns an <see cref="IList"/> of lines which can be deleted.</returns>
        private IList<IVarLine> PrepareLinesForDelete(IList commandObjectList)
        {
            // Lines that fail CanDeleteObject are left out without notice, so the range can be
            // smaller than the selection or even empty.
            List<IVarLine> varLineList = new List<IVarLine>();
            foreach (object currentObject in commandObjectList)
            {
                IVarLineInternal varLine = GetVarLineObjectFrom(currentObject);
                if (varLine != null && CanDeleteObject(varLine))
                {
                    // The check boxes are cleared before the lines leave the table so that their
                    // modify and force jobs are released.
                    if (varLine.ModifyValue != null)
                    {
                        ((IPropertyAdapter)varLine.Properties["ModifyValueCheckBox"]).PropertyValue = false; // release BuM (if active)
                    }
                    if (varLine.ForceValue != null)
                    {
                        ((IPropertyAdapter)varLine.Properties["ForceValueCheckBox"]).PropertyValue = false; // release PX (if active)
                    }
                    varLineList.Add(varLine);
                }
            }
            return varLineList;
        }
    }
}
