using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Provides helpers methods concerning <see cref="ICommand"/> elements.
    /// </summary>
    interface ICommandHelper
    {
        /// <summary>
        /// Merges the named command arguments from source to target command.
        /// </summary>
        /// <param name="argumentNames">Name of the arguments.</param>
        /// <param name="sourceCommand">The source command.</param>
        /// <param name="targetCommand">The target command.</param>
        void MergeCommandArguments(System.Collections.Generic.IEnumerable<string> argumentNames, ICommand sourceCommand, ICommand targetCommand);

        /// <summary>
        /// Merges the named command argument from source to target command.
        /// </summary>
        /// <param name="argumentName">Name of the argument.</param>
        /// <param name="sourceCommand">The source command.</param>
        /// <param name="targetCommand">The target command.</param>
        void MergeCommandArgument(string argumentName, ICommand sourceCommand, ICommand targetCommand);

        /// <summary>
        /// Determines whether an ActionId of a command is equal to the given enum value.
        /// </summary>
        /// <typeparam name="T">enum type</typeparam>
        /// <param name="commandActionId">The ActionId of a command.</param>
        /// <param name="commandActionIdEnum">The enum to maps the ActionId to.</param>
        /// <returns><c>true</c> if CommandActionId equals the given enum value.</returns>
        bool Equals<T>(string commandActionId, T commandActionIdEnum) where T : struct;

        /// <summary>
        /// Gets the CommandAction from an ICommand as string
        /// </summary>
        /// <param name="command">Command</param>
        /// <returns>The CommandAction in string</returns>
        string GetCommandAction(ICommand command);

        /// <summary>
        /// Checks if the given CommandAction is  valid for the given enumeration.
        /// </summary>
        /// <typeparam name="T">Type of the enumeration</typeparam>
        /// <param name="commandAction">CommandAction to check</param>
        /// <returns>True, if the given CommandAction is valid</returns>
        bool IsValidCommandId<T>(string commandAction) where T : struct;

        /// <summary>
        /// Get all CoreObjects registered with a command as argument
        /// If a CoreObject is NULL, then it is filtered out
        /// </summary>
        /// <param name="command">Contains the CoreObjects as arguments</param>
        /// <returns>List of CoreObjects registered with the command, i.e. <see cref="ITraceConfiguration"/> element.</returns>
        ICoreObject GetCommandCoreObject(ICommand command);

        /// <summary>
        /// Get first CoreObject registered with a command as argument
        /// </summary>
        /// <param name="command">Contains the CoreObjects as arguments which shall be returned</param>
        /// <returns>first CoreObject registered with the command</returns>
        ICoreObject GetFirstCommandCoreObject(ICommand command);
    }
}
