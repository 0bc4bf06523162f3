/*
 * Checks that a command carries every named argument key. One pair of methods throws on the first
 * missing key; the other pair returns a bool instead.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.Validation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.CommonServices;

    internal static class CommandArgumentValidation
    {
        internal static void ValidateArguments(ICommand command, params string[] arguments)
        {
            ValidateArguments(command.Arguments.AllKeys, arguments);
        }

        internal static void ValidateArguments(IEnumerable<string> arguments, params string[] argumentsToCheck)
        {
            foreach (var argumentToCheck in argumentsToCheck)
            {
                // string.Equals is an exact ordinal comparison, so the case of each key must
                // match. A null key among the arguments would throw NullReferenceException.
                if (arguments.Any(t => t.Equals(argumentToCheck)) == false)
                {
                    throw new InvalidOperationException("The command arguments doesn't contain a [" + argumentToCheck + "] object.");
                }
            }
        }

        internal static bool AreArgumentsValid(ICommand command, params string[] arguments)
        {
            return AreArgumentsValid(command.Arguments.AllKeys, arguments);
        }

        internal static bool AreArgumentsValid(IEnumerable<string> arguments, params string[] argumentsToCheck)
        {
            // An empty list of names to check yields true, and a name listed twice is simply
            // checked twice.
            return argumentsToCheck.All(x => arguments.Any(t => t.Equals(x)));
        }
    }
}
