// Stands in for the host framework's result of executing a command.
namespace Siemens.Automation.CommonServices
{
    public class CommandResult
    {
        public CommandResult()
        {
        }

        public CommandResult(CommandReturnCodes returnCode)
        {
            ReturnCode = returnCode;
        }

        public CommandResult(CommandReturnCodes returnCode, object returnValue)
            : this(returnCode)
        {
            ReturnValue = returnValue;
        }

        public CommandResult(CommandReturnCodes returnCode, object returnValue = null, System.Exception exception = null)
            : this(returnCode, returnValue)
        {
            Exception = exception;
        }

        public CommandReturnCodes ReturnCode { get; set; }

        /// <summary>What the command gave (e.g. the object it created), or null.</summary>
        public object ReturnValue { get; set; }

        /// <summary>The exception the command ended with (null where it ended without one).</summary>
        public System.Exception Exception { get; set; }

        /// <summary>The feedback (messages) the command gave back, or null.</summary>
        public object ReturnFeedback { get; set; }
    }
}
