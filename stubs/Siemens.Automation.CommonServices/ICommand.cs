// Stands in for the host framework's Siemens.Automation.CommonServices.ICommand.
namespace Siemens.Automation.CommonServices
{
    public interface ICommand
    {
        CommandResult CommandResult { get; set; }
        object ContextObject { get; set; }
        string CommandID { get; set; }
        Siemens.Automation.Basics.NameObjectCollection Arguments { get; set; }
        System.Collections.IList CommandObjects { get; set; }
        /// <summary>The target the command is meant for, or null.</summary>
        ICommandTarget CommandTarget { get; set; }
        ICommandInfo CommandInfo { get; set; }
        /// <summary>The working context the command runs in.</summary>
        Siemens.Automation.Basics.IWorkingContext WorkingContext { get; set; }
    }
}
