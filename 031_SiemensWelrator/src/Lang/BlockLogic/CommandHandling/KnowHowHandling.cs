/*
 * Acts as the command target for the know-how protection command: IsResponsible matches its
 * command ID, UpdateCommandUI enables the command only when it has command objects, and Execute
 * runs it as a chain of steps. Execute builds a context from the command, walks its steps until
 * one leaves the CallStack state, and returns what that step's End gives; a RecoverableException
 * turns into an error rollback result.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic._CommandHandling._AccessControl;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.CommandHandling
{
    /// <summary>
    /// Handles "Application.ManageKnowHowProtection" of the user interface: the blocks of the command
    /// objects get protected with the command's password, or lose their protection when they have
    /// it, which only their password does.
    /// </summary>
    internal class KnowHowHandling : ICommandTarget
    {
        private const string c_CommandId = "Application.ManageKnowHowProtection";

        public string CreateMacro(ICommand command)
        {
            return null;
        }

        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            try
            {
                // The context is disposed when the using block ends, after End has returned or
                // after an exception.
                using (ManageKhpCommandContext context = ManageKhpCommandContext.CreateForUserInterface(command))
                {
                    ICommandStep<ManageKhpCommandContext> step = context.GetOpennessCommandStep();
                    // Each Proceed gives the next step; the loop stops at the first step whose
                    // state is not CallStack, and that step ends the command.
                    while (step.State == CommandStateEnum.CallStack)
                    {
                        step = step.Proceed();
                    }
                    return step.End();
                }
            }
            catch (RecoverableException e)
            {
                // Only a RecoverableException becomes a result; any other exception leaves
                // Execute.
                return CommandResults.ErrorRollback(null, e);
            }
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // All three outputs receive the same empty MultiLanguageString instance.
            tooltipText = detailedDescription = simpleDescription = new MultiLanguageString(string.Empty);
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.DeleteTargetStack;
        }

        public bool IsResponsible(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            return command.CommandID == c_CommandId;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            if (updateUI == null)
            {
                throw new ArgumentNullException(nameof(updateUI));
            }

            // Null or empty CommandObjects disables the command; true is returned either way.
            updateUI.Enabled = command.CommandObjects != null && command.CommandObjects.Count > 0;
            return true;
        }
    }
}
