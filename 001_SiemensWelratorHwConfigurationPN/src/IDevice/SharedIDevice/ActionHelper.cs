/*
 * Runs an arbitrary delegate as a command through the command processor taken from the working
 * context. ExecuteAction loads the processor and wraps the delegate in an ActionHelper that serves
 * as the command target. It then creates a "Common.SetProperty" command and executes it. The
 * processor calls back into Execute, which runs the delegate and turns its outcome into a command
 * result.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal class ActionHelper : ICommandTarget
    {
        public static ICommandExecutionResult ExecuteAction(IWorkingContext workingContext, Action action)
        {
            var commandProcessor = workingContext.DlcManager.Load(
                    "Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            var helper = new ActionHelper(action);
            var command = commandProcessor.CreateCommand("Common.SetProperty");
            command.CommandTarget = helper;
            // The target works on the captured delegate rather than on command objects, so the
            // object list is empty.
            command.CommandObjects = new object[0];
            command.WorkingContext = workingContext;
            return commandProcessor.Execute(command);
        }

        private Action Action { get; }
        
        public ActionHelper(Action action)
        {
            Action = action;
        }

        /// <summary>
        /// Accepting every command lets the processor route this command to the wrapper without
        /// inspecting it.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            return true;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            return false;
        }

        /// <summary>
        /// Any exception from the delegate is caught and reported as an Error result. Only on
        /// success is command.CommandResult also set to Ok.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            try
            {
                Action();
                command.CommandResult = new CommandResult(CommandReturnCodes.Ok);
                return new CommandResult(CommandReturnCodes.Ok);
            }
            catch (Exception)
            {
                return new CommandResult(CommandReturnCodes.Error);
            }
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // Reports undo as allowed for whatever the delegate changed.
            return TargetUndoBehavior.UndoAllowed;
        }

        public string CreateMacro(ICommand command)
        {
            return string.Empty;
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = new MultiLanguageString(string.Empty);
            detailedDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);
        }
    }
}
