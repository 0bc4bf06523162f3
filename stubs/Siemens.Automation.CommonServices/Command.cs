// Stands in for the host framework's command: a command with its id, its arguments and the objects it
// acts on, as the framework's command processor hands it to the targets.
namespace Siemens.Automation.CommonServices
{
    public class Command : ICommand, ICommandExecutionResult
    {
        public Command(string commandId)
        {
            CommandID = commandId;
        }

        public string CommandID { get; set; }

        public Siemens.Automation.Basics.NameObjectCollection Arguments { get; set; }

        public System.Collections.IList CommandObjects { get; set; }

        public CommandResult CommandResult { get; set; }

        public object ContextObject { get; set; }

        public ICommandTarget CommandTarget { get; set; }
        public ICommandInfo CommandInfo { get; set; }

        public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; set; }
    }
}
