using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Utilities.Common
{
    /// <summary>
    /// Class that enables the execution of model changes in a transaction.
    /// </summary>
    public class TransactionExecution
    {
        /// <summary>
        /// Executes the domain model change represented by the 
        /// <paramref name="modelModification"/> method in a transaction.
        /// </summary>
        /// <param name="workingContext">The <see cref="IWorkingContext"/> to operate in.</param>
        /// <param name="modelModification">The <see cref="Action"/> method that contains the model change.</param>
        /// <param name="expectedCommandResult">Only executes current call if the expectedCommandResult is correct.</param>
        /// <param name="commandObjects">The objects of the transaction.</param>
        public static void DoTransaction(IWorkingContext workingContext, Action modelModification, CommandReturnCodes expectedCommandResult, params object[] commandObjects)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            if (modelModification == null)
            {
                throw new ArgumentNullException("modelModification");
            }

            // The command processor is loaded from the working context, so the change runs through
            // its command pipeline.
            var commandProcessor = (ICommandProcessor) workingContext.DlcManager.Load(Dlcs.CommandProcessor, true);

            // NoUndo means this change adds no entry to the undo stack.
            var target = new ModelModificationTarget(commandProcessor, TargetUndoBehavior.NoUndo);
            // The modification runs inside one transaction through the target, and the objects
            // given are passed on as the command objects.
            var commandReturnCode = target.Do(modelModification, commandObjects);

            // Any return code other than the one expected, success or not, is turned into an
            // exception so callers cannot miss a mismatch.
            if (commandReturnCode != expectedCommandResult)
            {
                throw new InvalidOperationException(
                    string.Format("commandReturnCode '{0}' is different to expectedCommandResult '{1}'",
                        commandReturnCode, expectedCommandResult));
            }
        }
    }
}
