/*
 * Sends a single simulate-PLC command for the given objects through the command processor and
 * returns what Execute yields.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    public static class IxrorioNeoCommandExecution
    {
        public static ICommand ExecuteSimulateIxrorioNeoPlcCommand(ICommandProcessor commandProcessor, params ICoreObject[] commandObjects)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            ICommand createCommand = commandProcessor.CreateCommand("S7FP.SimulateIxrorioNeoPLC");
            // The params array is assigned as it is, without the ToList copy used elsewhere.
            createCommand.CommandObjects = commandObjects;

            return commandProcessor.Execute(createCommand);
        }
    }
}
