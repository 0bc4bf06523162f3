// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class InvalidWriteOperationException:
// a print content writer was asked to write something it cannot write.
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class InvalidWriteOperationException : System.InvalidOperationException
    {
        public InvalidWriteOperationException(string message)
            : base(message)
        {
        }
    }
}
