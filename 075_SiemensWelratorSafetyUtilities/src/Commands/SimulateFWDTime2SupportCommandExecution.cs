using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    /// <summary>
    /// Runs a command that marks CPUs as supporting FWD time 2 without a real newer driver.
    /// </summary>
    public static class SimulateFWDTime2SupportCommandExecution
    {
        /// <summary>   Executes the 'SimulateFWDTime2Support' command for the given CPUs. </summary>
        ///             
        /// <param name="commandProcessor"> Command processor to be used for command execution. </param>
        /// <param name="commandObjects">   CPUs to simulate FWD2.0. </param>
        ///
        /// <returns>   An ICommand. </returns>
        public static ICommand ExecuteSimulateFWDTime2SupportCommand(ICommandProcessor commandProcessor,
            params ICoreObject[] commandObjects)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            var command = commandProcessor.CreateCommand("S7FP.SimulateFWDTime2Support");
            // The params array is passed on unchanged; calling with no CPUs sends an empty array.
            command.CommandObjects = commandObjects;

            return commandProcessor.Execute(command);
        }
    }
}
