// Stands in for the host framework's result of executing a command.
namespace Siemens.Automation.CommonServices
{
    public class CommandResult
    {
        public CommandResult(CommandReturnCodes returnCode)
        {
            ReturnCode = returnCode;
        }

        public CommandReturnCodes ReturnCode { get; set; }
    }
}
