// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandProcessor.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandProcessor
    {
        ICommand CreateCommand(string commandId);
        ICommand CreateCommand(string commandId, object commandObjects);
        ICommand CreateCommand(string commandId, object commandObjects, Siemens.Automation.Basics.NameObjectCollection arguments);
        ICommand CreateCommand(string commandId, object commandObjects, Siemens.Automation.Basics.NameObjectCollection arguments, ICommandTarget commandTarget);
        ICommandExecutionResult Execute(ICommand command);
        ICommandProcessorResult Execute(ICommand command, CommandProcessingStrategy strategy);
        /// <summary>Asks the command's targets for its UI state; gives the command as they updated it.</summary>
        ICommand UpdateUI(ICommandUIUpdate updateUi, ICommand command);
        bool IsCommandBeingExecuted { get; }

        /// <summary>What is known of the command's id (its routing to its targets); empty for an unknown one.</summary>
        ICommandInfo[] FindCommandInfo(ICommand command);
        /// <summary>Raised before a command runs (the root command of the run in the arguments).</summary>
        event System.EventHandler<CommandCancelEventArgs> Executing;
        /// <summary>Raised after a command ran.</summary>
        event System.EventHandler<CommandCancelEventArgs> Executed;
    }
}
