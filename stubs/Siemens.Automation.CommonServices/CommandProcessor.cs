// Stands in for the host framework's command processor DLC ("Siemens.Automation.CommonServices.CommandProcessor"): it
// makes commands and runs a command on the target it was made for (the framework's routing of command ids to their
// registered targets is not here: a command made without a target is not handled).
using System;
using System.Collections;
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    /// <summary>
    /// Makes commands and runs each one at once on the target the command carries; a command with
    /// no target, or whose target is not responsible for it, gets a NotHandled result.
    /// CreateCommand keeps a list as given, copies any other non-string sequence, wraps a single
    /// object and fills in empty arguments. Attach sets the working context and Detach clears it.
    /// Handlers added to Executing and Executed are dropped.
    /// </summary>
    [DlcServiceId("Siemens.Automation.CommonServices.CommandProcessor")]
    public sealed class CommandProcessor : ICommandProcessor, IDlc
    {
        int m_Running;

        public ICommand CreateCommand(string commandId) => CreateCommand(commandId, null, null, null);

        public ICommand CreateCommand(string commandId, object commandObjects) => CreateCommand(commandId, commandObjects, null, null);

        public ICommand CreateCommand(string commandId, object commandObjects, NameObjectCollection arguments) => CreateCommand(commandId, commandObjects, arguments, null);

        public ICommand CreateCommand(string commandId, object commandObjects, NameObjectCollection arguments, ICommandTarget commandTarget)
        {
            return new Command(commandId)
            {
                CommandObjects = commandObjects as IList ?? (commandObjects is IEnumerable many && !(commandObjects is string) ? ListOf(many)
                    : commandObjects == null ? new ArrayList() : new ArrayList { commandObjects }),
                Arguments = arguments ?? new NameObjectCollection(),
                CommandTarget = commandTarget,
                WorkingContext = WorkingContext,
            };
        }

        static IList ListOf(IEnumerable items)
        {
            var list = new ArrayList();
            foreach (object item in items)
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>Runs the command on its target; its result is kept on the command, which is given back.</summary>
        public ICommandExecutionResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            m_Running++;
            try
            {
                command.CommandResult = command.CommandTarget != null && command.CommandTarget.IsResponsible(command)
                    ? command.CommandTarget.Execute(command)
                    : new CommandResult(CommandReturnCodes.NotHandled);
            }
            finally
            {
                m_Running--;
            }
            return (ICommandExecutionResult)command;
        }

        public ICommandProcessorResult Execute(ICommand command, CommandProcessingStrategy strategy) => throw new NotSupportedException("the start's command processor runs commands one by one");

        public ICommand UpdateUI(ICommandUIUpdate updateUi, ICommand command) => throw new NotSupportedException("the start has no command UI");

        public bool IsCommandBeingExecuted => m_Running > 0;

        public ICommandInfo[] FindCommandInfo(ICommand command) => new ICommandInfo[0];

        public event EventHandler<CommandCancelEventArgs> Executing
        {
            add { }
            remove { }
        }

        public event EventHandler<CommandCancelEventArgs> Executed
        {
            add { }
            remove { }
        }

        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            var clone = new CommandProcessor();
            clone.Attach(workingContext);
            return clone;
        }
    }
}
