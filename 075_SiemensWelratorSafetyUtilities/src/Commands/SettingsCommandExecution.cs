/*
 * Thin wrappers that build named commands on an ICommandProcessor, fill in their arguments,
 * execute them and return the executed ICommand to the caller. Most controller-level settings go
 * through CreateAndExecuteSaeSettingsCommand, which sends the controller under "ControllerTarget"
 * and the new setting under "Value". Commands on an F organisation block go through
 * ExecuteChangeFobCommand instead, which works out the controller target from the block's CPU. The
 * local-data-length, cleanup and serial-number commands build their arguments inline because they
 * need extra or different entries. The class keeps no state, so each call creates and runs its own
 * command.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    /// <summary>
    /// Every public method returns the result of Execute, so callers inspect that ICommand to learn
    /// the outcome. The settings methods are independent, so changing several settings takes one
    /// Execute call each.
    /// </summary>
    public static class SettingsCommandExecution
    {
        #region SAE configuration commands

        /// <summary>
        /// The bool is boxed into the shared "Value" argument; the receiving command, not this
        /// method, decides what true and false mean.
        /// </summary>
        public static ICommand ExecuteChangeFastCommissioningEnabledCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, bool enable)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeFastCommissioningEnabled",
                controllerTarget, enable);
        }

        /// <summary>
        /// The enum value travels boxed as object under "Value", so the handler receives the
        /// FastCommissioningCompileKind value itself, not its integer.
        /// </summary>
        public static ICommand ExecuteChangeFastCommissioningCompileKindCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, FastCommissioningCompileKind compileKind)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor,
                "S7FP.ChangeFastCommissioningCompileKind",
                controllerTarget, compileKind);
        }

        /// <summary>
        /// The argument key is the generic "Value", not the parameter name, so the flag arrives the
        /// same way as every other setting.
        /// </summary>
        public static ICommand ExecuteChangeNumberBehaviorCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, bool isSystemAssignmentMode)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor,
                "S7FP.ChangeNumberBehavior", controllerTarget, isSystemAssignmentMode);
        }

        /// <summary>
        /// The From and To methods for function blocks, functions and data blocks each send one
        /// bound as its own command. Setting a full range, for example From = 100 and To = 200,
        /// therefore takes two Execute calls.
        /// </summary>
        public static ICommand ExecuteChangeFromFunctionblockValueCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget,
            int value)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor,
                "S7FP.ChangeFromFunctionblockValue", controllerTarget, value);
        }

        public static ICommand ExecuteChangeToFunctionblockValueCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget,
            int value)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeToFunctionblockValue",
                controllerTarget, value);
        }

        public static ICommand ExecuteChangeFromFunctionsValueCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget,
            int value)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeFromFunctionsValue",
                controllerTarget, value);
        }

        public static ICommand ExecuteChangeToFunctionsValueCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, int value)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeToFunctionsValue",
                controllerTarget, value);
        }

        public static ICommand ExecuteChangeFromDatablockValueCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, int value)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeFromDatablockValue",
                controllerTarget, value);
        }

        public static ICommand ExecuteChangeToDatablockValueCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, int value)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeToDatablockValue",
                controllerTarget, value);
        }

        /// <summary>
        /// The version string is passed through as given; any format check is left to the command
        /// that receives it.
        /// </summary>
        public static ICommand ExecuteChangeSafetySystemVersionCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, string version)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeSafetySystemVersion",
                controllerTarget, version);
        }

        public static ICommand ExecuteChangeEnableConsistentUpload(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, bool enabled)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeConsistentUploadEnabled",
                controllerTarget, enabled);
        }

        public static ICommand ExecuteChangeEnableVariableCommunication(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, bool enabled)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeVariableCommunicationEnabled",
                controllerTarget, enabled);
        }

        public static ICommand ExecuteChangeCreateDriverIdbsWithoutPrefix(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, bool enabled)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeCreateDriverIdbsWithoutPrefix",
                controllerTarget, enabled);
        }

        /// <summary>
        /// Unlike the shared helper, this command also carries the caller's failsafe attribute set
        /// under "FailsafeInfo", next to the controller and the integer value.
        /// </summary>
        public static ICommand ExecuteChangeLocalDataLengthCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, int value, IAttributeSet failsafeInfo)
        {
            // Checking here turns a null processor into an ArgumentNullException before
            // CreateCommand is reached.
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            var command = commandProcessor.CreateCommand("S7FP.ChangeLocalDataLength");

            command.Arguments.Add("ControllerTarget", controllerTarget);
            command.Arguments.Add("FailsafeInfo", failsafeInfo);
            command.Arguments.Add("Value", value);

            return commandProcessor.Execute(command);
        }

        public static ICommand ExecuteChangeSafetyModeCanBeDisabledCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, bool value)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ChangeSafetyModeCanBeDisabled",
                controllerTarget, value);
        }

        public static ICommand ExecuteActivateFChangelogCommand(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget, bool value)
        {
            return CreateAndExecuteSaeSettingsCommand(commandProcessor, "S7FP.ActivateFChangelog",
                controllerTarget, value);
        }

        /// <summary>
        /// Only the controller is sent, with no "Value" entry, because the cleanup command takes no
        /// setting to change.
        /// </summary>
        public static ICommand ExecuteCleanupInSae(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            var command = commandProcessor.CreateCommand("S7FP.CleanCompilerGeneratedObjects");

            command.Arguments.Add("ControllerTarget", controllerTarget);

            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// This method passes the controller differently from the SAE settings commands: as a
        /// command object rather than as a named argument.
        /// </summary>
        public static ICommand ExecuteCleanupAllFCpus(ICommandProcessor commandProcessor,
            ICoreObject controllerTarget)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            var command = commandProcessor.CreateCommand("S7FP.CleanupProject");
            // A new, empty argument collection is assigned, so this command carries no named
            // arguments. The controller reaches the handler only as the single entry of
            // CommandObjects.
            command.Arguments = new NameObjectCollection();
            command.CommandObjects = new List<object>() { controllerTarget };

            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// The F organisation block methods check the processor, then hand a command id, an
        /// argument key and the new value to ExecuteChangeFobCommand.
        /// </summary>
        public static ICommand ExecuteChangeFobNameCommand(ICommandProcessor commandProcessor,
            IFOrganisationBlock fOrganisationBlock, string newFobName)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            return ExecuteChangeFobCommand(commandProcessor, fOrganisationBlock, "S7FP.ChangeFobName",
                "ArgumentFobName", newFobName);
        }

        public static ICommand ExecuteChangeFobNumberCommand(ICommandProcessor commandProcessor,
            IFOrganisationBlock fOrganisationBlock, int newFobNumber)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            return ExecuteChangeFobCommand(commandProcessor, fOrganisationBlock, "S7FP.ChangeFobNumber",
                "ArgumentFobNumber", newFobNumber);
        }

        /// <summary>
        /// The integer is sent under "ArgumentFobPhaseshift", so the handler reads it as the phase
        /// shift whatever the parameter is called.
        /// </summary>
        public static ICommand ExecuteChangeFobPhaseshiftCommand(ICommandProcessor commandProcessor,
            IFOrganisationBlock fOrganisationBlock, int newFobNumber)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            return ExecuteChangeFobCommand(commandProcessor, fOrganisationBlock, "S7FP.ChangeFobPhaseshift",
                "ArgumentFobPhaseshift", newFobNumber);
        }

        public static ICommand ExecuteChangeFobPriorityCommand(ICommandProcessor commandProcessor,
            IFOrganisationBlock fOrganisationBlock, int newFobNumber)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            return ExecuteChangeFobCommand(commandProcessor, fOrganisationBlock, "S7FP.ChangeFobPriority",
                "ArgumentFobPriority", newFobNumber);
        }

        /// <summary>
        /// This key is "CycleTime", without the "ArgumentFob" prefix the other block commands use,
        /// so the handler must look it up under that exact name.
        /// </summary>
        public static ICommand ExecuteChangeFobCycletimeCommand(ICommandProcessor commandProcessor,
            IFOrganisationBlock fOrganisationBlock, int value)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            return ExecuteChangeFobCommand(commandProcessor, fOrganisationBlock, "S7FP.ChangeFobCycletime",
                "CycleTime", value);
        }

        /// <summary>
        /// Builds a block-level command with three arguments: the owning controller, the block
        /// itself under "ArgumentFob", and the new value under the key the caller chose. The value
        /// is an object so the same path carries strings and ints.
        /// </summary>
        private static ICommand ExecuteChangeFobCommand(ICommandProcessor commandProcessor,
            IFOrganisationBlock fOrganisationBlock, string commandId,
            string valueToChangeArgument, object valueToChange)
        {
            var command = commandProcessor.CreateCommand(commandId);

            // The controller target is not passed in; it is derived from the block's Cpu, cast to
            // IFObject and unwrapped to its core object. A Cpu that does not implement IFObject
            // makes the cast throw InvalidCastException.
            command.Arguments.Add("ControllerTarget",
                ((IFObject)fOrganisationBlock.Cpu).ExtractEncapsulatedCoreObject());
            command.Arguments.Add("ArgumentFob", fOrganisationBlock);
            command.Arguments.Add(valueToChangeArgument, valueToChange);

            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// The bool isSecondSerialNumber tells the handler which of the two serial numbers the
        /// string replaces. Both go in as separate arguments next to the controller.
        /// </summary>
        public static ICommand ExecuteChangeSerialNumberCommand(ICommandProcessor commandProcessor, ICoreObject controllerTarget, string serialNumber, bool isSecondSerialNumber)
        {
            var command = commandProcessor?.CreateCommand("S7FP.ChangeSerialNumber");
            command.Arguments.Add("ControllerTarget", controllerTarget);
            command.Arguments.Add("SerialNumber", serialNumber);
            command.Arguments.Add("IsSecondSerialNumber", isSecondSerialNumber);
            // Command will always be created by the UI directly (no API counterpart yet)
            // therefore, false has to be set as value.
            command.Arguments.Add("RequiresInputValidation", false);

            return commandProcessor?.Execute(command);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Shared path for the single-value settings: create the command by id, add the controller
        /// and the boxed value, then execute. It does not check commandProcessor itself, and most
        /// of its callers do not check it either.
        /// </summary>
        private static ICommand CreateAndExecuteSaeSettingsCommand(ICommandProcessor commandProcessor,
            string commandId, ICoreObject controllerTarget, object value)
        {
            var command = commandProcessor.CreateCommand(commandId);

            command.Arguments.Add("ControllerTarget", controllerTarget);
            command.Arguments.Add("Value", value);

            return commandProcessor.Execute(command);
        }

        #endregion
    }
}
