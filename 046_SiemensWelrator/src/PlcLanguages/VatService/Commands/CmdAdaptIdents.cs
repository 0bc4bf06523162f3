namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;

    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

    using Siemens.Welrator.Lang.Model.Debugging;

    using Siemens.Welrator.Lang.VatService.Businesslogic;
    using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
    using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
    using Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges;

    using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;

    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
    using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
    using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

    /// <summary>
    /// Adapts Idents (Operands) in VAT.
    /// </summary>
    /// <version>V12</version>
    /// <since>V12</since>
    internal sealed class CmdAdaptIdents : CommandBase
    {
        private IValueFormatProviderAccess FormatProviderAccess { get; }
        private IHandleIdentChanges HandleIdentChanges { get; }

        internal CmdAdaptIdents(IVatService service, IValueFormatProviderAccess formatProviderAccess, IHandleIdentChanges handleIdentChanges) : base(service)
        {
            this.FormatProviderAccess = formatProviderAccess;
            this.HandleIdentChanges = handleIdentChanges;
        }
        #region ICommandHandler methods

        /// <summary>
        /// Executes the command in the business logic using the current state of the commands objects and parameters. 
        /// If the command is not responsible for this command the implementation 
        /// has to call the Execute method of the NextCommandHandler. 
        /// </summary>
        /// <param name="command">Command which should be taken for execution</param>
        /// <returns>Return code Busy in case the command was unable to execute because the business logic was currently busy. 
        /// Return code Success if the command could be executed. 
        /// Return code IllegalArguments if at least one of the command parameters is invalid.
        /// Return code ReadOnly if the command would modify something when the target was in a read-only state. 
        /// Return code CannotUndo is reported if the target is readily for execution, is busy at least by the own command handler but has been set into a non undoable state because the command was destroying the command historiy.</returns>
        /// <version>V12</version>
        /// <since>V12</since>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Validation runs before the read-only check, so a malformed command throws even when
            // the editor is read-only.
            CheckCommand(command);

            // The return code starts as the enum default and is set to Success only after the
            // lines are updated.
            CommandResult result = new CommandResult(default(CommandReturnCodes));

            // Adapting idents changes the table, so a read-only editor returns ReadOnly before
            // anything is adapted.
            if (IsEditorAccessReadOnly(command.Arguments))
            {
                return new CommandResult(CommandReturnCodes.ReadOnly);
            }

            // Only the first command object is used, and it must be an IVarTableStorage.
            IVarTableStorage varTableStorage = (IVarTableStorage)command.CommandObjects[0];
            IList<IdentCheckResult> invalidIdents = (IList<IdentCheckResult>)command.Arguments["InvalidIdents"];
            IIdentAccess vatIdentAccess = (IIdentAccess)command.Arguments["VatIdentAccess"];
            IVarLineCollectionLoader varLineCollectionLoader = (IVarLineCollectionLoader)command.Arguments["VarLineCollectionLoader"];

            // The result is keyed by network id; only the OutOfRangeVal entry belongs to the table
            // itself.
            IDictionary<int, List<OperandUpdateInfo>> updateInfos = vatIdentAccess.AdaptIdents(invalidIdents);
            List<OperandUpdateInfo> updateInfosForVatIds = null;
            // Without table-level updates, the update list stays null, but UpdateVarLines is still
            // called so the lines are refreshed.
            if (updateInfos != null && updateInfos.Count != 0)
            {
                if (updateInfos.ContainsKey(VatIdManager.OutOfRangeVal))
                {
                    if (updateInfos[VatIdManager.OutOfRangeVal].Count > 0)
                    {
                        updateInfosForVatIds = updateInfos[VatIdManager.OutOfRangeVal];
                    }
                }
            }

            IValueFormatProvider defaultValueFormatProvider = FormatProviderAccess.DefaultValueFormatProvider;
            HandleIdentChanges.UpdateVarLines(varTableStorage, vatIdentAccess, updateInfosForVatIds, defaultValueFormatProvider, varLineCollectionLoader);
            result.ReturnCode = CommandReturnCodes.Success;

            return result;
        }


        /// <summary>
        /// Returns the descriptions of the command including an undo menu text whith parameters. 
        /// </summary>
        /// <param name="command">for that command you should get the descriptions, from parameters which are set</param>
        /// <param name="simpleDescription">simple description.</param>
        /// <param name="detailedDescription">detailed description.</param>
        /// <param name="tooltipText">tooltip text for the command.</param>
        /// <version>V12</version>
        /// <since>V12</since>
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            CheckCommand(command);
            simpleDescription = new MultiLanguageString("DescriptionAdaptIdents", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            detailedDescription = new MultiLanguageString("DescriptionAdaptIdents", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            tooltipText = new MultiLanguageString("DescriptionAdaptIdents", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
        }

        /// <summary>
        /// Returns the undo method for the given command. 
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>TargetUndoBehavior of the command.</returns>
        /// <version>V12</version>
        /// <since>V12</since>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            CheckCommand(command);
            // Adapting idents cannot be undone, so it is never recorded in the undo history.
            TargetUndoBehavior behavior = TargetUndoBehavior.NotUndoable;
            return behavior;
        }

        /// <summary>
        /// This method has to determine if the given command is the responsibility of the actual command handler. 
        /// </summary>
        /// <param name="command">Command</param>
        /// <returns>True if the command is responsible for the actual command handler else it returns false.
        /// Throws exception if execution is not supported.</returns>
        /// <version>V12</version>
        /// <since>V12</since>
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // IsResponsible throws instead of returning false when the command does not match, so
            // only matching commands should be routed here.
            if ("IECPL.VatService.AdaptIdents" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }
            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }

            return true;
        }

        /// <summary>
        /// Due to the command state, the command is updated in the housekeeping, the update asks all Cols if they are reponsible for the command and if so, 
        /// the command is updated
        /// </summary>
        /// <param name="command">The IEC Programming Language service is asked, if it is responsible for this command, if so the service is asked to update this command</param>
        /// <param name="updateUI">CommandUpdateUI</param>
        /// <version>V12</version>
        /// <since>V12</since>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            CheckCommand(command);

            return true;
        }


        #endregion ICommandHandler methods

        /// <summary>
        /// Checks if commands are valid.
        /// </summary>
        /// <param name="command">Concrete command to check.</param>
        private static void CheckCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if ("IECPL.VatService.AdaptIdents" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException("The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }
            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command objects is not supported.");
            }
            // The arguments are only checked for null here; Execute casts them to their expected
            // types without checking.
            if (command.Arguments["InvalidIdents"] == null)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command argument InvalidIdents is not supported.");
            }
            if (command.Arguments["VatIdentAccess"] == null)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command argument VatIdentAccess is not supported.");
            }
            if (command.Arguments["VarLineCollectionLoader"] == null)
            {
                throw new VatServiceInvalidOperationException("The execution of command " + command.CommandID + " without command argument VarLineCollectionLoader is not supported.");
            }
        }

        /// <summary>
        /// Gets whether the command action is allowed to be performed on the object. The check is performed at the copy/paste InscriptionEditor and therefore into a clipboard copy of VAT. Normally,
        /// this is an editable VAT. Even in that case it is not allowed to adapt the idents, as idents are only relevant within a save PlcBlock context.
        /// </summary>
        /// <param name="arguments">The arguments related the command execution - NOT THE COMMAND ITSELF.</param>
        /// <returns>True if write access is not granted; otherwise false.</returns>
        private static bool IsEditorAccessReadOnly(NameObjectCollection arguments)
        {
            IEditorAccessControl editorAccessControl = AcpSupport.CreateEditorAccessControl(arguments);

            // editorAccessControl == null means no ACP block could be created, because the work at the table has not yet begun.
            if (editorAccessControl == null)
            {
                // No access block yet means editing has not started, so the table is treated as
                // writable.
                return false;
            }

            return !editorAccessControl.IsWriteAccessGranted();
        }
    }
}
