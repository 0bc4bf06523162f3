/*
 * Wraps an ICommandProcessor so a caller can run a command in a single call, from its id, target
 * objects and arguments. It creates the command, executes it, and returns that command's
 * CommandResult.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class CommandProcessorBasedCommandExecutor : ICommandExecutor
    {
        #region memvars
        private readonly ICommandProcessor m_CommandProcessor;
        #endregion

        #region construction and destruction
        public CommandProcessorBasedCommandExecutor(ICommandProcessor commandProcessor)
        {
            // A null processor is not rejected here. It only surfaces as a NullReferenceException
            // on the first Execute.
            m_CommandProcessor = commandProcessor;
        }
        #endregion

        #region ICommandExecutor members
        public CommandResult Execute(string commandID, object[] commandObjects, NameObjectCollection commandArguments)
        {
            var command = m_CommandProcessor.Execute(m_CommandProcessor.CreateCommand(commandID, commandObjects, commandArguments));
            return command.CommandResult;
        }
        #endregion
    }
}
