// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Service interface
// IDocumentationEventLogger: where a printing client reports what it could not put into the document.
namespace Siemens.Automation.CommonServices.Printing.Service
{
    public interface IDocumentationEventLogger
    {
        void LogWarning(string text);
    }
}
