// Stand-in for the host framework: Siemens.Automation.CommonServices.Printing.Client interface IDocumentationOptionProvider,
// the service a printed view gives to say which print options it supports; views that give none print with the defaults.
namespace Siemens.Automation.CommonServices.Printing.Client
{
    public interface IDocumentationOptionProvider
    {
    }
}
