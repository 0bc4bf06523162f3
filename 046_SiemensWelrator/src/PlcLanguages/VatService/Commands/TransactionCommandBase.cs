/*
 * Base for commands whose changes are followed by a flush. Execute runs the subclass's
 * ExecuteChanges and flushes only when the result is Success; it gets the object to flush from
 * GetObjectToFlush through a Transaction. Subclasses implement both abstract members and may call
 * SetMUAutomarkObject to register a table's core object for multiuser automarking.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IFlushable = Siemens.Welrator.PlcLanguages.BlockEditorFrame.IFlushable;

namespace Siemens.Welrator.PlcLanguages.VatService.Commands
{
    internal abstract class TransactionCommandBase : CommandBase, IFlushableCommandHandler
    {
        public abstract CommandResult ExecuteChanges(ICommand command);
        public abstract IFlushable GetObjectToFlush(ICommand command);

        internal TransactionCommandBase(IVatService service) : base(service)
        {
        }

        /// <summary>
        /// Executes the operation and returns the result of command execution.
        /// </summary>
        /// <param name="command">An <see cref="Siemens.Automation.CommonServices.ICommand"/> instance that is identified for execution.</param>
        /// <returns>The result of the command execution.</returns>
        public override CommandResult Execute(ICommand command)
        {
            // If ExecuteChanges throws, the result keeps this initial OK code, so the finally
            // block skips the flush while the exception still propagates.
            CommandResult result = new CommandResult(CommandReturnCodes.OK);

            Transaction transaction = new Transaction(this, command);
            try
            {
                result = ExecuteChanges(command);
            }
            finally
            {
                // OK and Error results leave unsaved changes unflushed. In CommandBaseAddLine, for
                // example, only an actual line insertion returns Success.
                if (result.ReturnCode == CommandReturnCodes.Success)
                {
                    transaction.Flush();
                }
            }

            return result;
        }

        internal void SetMUAutomarkObject(ICommand command, IVarTableInternal table, bool alwaysUseAdditionalArguments = false)
        {
            // A command that already carries a context object is not marked unless the caller
            // forces it with alwaysUseAdditionalArguments.
            if (command.ContextObject != null && !alwaysUseAdditionalArguments)
            {
                return;
            }

            // Tables that are not business logic objects have no core object and are left
            // unmarked.
            if (table is IBusinessLogicObject)
            {
                command.AddMultiuserAutomarkObject(((IBusinessLogicObject)table).CoreObject);
            }
        }
    }
}
