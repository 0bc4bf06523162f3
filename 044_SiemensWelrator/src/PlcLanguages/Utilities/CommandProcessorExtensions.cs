/*
 * Runs a Command built with WithId, AndObject and AndArgument on an ICommandProcessor by turning
 * its id, objects and arguments into the processor's own command and executing it.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public static class CommandProcessorExtensions
    {
        public static CommandResult Execute(this ICommandProcessor commandProcessor, Command command)
        {
            if (commandProcessor == null) { throw new System.ArgumentNullException(nameof(commandProcessor)); }
            if (command == null) { throw new System.ArgumentNullException(nameof(command)); }

            var commandArgument = commandProcessor.CreateCommand(
                command.Id,
                command.Objects,
                command.Arguments);

            var result = commandProcessor.Execute(commandArgument);

            // Only the CommandResult part of the execution result is returned; the rest is
            // dropped.
            return result.CommandResult;
        }
    }
}
