// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content interface IDocumentationContentExtractor, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public interface IDocumentationContentExtractor
    {
    }
}
