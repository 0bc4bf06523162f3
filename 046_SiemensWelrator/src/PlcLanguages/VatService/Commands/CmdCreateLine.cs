using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;
namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    using System;

    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
    using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

    /// <summary>
    /// Represents the CreateNewVarLine command.
    /// </summary>
    internal class CmdCreateLine : TransactionCommandBase
    {
        /// <summary>
        /// Initializes a new instance of the CmdCreateLine class.
        /// </summary>
        /// <param name="service">VatService.</param>
        public CmdCreateLine(IVatService service)
            : base(service)
        {
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="command">Command to execute.</param>
        /// <returns>A CommandResult object.</returns>
        public override CommandResult ExecuteChanges(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CheckCommand(command);

            // The result starts as executed without undo and is only raised to undoable once a
            // line has actually been inserted.
            CommandResult cr = new CommandResult(CommandReturnCodes.CommandExecuted);

            // Anything other than exactly one command object is ignored without error, although
            // CheckCommand only demands at least one.
            if (command.CommandObjects == null || command.CommandObjects.Count != 1)
            {
                return cr;
            }

            VarTable vt = command.CommandObjects[0] as VarTable;
            if (vt == null)
            {
                return cr;
            }

            // adapt monitoring
            vt.InitiateRestartOfMonitorJobsBeforeBusinessLogicOperationStarts();

            // By default the index is Count - 1; with 5 lines the new line is inserted at index 4.
            int index = vt.VarLineCollection.Count - 1;

            if (command.Arguments != null)
            {
                // If arguments are present, Index must be among them and must be a boxed int, or
                // this cast throws.
                index = (int)command.Arguments["Index"];
            }

            VarLine f = (VarLine)vt.VarLineCollection.InsertNewVarLineAt(index);

            if (f != null)
            {
                // The client area is widened to the new line count so that the inserted line is
                // covered.
                vt.SetClientArea(vt.CurrentTopRow, vt.VarLineCollection.Count);

                if (command.Arguments != null)
                {
                    // Every other argument whose key names a supported line property becomes an
                    // initial value; Index and unknown keys are skipped by IsPropertySupported,
                    // and values must be strings.
                    foreach (string key in command.Arguments.AllKeys)
                    {
                        if (key != null)
                        {
                            if (f.IsPropertySupported(key))
                            {
                                ((IDomainGridObject)f.VarLineView).SetStringAttribute(key, (string)command.Arguments[key]);
                            }
                        }
                    }
                }

                cr.ReturnCode = CommandReturnCodes.CommandExecutedCanUndo;
                // The new line is returned so that the caller can work with it.
                cr.ReturnValue = f;
            }

            vt.ConfirmRestartOfMonitorJobsAfterBusinessLogicOperationFinished();
            return cr;
        }

        /// <summary>
        /// Gets the description for the undo entry.
        /// </summary>
        /// <param name="command">The CreateNewVarLine command to execute.</param>
        /// <param name="simpleDescription">The simple command description.</param>
        /// <param name="detailedDescription">The detailed command description.</param>
        /// <param name="tooltipText">The tooltip for the command.</param>
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            CheckCommand(command);
            simpleDescription = new MultiLanguageString("DescriptionCreateNewLine", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
            detailedDescription = new MultiLanguageString("DescriptionCreateNewLine", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
            tooltipText = new MultiLanguageString("DescriptionCreateNewLine", "Siemens.Simatic.Lang.VatService.dll", "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService");
        }

        /// <summary>
        /// Gets the undo behavior of the CreateNewVarLine command.
        /// </summary>
        /// <param name="command">The CreateNewVarLine command.</param>
        /// <returns>The undo behavior of the command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            CheckCommand(command);

            // no command:
            return TargetUndoBehavior.RedoOnlyLast;
        }

        /// <summary>
        /// Returns whether the command is responsible for the given command id.
        /// </summary>
        /// <param name="command">The command to check.</param>
        /// <returns>True if the command supports the command id, false if not.</returns>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Any other command ID is not handled by this command.
            if ("IECPL.VatService.CreateNewVarLine" != command.CommandID)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the visual state of the command in the ui. The user interface initializes the object which should be updated and returns with the state of it. The implementation has to implement the logic to adjust the
        /// state always when a ui update is required. It cannot rely on a persistent connection to the ICommandUIUpdate object because it will not be kept after the update request. A new object will be provided.
        /// </summary>
        /// <param name="command">The command to update.</param>
        /// <param name="updateUi">The command update interface.</param>
        /// <returns>True if an update was necessary, false if not.</returns>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (updateUi == null)
            {
                throw new ArgumentNullException("updateUi");
            }

            CheckCommand(command);
            updateUi.Enabled = true;
            return true;
        }

        /// <inheritdoc />
        public override IFlushable GetObjectToFlush(ICommand command)
        {
            CheckCommand(command);
            var varTable = (VarTable)command.CommandObjects[0];
            // The cast throws for a non-VarTable, but CheckCommand already ensures the first
            // object is a VarTable.
            if (varTable == null)
            {
                return null;
            }

            // While autofill blocks flushing, no table is reported, so the table is not saved for
            // this command.
            if (varTable.AutofillPreventsFlushing)
            {
                return null;
            }

            return varTable;
        }

        /// <summary>
        /// Checks the command for correctness.
        /// </summary>
        /// <param name="command">Command to check.</param>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if ("IECPL.VatService.CreateNewVarLine" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            if (!(command.CommandObjects[0] is VarTable))
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " is not supported for the given command object.");
            }
        }
    }
}
