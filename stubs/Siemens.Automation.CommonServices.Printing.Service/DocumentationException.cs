// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Service exception DocumentationException:
// thrown where a documentation attribute refuses a value (sealed, or of another type).
namespace Siemens.Automation.CommonServices.Printing.Service
{
    public class DocumentationException : System.Exception
    {
        public DocumentationException(string message) : base(message)
        {
        }
    }
}
