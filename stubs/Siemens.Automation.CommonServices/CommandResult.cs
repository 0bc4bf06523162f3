// Stands in for the host framework's Siemens.Automation.CommonServices.CommandResult: how a command ended.
namespace Siemens.Automation.CommonServices
{
    public class CommandResult
    {
        public CommandResult(CommandReturnCodes returnCode)
        {
            ReturnCode = returnCode;
        }

        public CommandReturnCodes ReturnCode { get; }
    }
}
