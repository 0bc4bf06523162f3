/*
 * Deletes variable tables named by the core objects in a "Common.Delete" command. Execute first
 * gathers the tables that are currently open and asks the job terminator, with user feedback, to
 * end their running modify, enable-periphery-output and force jobs. Only if that returns true does
 * it delete every matching core object and close its table. Force tables are excluded throughout:
 * Execute skips them, and UpdateCommandUI disables the command whenever a selected object is one.
 * The terminator and service functions come through the constructor and are held in read-only
 * properties.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.VatService.Jobs;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// This command handles the delete of variable tables.
    /// </summary>
    internal class CmdCommonDeleteTable : CommandBase
    {
        /// <summary>
        /// Used to find tables with running jobs and to close each deleted table.
        /// </summary>
        private IVatServiceFunctions VatServiceFunctions { get; }

        /// <summary>
        /// Consulted once per Execute, before anything is deleted.
        /// </summary>
        private IJobTerminator JobTerminator { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdCommonDeleteTable"/> class.
        /// </summary>
        /// <param name="service">The <see cref="IVatService"/> which uses the instance.</param>
        public CmdCommonDeleteTable(IVatService service, IJobTerminator jobTerminator, IVatServiceFunctions vatServiceFunctions) : base(service)
        {
            JobTerminator = jobTerminator;
            VatServiceFunctions = vatServiceFunctions;
        }

        /// <summary>
        /// Gate used by UpdateCommandUI; a null argument, which is what a non-core command object
        /// becomes after the as-cast, is refused.
        /// </summary>
        internal static bool IsDeleteCommandAllowedOnCoreObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return false;
            }
            // Tested before the general table type, so an object that matches both type names is
            // refused.
            if (coreObject.IsTypeOf(VarTableForceData.FullName))
            {
                return false;
            }
            if (coreObject.IsTypeOf(VarTableData.FullName))
            {
                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public override CommandResult Execute(ICommand command)
        {
            // Prepare parameters of command
            CheckCommand(command);
            // Starts as Failed, and only the cancel and success paths below overwrite it;
            // ReturnValue is never set.
            CommandResult rslt = new CommandResult(CommandReturnCodes.Failed);
            // Holds only tables the service reports as opened; a table that is not open is left
            // out of the job query but is still deleted in the second loop.
            IList<IVarTableInternal> varTableList = new List<IVarTableInternal>();
            for (int index = 0; index < command.CommandObjects.Count; index++)
            {
                ICoreObject coreObject = command.CommandObjects[index] as ICoreObject;
                // Same filter as the delete loop: a core object of the table type that is not also
                // of the force-table type.
                if (coreObject != null && coreObject.IsTypeOf(VarTableData.FullName) && !coreObject.IsTypeOf(VarTableForceData.FullName))
                {
                    IVarTable varTable = Service.GetOpenedVarTable(coreObject);
                    if (varTable != null)
                    {
                        varTableList.Add((IVarTableInternal)varTable);
                    }
                }
            }

            // Ask for terminating forcing and CBM jobs
            IList<IVarTable> tablesWithCbmJob;
            IList<IVarTable> tablesWithEnablePeripheryOutputsJob;
            IList<IVarTable> tablesWithPxJob;
            // Splits the open tables into three lists by kind of running job, which the terminator
            // then receives unchanged.
            VatServiceFunctions.GetTablesWithRunningModifyOrEnablePeripheryOutputJobs(varTableList, out tablesWithCbmJob, out tablesWithEnablePeripheryOutputsJob, out tablesWithPxJob);
            bool jobsTerminated = JobTerminator.TryTerminatingRunningJobsWithUserFeedback(tablesWithCbmJob, tablesWithEnablePeripheryOutputsJob, tablesWithPxJob);
            if (!jobsTerminated)
            {
                // When termination returns false, nothing has been deleted yet, and the command
                // reports Cancelled.
                rslt.ReturnCode = CommandReturnCodes.Cancelled;
                return rslt;
            }

            // Delete tables
            for (int index = 0; index < command.CommandObjects.Count; index++)
            {
                ICoreObject coreObject = command.CommandObjects[index] as ICoreObject;
                if (coreObject != null && coreObject.IsTypeOf(VarTableData.FullName) && !coreObject.IsTypeOf(VarTableForceData.FullName))
                {
                    // Each matching object is deleted first, and then CloseTable is called for the
                    // same core object.
                    coreObject.Delete();
                    VatServiceFunctions.CloseTable(coreObject);
                }
            }

            // Success is reported even when no object passed the filter and nothing was deleted.
            rslt.ReturnCode = CommandReturnCodes.Success;
            return rslt;
        }

        /// <inheritdoc />
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            CheckCommand(command);
            simpleDescription = new MultiLanguageString("DescriptionCommonDeleteTable", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            detailedDescription = new MultiLanguageString("DescriptionCommonDeleteTable", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
            tooltipText = new MultiLanguageString("DescriptionCommonDeleteTable", "Siemens.Welrator.Lang.VatService.dll", "Siemens.Welrator.PlcLanguages.VatService.Resource.VatService");
        }

        /// <inheritdoc />
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            CheckCommand(command);
            return TargetUndoBehavior.Transactional;
        }

        /// <inheritdoc />
        public override bool IsResponsible(ICommand command)
        {
            CheckCommand(command);
            bool rslt = false;
            // Scans in order. The first non-core object ends the scan with false, the first object
            // of the table type ends it with true, and core objects of other types are passed
            // over. For example, [other core object, table] gives true, while [line, table] gives
            // false.
            for (int commandObjectIndex = 0; commandObjectIndex < command.CommandObjects.Count; commandObjectIndex++)
            {
                var coreObject = command.CommandObjects[commandObjectIndex] as ICoreObject;
                if (coreObject == null)
                {
                    rslt = false;
                    break;
                }
                if (coreObject.IsTypeOf(VarTableData.FullName))
                {
                    rslt = true;
                    break;
                }
            }

            return rslt;
        }

        /// <inheritdoc />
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
            // Starts enabled and switches off at the first object that fails the gate, so one
            // force table or non-core object in the selection disables the whole command.
            updateUi.Enabled = true;
            foreach (object commandObject in command.CommandObjects)
            {
                ICoreObject coreObject = commandObject as ICoreObject;

                if (!IsDeleteCommandAllowedOnCoreObject(coreObject))
                {
                    updateUi.Enabled = false;
                    break;
                }
            }

            // Always true, since the UI state has been set on both paths.
            return true;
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

            // Precondition shared by the entry points: an empty selection throws here instead of
            // succeeding with nothing deleted.
            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " + command.CommandID + " without command objects is not supported.");
            }
        }
    }
}
