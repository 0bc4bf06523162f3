/*
 * Runs a command chosen by id in a fixed working context and returns the command.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel._Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel
{
    internal class PasswordDialogCommandHandler : IPasswordDialogCommand
    {
        private readonly IWorkingContext m_WorkingContext;

        internal PasswordDialogCommandHandler(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
        }

        /// <summary>
        /// Loads the command processor on every call and binds the command to the stored working
        /// context before executing it. It returns that same command object, so the caller can read
        /// it afterwards.
        /// </summary>
        ICommand IPasswordDialogCommand.ExecuteCommand(string commandId)
        {
            var commandProcessor = (ICommandProcessor)(m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor", true));
            var command = commandProcessor.CreateCommand(commandId);
            command.WorkingContext = m_WorkingContext;
            commandProcessor.Execute(command);
            return command;
        }
    }
}
