/*
 * Builds and runs the client side's consumer commands through a command processor. Each public
 * method names its command by one of the constants and passes its own arguments to a shared
 * Execute, which fills the command's argument table under fixed keys and hands the command to the
 * processor. The typed parameters decide the boxed type that each command receives, which is why
 * the two untyped setters convert their values first. CreateConsumer and RemoveConsumer use keys
 * of their own; every other setter goes through the overload that keys the consumer and the value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using OpcUa.Itf.Interfaces.DataHandler;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client
{
    /// <summary>
    /// The client's commands, as the server's ServerCommander builds the provider's: each creates the named command,
    /// gives it the controller, the consumer and the value, asks the processor to skip its input check, and returns the
    /// executed command. The property adapters hand some values over untyped; they are converted here.
    /// </summary>
    public class ClientCommander
    {
        /// <summary>
        /// These strings are what CreateCommand receives. Each public method uses exactly one of
        /// them, and all of them share the S7FP.OpcUa.Consumer prefix.
        /// </summary>
        public const string Command_CreateConsumer = "S7FP.OpcUa.Consumer.CreateConsumer";
        public const string Command_RemoveConsumer = "S7FP.OpcUa.Consumer.RemoveConsumer";
        public const string Command_SetBaseId = "S7FP.OpcUa.Consumer.SetBaseId";
        public const string Command_SetProviderId = "S7FP.OpcUa.Consumer.SetProviderId";
        public const string Command_SetProviderLevel = "S7FP.OpcUa.Consumer.SetProviderLevel";
        public const string Command_SetConsumerIdConfigured = "S7FP.OpcUa.Consumer.SetConsumerIdConfigured";
        public const string Command_SetConsumerIdbName = "S7FP.OpcUa.Consumer.SetConsumerIdbName";
        public const string Command_SetConsumerTimeout = "S7FP.OpcUa.Consumer.SetConsumerTimeout";
        public const string Command_SetErrorIntervalLimit = "S7FP.OpcUa.Consumer.SetErrorIntervalLimit";
        public const string Command_SetOperatorAckNecessary = "S7FP.OpcUa.Consumer.SetOperatorAckNecessary";

        public static ICommand CreateConsumer(ICommandProcessor commandProcessor, IFCpu fCpu, List<ICoreObject> providers, List<IInterfaceListHandler> listHandlers)
        {
            // Creation works on lists rather than on one consumer, so it keys them as Providers
            // and ListHandlers instead of Consumer and ValueArgument.
            return Execute(commandProcessor, Command_CreateConsumer, fCpu, "Providers", providers, "ListHandlers", listHandlers);
        }

        public static ICommand RemoveConsumer(ICommandProcessor commandProcessor, IFCpu fCpu, ICoreObject provider, NodeId listNodeId)
        {
            // Removal passes the provider and the node id of the list entry, under the keys
            // Provider and ListNodeId.
            return Execute(commandProcessor, Command_RemoveConsumer, fCpu, "Provider", provider, "ListNodeId", listNodeId);
        }

        public static ICommand SetBaseId(ICommandProcessor commandProcessor, IFCpu fCpu, IConsumerData consumer, Guid value)
        {
            return Execute(commandProcessor, Command_SetBaseId, fCpu, consumer, value);
        }

        public static ICommand SetProviderId(ICommandProcessor commandProcessor, IFCpu fCpu, IConsumerData consumer, uint value)
        {
            return Execute(commandProcessor, Command_SetProviderId, fCpu, consumer, value);
        }

        public static ICommand SetProviderLevel(ICommandProcessor commandProcessor, IFCpu fCpu, IConsumerData consumer, byte value)
        {
            return Execute(commandProcessor, Command_SetProviderLevel, fCpu, consumer, value);
        }

        public static ICommand SetConsumerIdConfigured(ICommandProcessor commandProcessor, IFCpu fCpu, IConsumerData consumer, uint value)
        {
            return Execute(commandProcessor, Command_SetConsumerIdConfigured, fCpu, consumer, value);
        }

        public static ICommand SetConsumerIdbName(ICommandProcessor commandProcessor, IFCpu fCpu, IConsumerData consumer, string value)
        {
            return Execute(commandProcessor, Command_SetConsumerIdbName, fCpu, consumer, value);
        }

        public static ICommand SetConsumerTimeout(ICommandProcessor commandProcessor, IFCpu fCpu, IConsumerData consumer, uint value)
        {
            return Execute(commandProcessor, Command_SetConsumerTimeout, fCpu, consumer, value);
        }

        /// <summary>
        /// The limit is the consumer's ushort; a value that is no number in that range throws (FormatException,
        /// OverflowException) before any command is created.
        /// </summary>
        public static ICommand SetErrorIntervalLimit(ICommandProcessor commandProcessor, IFCpu fCpu, IConsumerData consumer, object value)
        {
            // The conversion runs as an argument, before Execute is entered, so with a null
            // processor a bad value still throws its conversion error first, not
            // ArgumentNullException. For example, "300" gives 300, "70000" overflows, and a null
            // value becomes 0.
            return Execute(commandProcessor, Command_SetErrorIntervalLimit, fCpu, consumer, global::System.Convert.ToUInt16(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The flag is the consumer's bool; a value that reads as none throws (FormatException, InvalidCastException).
        /// </summary>
        public static ICommand SetOperatorAckNecessary(ICommandProcessor commandProcessor, IFCpu fCpu, IConsumerData consumer, object value)
        {
            // Strings are read as true or false in any letter case, and numbers as false for zero
            // and true otherwise. A null value becomes false.
            return Execute(commandProcessor, Command_SetOperatorAckNecessary, fCpu, consumer, global::System.Convert.ToBoolean(value, CultureInfo.InvariantCulture));
        }

        private static ICommand Execute(ICommandProcessor commandProcessor, string commandName, IFCpu fCpu, IConsumerData consumer, object value)
        {
            // The value arrives boxed as object, and the command gets it with the type the public
            // method fixed; for example, a uint stays a uint and does not become an int.
            return Execute(commandProcessor, commandName, fCpu, "Consumer", consumer, "ValueArgument", value);
        }

        private static ICommand Execute(ICommandProcessor commandProcessor, string commandName, IFCpu fCpu, string key1, object value1, string key2, object value2)
        {
            // Only the processor is checked; a null controller, consumer or value is passed on to
            // the command as it is.
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            var command = commandProcessor.CreateCommand(commandName);
            // The four entries go in the same order for every command: the controller, the two
            // keyed arguments, and then the validation switch.
            command.Arguments.Add("ControllerTarget", fCpu);
            command.Arguments.Add(key1, value1);
            command.Arguments.Add(key2, value2);
            command.Arguments.Add("RequiresInputValidation", false);
            // The caller gets whatever command the processor's Execute hands back.
            return commandProcessor.Execute(command);
        }
    }
}
