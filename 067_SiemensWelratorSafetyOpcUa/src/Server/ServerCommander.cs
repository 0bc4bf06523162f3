using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.OpcUa.Base.Types;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    /// <summary>
    /// Provides high-level methods for executing server-related commands on a programmable device,
    /// such as setting and creating base and provider IDs using the provided command processor.
    /// </summary>
    /// <remarks>Use this class to interact with command processors for operations like creating or updating
    /// base IDs and provider IDs. All methods require a valid ICommandProcessor instance and may interact with
    /// programmable devices.</remarks>
    public class ServerCommander
    {
        /// <summary>
        /// Command names passed to the command processor; they must match the names under which the
        /// commands are registered, so renaming one breaks lookup.
        /// </summary>
        public const string Command_CreateBaseId = "S7FP.OpcUa.Provider.CreateBaseId";
        public const string Command_SetBaseId = "S7FP.OpcUa.Provider.SetBaseId";
        public const string Command_SetProviderId = "S7FP.OpcUa.Provider.SetProviderId";

        /// <summary>
        /// Creates a base identifier command for the specified programmable device using the provided command processor.
        /// </summary>
        /// <param name="commandProcessor">The command processor used to create and execute the command. Cannot be null.</param>
        /// <param name="fCpu">The programmable device for which the base identifier command is to be created.</param>
        /// <returns>An instance of ICommand representing the executed base identifier command.</returns>
        /// <exception cref="ArgumentNullException">Thrown if commandProcessor is null.</exception>
        public static ICommand CreateBaseId(ICommandProcessor commandProcessor, IFCpu fCpu, NodeId providerNodeId)
        {
            if (commandProcessor == null)
                throw new ArgumentNullException(nameof(commandProcessor));

            // Only commandProcessor is checked; fCpu and providerNodeId are passed on as given,
            // even when null.
            var command = commandProcessor.CreateCommand(Command_CreateBaseId);
            command.Arguments.Add("ControllerTarget", fCpu);
            command.Arguments.Add("ProviderNodeId", providerNodeId);
            // Every command here sets RequiresInputValidation to false, so the processor is asked
            // to skip its own input check for these arguments.
            command.Arguments.Add("RequiresInputValidation", false);

            // The result of Execute is returned, not the command built above, so callers should
            // inspect the returned instance.
            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// Sets the base identifier of the provider given by providerNodeId to a Guid, using the
        /// same argument keys as CreateBaseId plus ValueArgument.
        /// </summary>
        public static ICommand SetBaseId(ICommandProcessor commandProcessor, IFCpu fCpu, NodeId providerNodeId, Guid value)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            var command = commandProcessor.CreateCommand(Command_SetBaseId);
            command.Arguments.Add("ControllerTarget", fCpu);
            command.Arguments.Add("ProviderNodeId", providerNodeId);
            command.Arguments.Add("ValueArgument", value);
            command.Arguments.Add("RequiresInputValidation", false);
            
            // The assignment to command has no effect beyond returning the executed command.
            return command = commandProcessor.Execute(command);
        }

        /// <summary>
        /// Same as SetBaseId, but ValueArgument carries a uint provider identifier instead of a
        /// Guid.
        /// </summary>
        public static ICommand SetProviderId(ICommandProcessor commandProcessor, IFCpu fCpu, NodeId providerNodeId, uint value)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            var command = commandProcessor.CreateCommand(Command_SetProviderId);
            command.Arguments.Add("ControllerTarget", fCpu);
            command.Arguments.Add("ProviderNodeId", providerNodeId);
            command.Arguments.Add("ValueArgument", value);
            command.Arguments.Add("RequiresInputValidation", false);

            return command = commandProcessor.Execute(command);
        }
    }
}
