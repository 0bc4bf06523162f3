// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Content class DocObjectDescriptor.
namespace Siemens.Automation.CommonServices.Printing.Content
{
    public class DocObjectDescriptor
    {
    }
}
