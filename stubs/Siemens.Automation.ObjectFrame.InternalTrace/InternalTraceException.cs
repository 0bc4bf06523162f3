// Stands in for the host framework's Siemens.Automation.ObjectFrame.InternalTrace class InternalTraceException, as the S7-1500
// trace names it: an internal error, with its message.
namespace Siemens.Automation.ObjectFrame.InternalTrace
{
    public class InternalTraceException : System.Exception
    {
        public InternalTraceException(string message)
            : base(message)
        {
        }
    }
}
