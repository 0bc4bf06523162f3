/*
 * Singleton of small command helpers: copying named arguments from one command's argument
 * collection into another's, matching an action string against an enum without regard to case,
 * taking the action name from the last dot-separated part of a command ID, and picking the core
 * object a command targets. The methods share no state and can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal class CommandHelper : ICommandHelper
    {
        private static ICommandHelper s_Instance;

        public static ICommandHelper Instance => s_Instance ?? (s_Instance = new CommandHelper());


        private CommandHelper()
        {
        }

        public void MergeCommandArguments(IEnumerable<string> argumentNames, ICommand sourceCommand, ICommand targetCommand)
        {
            if (argumentNames != null)
            {
                foreach (var argumentName in argumentNames)
                {
                    MergeCommandArgument(argumentName, sourceCommand, targetCommand);
                }
            }
        }

        /// <summary>
        /// Copies only when the name is non-empty, both commands and the target collection exist,
        /// and the source holds the key; otherwise nothing happens, so absent arguments are skipped
        /// without error.
        /// </summary>
        public void MergeCommandArgument(string argumentName, ICommand sourceCommand, ICommand targetCommand)
        {
            NameObjectCollection commandArguments = sourceCommand?.Arguments;
            NameObjectCollection contextCommandArguments = targetCommand?.Arguments;

            if (!string.IsNullOrEmpty(argumentName) && sourceCommand != null && contextCommandArguments != null && commandArguments.AllKeys.Contains(argumentName))
            {
                contextCommandArguments.Add(argumentName, commandArguments[argumentName]);
            }
        }

        /// <summary>
        /// TryParse ignores case, so "open" matches an Open member; text that names no member
        /// returns false.
        /// </summary>
        public bool Equals<T>(string commandActionId, T commandActionIdEnum) where T : struct
        {
            return System.Enum.TryParse<T>(commandActionId, true, out var paresedCommandActionId) && EqualityComparer<T>.Default.Equals(paresedCommandActionId, commandActionIdEnum);
        }

        public string GetCommandAction(ICommand command)
        {
            ExceptionHelper.ThrowIfNull(command, nameof(command));

            var commandId = command.CommandID ?? string.Empty;
            ExceptionHelper.ThrowIfEmpty(commandId, nameof(commandId));

            // For a CommandID such as "A.B.Save" the last part, "Save", is returned; an ID without
            // dots is returned whole.
            var commandActionIds = commandId.Split('.');
            int last = commandActionIds.Length;
            if (last <= 0)
            {
                return string.Empty;
            }

            return commandActionIds[last - 1];
        }

        public bool IsValidCommandId<T>(string commandAction) where T : struct
        {
            return System.Enum.TryParse<T>(commandAction, true, out _);
        }

        public ICoreObject GetCommandCoreObject(ICommand command)
        {
            // Returns an object only when exactly one command object is present and it is an
            // ICoreObject; zero or several objects give null.
            return (command.CommandObjects.Count == 1 ? command.CommandObjects[0] : null) as ICoreObject;
        }

        public ICoreObject GetFirstCommandCoreObject(ICommand command)
        {
            return (command.CommandObjects.Count >= 1 ? command.CommandObjects[0] : null) as ICoreObject;
        }
    }
}
