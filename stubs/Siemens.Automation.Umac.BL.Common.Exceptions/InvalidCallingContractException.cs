// Stand-in for the host framework: the exception of the user management when its caller breaks the calling contract
// (e.g. calls from a context that may not).
namespace Siemens.Automation.Umac.BL.Common.Exceptions
{
    public class InvalidCallingContractException : System.Exception
    {
        public InvalidCallingContractException()
        {
        }

        public InvalidCallingContractException(string message)
            : base(message)
        {
        }
    }
}
