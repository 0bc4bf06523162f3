/*
 * Wraps operations on fail-safe communications as commands for a command processor. Each public
 * method checks its inputs, creates a command from a string identifier, fills in arguments or
 * command objects and passes it to the processor's Execute. The property changes all go through
 * one generic helper, which adds the owning FCpu, the communication and one named value. Copy, cut
 * and delete go through a second helper, which passes the selected objects and a target. Methods
 * return the executed command, its CommandResult, or, for creation, the cast return value, while
 * GenerateNewUuid issues one command per object and returns nothing.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    public static class FCommunicationCommandExecution
    {
        /// <summary>
        /// Executes create FCommunication
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="fCpu"></param>
        /// <param name="udt"></param>
        /// <param name="name"></param>
        /// <param name="direction"></param>
        /// <param name="timeout"></param>
        /// <returns>the created FCommunication</returns>
        public static IFCommunication ExecuteCreateFCommunication(ICommandProcessor commandProcessor, IFCpu fCpu, IUdt udt, string name, Direction direction, int timeout)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // The create command sets its arguments by indexer assignment rather than Add; name,
            // direction and timeout are not checked here, only the processor and FCpu are.
            ICommand createCommand = commandProcessor.CreateCommand("S7FP.CreateCommunication");
            createCommand.Arguments["FCpu"] = fCpu;
            createCommand.Arguments["CommunicationName"] = name;
            createCommand.Arguments["CommunicationDirection"] = direction;
            createCommand.Arguments["CommunicationTimeout"] = timeout;
            // A null udt is accepted and produces a null UDT name argument instead of an
            // exception, unlike ExecuteFCommunicationUdt, which rejects null.
            createCommand.Arguments["CommunicationUdtName"] = udt?.Name;
            // Each call creates a fresh Guid, so two communications created with identical
            // arguments still get distinct identifiers.
            createCommand.Arguments["CommunicationGuid"] = Guid.NewGuid();

            // The explicit cast throws InvalidCastException if the command returns an object of
            // another type; a null return value passes through as null.
            return (IFCommunication)commandProcessor.Execute(createCommand).CommandResult.ReturnValue;
        }

        /// <summary>
        /// Executes delete FCommunication
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="communication"></param>
        /// <returns>the executed command</returns>
        public static ICommand ExecuteDeleteCommunication(ICommandProcessor commandProcessor, IFCommunication communication)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (communication == null)
            {
                throw new ArgumentNullException(nameof(communication));
            }

            // The owning FCpu is read from the communication itself, so the caller only has to
            // supply the communication object.
            ICommand command = commandProcessor.CreateCommand("S7FP.DeleteCommunication");
            command.Arguments.Add("FCpu", communication.FCpu);
            command.Arguments.Add("Communication", communication);

            return commandProcessor.Execute(command);
        }

        /// <summary>
        /// Execution the copy command
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="commandTarget">the supposed parent of the pasted objects</param>
        /// <param name="fCommunications"></param>
        /// <returns>The result from executing the CommandProcessor</returns>
        public static CommandResult ExecuteCopyFCommunication(ICommandProcessor commandProcessor, ICommandTarget commandTarget, params IBrowsable[] fCommunications)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (commandTarget == null)
            {
                throw new ArgumentNullException(nameof(commandTarget));
            }

            if (fCommunications == null)
            {
                throw new ArgumentNullException(nameof(fCommunications));
            }

            // Copy, delete and cut share one helper and differ only in the command identifier
            // string passed at this point.
            return ExecuteCopyOrCutFCommunication(commandProcessor, commandTarget, "Common.Copy", fCommunications);
        }

        /// <summary>
        /// Execution the delete command
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="commandTarget">the supposed parent of the pasted objects</param>
        /// <param name="fCommunications"></param>
        /// <returns>The result from executing the CommandProcessor</returns>
        public static CommandResult ExecuteDeleteFCommunication(ICommandProcessor commandProcessor, ICommandTarget commandTarget, params IBrowsable[] fCommunications)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (commandTarget == null)
            {
                throw new ArgumentNullException(nameof(commandTarget));
            }

            if (fCommunications == null)
            {
                throw new ArgumentNullException(nameof(fCommunications));
            }

            // This follows the same path as copy and cut. Unlike ExecuteDeleteCommunication, it
            // takes browsable selections plus a target and returns only the CommandResult.
            return ExecuteCopyOrCutFCommunication(commandProcessor, commandTarget, "Common.Delete", fCommunications);
        }

        /// <summary>
        /// Execution the cut command
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="commandTarget">the supposed parent of the pasted objects</param>
        /// <param name="fCommunications"></param>
        /// <returns>The result from executing the CommandProcessor</returns>
        public static CommandResult ExecuteCutFCommunication(ICommandProcessor commandProcessor, ICommandTarget commandTarget, params IBrowsable[] fCommunications)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (commandTarget == null)
            {
                throw new ArgumentNullException(nameof(commandTarget));
            }

            if (fCommunications == null)
            {
                throw new ArgumentNullException(nameof(fCommunications));
            }

            return ExecuteCopyOrCutFCommunication(commandProcessor, commandTarget, "Common.Cut", fCommunications);
        }

        /// <summary>
        /// Execution the paste command
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="commandTarget">the supposed parent of the pasted objects</param>
        /// <param name="selectedBrowsables"></param>
        /// <returns>The result from executing the CommandProcessor</returns>
        public static CommandResult ExecutePasteFCommunication(ICommandProcessor commandProcessor, ICommandTarget commandTarget, params IBrowsable[] selectedBrowsables)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (selectedBrowsables == null)
            {
                throw new ArgumentNullException(nameof(selectedBrowsables));
            }

            // The selection is copied into a new List<object> and given an empty argument
            // collection; commandTarget is forwarded as given, since only the processor and the
            // selection are checked above.
            ICommand command =
                commandProcessor.CreateCommand(
                    "Common.Paste", new List<object>(selectedBrowsables), new NameObjectCollection(),
                    commandTarget);

            // Only the CommandResult is returned, so callers do not get the executed command
            // object back.
            return commandProcessor.Execute(command).CommandResult;
        }

        /// <summary>
        /// Executes create new guid in FCommunication
        /// </summary>
        /// <param name="commandProcessor"></param>
        /// <param name="communication"></param>
        /// <returns>the executed command</returns>
        public static ICommand ExecuteCreateNewGuid(ICommandProcessor commandProcessor, IFCommunication communication)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (communication == null)
            {
                throw new ArgumentNullException(nameof(communication));
            }

            // Uses the same FCpu and Communication argument pair as the delete command and the
            // property-change helper.
            ICommand command = commandProcessor.CreateCommand("S7FP.Communication.CreateNewGuid");
            command.Arguments.Add("FCpu", communication.FCpu);
            command.Arguments.Add("Communication", communication);

            return commandProcessor.Execute(command);
        }

        public static void GenerateNewUuid(ICommandProcessor commandProcessor, IEnumerable<IBrowsable> fCommunications)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (fCommunications == null)
            {
                throw new ArgumentNullException(nameof(fCommunications));
            }

            // Each communication gets its own command holding a single-element object list, and
            // the commands run in sequence. An empty sequence executes nothing, results are
            // discarded, and an exception from one execution stops the remaining items.
            foreach (var uc in fCommunications)
            {
                ICommand command = commandProcessor.CreateCommand(
                        "S7FP.GenerateNewUuid",
                        new List<IBrowsable> { uc },
                        new NameObjectCollection());

                commandProcessor.Execute(command);
            }
        }

        public static ICommand ExecuteFCommunicationChangeName(ICommandProcessor commandProcessor, IFCommunication communication, string name)
        {
            // The change wrappers have no checks of their own; a null processor or communication
            // is rejected inside ExecuteFCommunicationChangeProperty.
            return ExecuteFCommunicationChangeProperty(commandProcessor, communication, "S7FP.Communication.ChangeName", "CommunicationName", name);
        }

        public static ICommand ExecuteFCommunicationChangeTimeout(ICommandProcessor commandProcessor, IFCommunication communication, int timeout)
        {
            return ExecuteFCommunicationChangeProperty(commandProcessor, communication, "S7FP.Communication.ChangeTimeout", "CommunicationTimeout", timeout);
        }

        public static ICommand ExecuteFCommunicationChangeGuid(ICommandProcessor commandProcessor, IFCommunication communication, Guid communicationGuid)
        {
            return ExecuteFCommunicationChangeProperty(commandProcessor, communication, "S7FP.Communication.ChangeGuid", "CommunicationGuid", communicationGuid);
        }

        public static ICommand ExecuteFCommunicationUdt(ICommandProcessor commandProcessor, IFCommunication communication, IUdt udt)
        {
            // The udt is checked here because only its Name is forwarded, and reading Name from
            // null would throw NullReferenceException before the helper's checks run.
            if (udt == null)
            {
                throw new ArgumentNullException(nameof(udt));
            }

            return ExecuteFCommunicationChangeProperty(commandProcessor, communication, "S7FP.Communication.ChangeUdt", "CommunicationUdtName", udt.Name);
        }

        public static ICommand ExecuteFCommunicationChangeDirection(ICommandProcessor commandProcessor, IFCommunication communication, Direction communicationDirection)
        {
            return ExecuteFCommunicationChangeProperty(commandProcessor, communication, "S7FP.Communication.ChangeDirection", "CommunicationDirection", communicationDirection);
        }

        private static CommandResult ExecuteCopyOrCutFCommunication(
            ICommandProcessor commandProcessor,
            ICommandTarget commandTarget,
            string commandId,
            params IBrowsable[] fCommunications)
        {
            // The params array is passed straight in as the command objects, not copied into a
            // list here as the paste method does, together with an empty argument collection and
            // the target.
            ICommand command = commandProcessor.CreateCommand(commandId, fCommunications, new NameObjectCollection(), commandTarget);

            return commandProcessor.Execute(command).CommandResult;
        }

        /// <summary>
        /// Generic so that string, int, Guid and Direction values share one path; the value is
        /// stored under commandArgumentName next to the FCpu and Communication arguments.
        /// </summary>
        private static ICommand ExecuteFCommunicationChangeProperty<T>(ICommandProcessor commandProcessor, IFCommunication communication, string commandName, string commandArgumentName, T value)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException(nameof(commandProcessor));
            }

            if (communication == null)
            {
                throw new ArgumentNullException(nameof(communication));
            }

            ICommand command = commandProcessor.CreateCommand(commandName);
            command.Arguments.Add("FCpu", communication.FCpu);
            command.Arguments.Add("Communication", communication);
            // For example, ExecuteFCommunicationChangeTimeout with 500 adds CommunicationTimeout =
            // 500 as the third argument, after FCpu and Communication.
            command.Arguments.Add(commandArgumentName, value);

            // Returns what Execute yields as an ICommand, the same shape as
            // ExecuteDeleteCommunication and ExecuteCreateNewGuid.
            return commandProcessor.Execute(command);
        }
    }
}
