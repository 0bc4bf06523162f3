using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    /// <summary>
    /// Wrappers for setting, changing and removing the safety password on a CPU, and the know-how
    /// protection password on blocks.
    /// </summary>
    public static class ProtectionCommandExecution
    {
        /// <summary>
        /// Executes create sae password
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="cpu"></param>
        /// <param name="newPassword"></param>
        /// <returns>the executed command</returns>
        public static ICommand ExecuteCreateSaePassword(ICommandProcessor commandProcessor, ICoreObject cpu, SecureString newPassword)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            // The new password travels under the "CurrentPassword" key, because the shared builder
            // always fills that key.
            ICommand command = CreateSaeProtectionCommand("S7FP.DefinePassword", commandProcessor, cpu, newPassword);

            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// Executes modify sae password
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="cpu"></param>
        /// <param name="currentPassword"></param>
        /// <param name="newPassword"></param>
        /// <returns>the executed command</returns>
        [UsedImplicitly]
        public static ICommand ExecuteChangeSaePassword(ICommandProcessor commandProcessor, ICoreObject cpu, SecureString currentPassword, SecureString newPassword)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            // The builder already stores the current password under "CurrentPassword".
            ICommand command = CreateSaeProtectionCommand("S7FP.ModifyPassword", commandProcessor, cpu, currentPassword);
            command.Arguments.Add("CurrentPassword", currentPassword);
            command.Arguments.Add("NewPassword", newPassword);

            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// Executes remove sae password
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="cpu"></param>
        /// <param name="currentPassword"></param>
        [UsedImplicitly]
        public static ICommand ExecuteRemoveSaePassword(ICommandProcessor commandProcessor, ICoreObject cpu, SecureString currentPassword)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            // Removal needs only the current password, which the builder adds.
            ICommand command = CreateSaeProtectionCommand("S7FP.RemovePassword", commandProcessor, cpu, currentPassword);

            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// Changes the user know how protection password for the given block.
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="block"></param>
        /// <param name="currentPassword"></param>
        /// <param name="newPassword"></param>
        public static ICommand ExecuteUserKhpChangePasswordCommand(
            ICommandProcessor commandProcessor,
            IBlock block,
            string currentPassword,
            string newPassword)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            // The block list replaces the command objects. Assigning Arguments afterwards discards
            // any arguments the command was created with.
            var command = CreateManageKnowHowProtectionCommand(commandProcessor, new List<IBlock> { block });
            // Both strings are converted to SecureString. The plain strings still stay in memory
            // as passed by the caller.
            command.Arguments = new NameObjectCollection
            {
                {
                    "Password", Convertion.ConvertToSecureString(currentPassword)
                },
                {
                    "NewPassword", Convertion.ConvertToSecureString(newPassword)
                }
            };

            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// Removes the user know how protection on the given block.
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="password"></param>
        /// <param name="block"></param>
        public static ICommand ExecuteRemoveUserKhpProtectCommand(ICommandProcessor commandProcessor, string password, IBlock block)
        {
            return ExecuteRemoveUserKhpProtectCommand(commandProcessor, password, new List<IBlock> { block });
        }

        /// <summary>
        /// Removes the user know how protection on the given blocks.
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="password"></param>
        /// <param name="blocks"></param>
        public static ICommand ExecuteRemoveUserKhpProtectCommand(ICommandProcessor commandProcessor, string password, IEnumerable<IBlock> blocks)
        {
            if (blocks == null)
            {
                throw new ArgumentNullException(nameof(blocks));
            }

            // Removing protection requires every block to be protected already. The check runs
            // before any command is created, so a mixed selection changes nothing.
            List<IBlock> notUnknowHowProtectedBlocks = blocks.Where(t => !t.IsKnowHowProtected).ToList();

            if (notUnknowHowProtectedBlocks.Any())
            {
                // Aggregate would throw on an empty sequence, but it only runs after Any()
                // returned true.
                throw new InvalidOperationException(
                    "You tried to unprotect blocks which are not user how protection " +
                    notUnknowHowProtectedBlocks.Select(t => t.CoreObject.GetName()).Aggregate((x, y) => x + ", " + y) +
                    ".");
            }

            return ExecuteToggleUserKhpProtectCommand(commandProcessor, password, blocks);
        }

        /// <summary>
        /// Sets the user know how protection on the given block.
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="password"></param>
        /// <param name="block"></param>
        public static ICommand ExecuteSetUserKhpProtectCommand(ICommandProcessor commandProcessor, string password, IBlock block)
        {
            return ExecuteSetUserKhpProtectCommand(commandProcessor, password, new List<IBlock> { block });
        }

        /// <summary>
        /// Sets the user know how protection on the given blocks.
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="password"></param>
        /// <param name="blocks"></param>
        public static ICommand ExecuteSetUserKhpProtectCommand(ICommandProcessor commandProcessor, string password, IEnumerable<IBlock> blocks)
        {
            if (blocks == null)
            {
                throw new ArgumentNullException(nameof(blocks));
            }

            // Setting protection is refused if any block is already protected, because the
            // underlying command toggles the state rather than setting it.
            List<IBlock> unknowHowProtectedBlocks = blocks.Where(t => t.IsKnowHowProtected).ToList();

            if (unknowHowProtectedBlocks.Any())
            {
                throw new InvalidOperationException(
                    "You tried to set the user know how protection on block " +
                    unknowHowProtectedBlocks.Select(t => t.CoreObject.GetName()).Aggregate((x, y) => x + ", " + y) +
                    ", although it is already set.");
            }

            return ExecuteToggleUserKhpProtectCommand(commandProcessor, password, blocks);
        }

        /// <summary>
        /// Toggles the user know how protection on the given block
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="password"></param>
        /// <param name="block"></param>
        public static ICommand ExecuteToggleUserKhpProtectCommand(ICommandProcessor commandProcessor, string password, IBlock block)
        {
            // This public single-block toggle skips the state checks done by the set and remove
            // wrappers.
            return ExecuteToggleUserKhpProtectCommand(commandProcessor, password, new List<IBlock> { block });
        }

        /// <summary>
        /// Toggles the user know how protection on the given blocks
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="password"></param>
        /// <param name="blocks"></param>
        private static ICommand ExecuteToggleUserKhpProtectCommand(ICommandProcessor commandProcessor, string password, IEnumerable<IBlock> blocks)
        {
            ICommand command = CreateManageKnowHowProtectionCommand(commandProcessor, blocks);
            command.Arguments = new NameObjectCollection
            {
                {
                    "Password", Convertion.ConvertToSecureString(password)
                }
            };

            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// Creates the manage knowhow protection comamnd
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="blocks"></param>
        private static ICommand CreateManageKnowHowProtectionCommand(ICommandProcessor commandProcessor, IEnumerable<IBlock> blocks)
        {
            ICommand command = commandProcessor.CreateCommand("Application.ManageKnowHowProtection");
            // Each block is mapped to its core object. A null block in the sequence throws here.
            command.CommandObjects = blocks.Select(t => t.CoreObject).ToList();

            return command;
        }

        private static ICommand CreateSaeProtectionCommand(string commandId, ICommandProcessor commandProcessor, ICoreObject cpu, SecureString currentPassword)
        {
            ICommand command = commandProcessor.CreateCommand(commandId);
            // The CPU is both the command object and the "ControllerTarget" argument. A null CPU
            // is not rejected here.
            command.CommandObjects = new List<ICoreObject> { cpu };
            command.Arguments = new NameObjectCollection
            {
                { "ControllerTarget", cpu },
                { "CurrentPassword", currentPassword }
            };

            return command;
        }
    }
}
