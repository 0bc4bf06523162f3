// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandExecutionResult.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandExecutionResult
    {
        CommandResult CommandResult { get; }

        /// <summary>The arguments of the executed command, with what it put there (e.g. the object it made).</summary>
        Siemens.Automation.Basics.NameObjectCollection Arguments { get; }
    }
}
