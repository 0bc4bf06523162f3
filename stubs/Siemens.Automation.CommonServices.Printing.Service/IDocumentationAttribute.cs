// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Service interface
// IDocumentationAttribute: one named setting of a printout (e.g. the selected options), readable and writable.
namespace Siemens.Automation.CommonServices.Printing.Service
{
    public interface IDocumentationAttribute
    {
        object Value { get; set; }
    }
}
