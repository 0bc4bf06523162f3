/*
 * Routes the "Common.Delete" command to one of two delegate targets, chosen by the runtime type of
 * the first command object. Variable-table core objects go to a table-delete target, and variable
 * lines or line views go to a line-delete target. Each public entry point validates the command
 * through CheckCommand, and IsResponsible repeats the same checks inline. It then runs the two
 * type tests in a fixed order and forwards the call unchanged. Both delegates are built lazily on
 * first use and cached for the lifetime of this command, so every later call reaches the same
 * instances.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.VatService.Jobs;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    /// <summary>
    /// Main delete command which decides what to do depending on the given command object.
    /// </summary>
    internal class CmdCommonDelete : CommandBase
    {
        /// <summary>
        /// Cached table-delete target; null until CmdCommonDeleteTable is first read.
        /// </summary>
        private ICommandTarget m_CmdCommonDeleteTable;
        /// <summary>
        /// Cached line-delete target; null until CmdCommonDeleteLine is first read.
        /// </summary>
        private ICommandTarget m_CmdCommonDeleteLine;

        internal ICommandTarget CmdCommonDeleteTable
        {
            get
            {
                if (m_CmdCommonDeleteTable == null)
                {
                    // The job terminator takes its synchronizer from Service cast to VatService,
                    // so this getter throws an InvalidCastException when the service is another
                    // IVatService implementation.
                    JobTerminator jobTerminator = new JobTerminator(((VatService)Service).ThreadSynchronizer,
                                                                    Service.DebugService.SynchronizerJobIds,
                                                                    Service.FeedbackService);
                    // Service is passed twice, once as IVatService and once cast to
                    // IVatServiceFunctions; if either cast fails on first access, no target is
                    // cached and the next read tries again.
                    m_CmdCommonDeleteTable = new CmdCommonDeleteTable(Service, jobTerminator, (IVatServiceFunctions)Service);
                }
                return m_CmdCommonDeleteTable;
            }
        }

        internal ICommandTarget CmdCommonDeleteLine
        {
            get
            {
                if (m_CmdCommonDeleteLine == null)
                {
                    m_CmdCommonDeleteLine = new CmdCommonDeleteLine(Service);
                }
                return m_CmdCommonDeleteLine;
            }
        }

        internal CmdCommonDelete(IVatService service) : base(service)
        {
        }

        /// <inheritdoc />
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // CheckCommand guarantees the "Common.Delete" ID and at least one command object, so
            // the type tests below can read CommandObjects[0] without a range check.
            CheckCommand(command);
            CommandResult rslt;
            // The table test runs first, and only index 0 decides. A mixed selection such as
            // [table, line] therefore goes entirely to the table target, whose loops skip entries
            // that are not matching core objects.
            if (IsDeleteTableCommand(command))
            {
                rslt = CmdCommonDeleteTable.Execute(command);
            }
            else if (IsDeleteLineCommand(command))
            {
                rslt = CmdCommonDeleteLine.Execute(command);
            }
            else
            {
                // Reached when the first object is neither a table core object nor a line; the
                // message names the command ID and that object's type.
                throw new VatServiceInvalidOperationException(
                    "The execution of command " + command.CommandID +
                    " for the given object type " + command.CommandObjects[0].GetType() +
                    " is not supported.");
            }

            return rslt;
        }

        /// <inheritdoc />
        public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CheckCommand(command);
            if (IsDeleteTableCommand(command))
            {
                CmdCommonDeleteTable.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
                // Returns right after delegating, because the delegate has set the out parameters
                // and falling through would reach the throw below.
                return;
            }
            if (IsDeleteLineCommand(command))
            {
                CmdCommonDeleteLine.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
                return;
            }
            // An unsupported first object throws here, whereas UpdateCommandUI only disables the
            // command for the same input.
            throw new VatServiceInvalidOperationException(
                "The execution of command " + command.CommandID +
                " for the given object type " + command.CommandObjects[0].GetType() +
                " is not supported.");
        }

        /// <inheritdoc />
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CheckCommand(command);
            TargetUndoBehavior rslt;
            if (IsDeleteTableCommand(command))
            {
                rslt = CmdCommonDeleteTable.GetUndoBehavior(command);
            }
            else if (IsDeleteLineCommand(command))
            {
                rslt = CmdCommonDeleteLine.GetUndoBehavior(command);
            }
            else
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " + command.CommandID +
                    " for the given object type " + command.CommandObjects[0].GetType() +
                    " is not supported.");
            }
            return rslt;
        }

        /// <inheritdoc />
        public override bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // The same validation as CheckCommand, written inline: a wrong ID or an empty object
            // list throws instead of returning false.
            if ("Common.Delete" != command.CommandID)
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of commands with the CommandId " + command.CommandID + " is not supported.");
            }

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " + command.CommandID +
                    " without command objects is not supported.");
            }

            // Stays false when the first object matches neither type, so an unsupported object
            // gives "not responsible" rather than an exception.
            bool rslt = false;
            if (IsDeleteTableCommand(command))
            {
                rslt = CmdCommonDeleteTable.IsResponsible(command);
            }
            else if (IsDeleteLineCommand(command))
            {
                rslt = CmdCommonDeleteLine.IsResponsible(command);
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
            bool rslt;
            if (IsDeleteTableCommand(command))
            {
                rslt = CmdCommonDeleteTable.UpdateCommandUI(command, updateUi);
            }
            else if (IsDeleteLineCommand(command))
            {
                rslt = CmdCommonDeleteLine.UpdateCommandUI(command, updateUi);
            }
            else
            {
                // An unknown object type disables the command in the UI, and returning true
                // reports that the update was handled.
                updateUi.Enabled = false;
                rslt = true;
            }
            return rslt;
        }

        /// <summary>
        /// Shared precondition for the entry points: a non-null command, an ID exactly equal to
        /// "Common.Delete" (ordinal string comparison), and a non-null, non-empty CommandObjects
        /// list.
        /// </summary>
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

            if (command.CommandObjects == null || command.CommandObjects.Count == 0)
            {
                throw new VatServiceInvalidOperationException(
                    "The execution of command " + command.CommandID +
                    " without command objects is not supported.");
            }
        }

        private bool IsDeleteTableCommand(ICommand command)
        {
            bool rslt = false;
            // Only core objects carry a type name to test; any other object is not treated as a
            // table.
            if (command.CommandObjects[0] is ICoreObject)
            {
                // Force tables are routed to the table target too, so it decides how to treat
                // them; its UpdateCommandUI disables the command for them.
                if (((ICoreObject)command.CommandObjects[0]).IsTypeOf(VarTableData.FullName) ||
                    ((ICoreObject)command.CommandObjects[0]).IsTypeOf(VarTableForceData.FullName))
                {
                    rslt = true;
                }
            }
            return rslt;
        }

        private bool IsDeleteLineCommand(ICommand command)
        {
            bool rslt = false;
            // Matches the internal line interface directly, or else the concrete VarLineView type
            // below.
            if (command.CommandObjects[0] is IVarLineInternal)
            {
                rslt = true;
            }
            else if (command.CommandObjects[0] is VarLineView)
            {
                rslt = true;
            }
            return rslt;
        }
    }
}
