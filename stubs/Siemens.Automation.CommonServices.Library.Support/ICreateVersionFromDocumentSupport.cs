// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support interface ICreateVersionFromDocumentSupport,
// as the PLC languages name it: what creates a type version from an imported document.
namespace Siemens.Automation.CommonServices.Library.Support
{
    public interface ICreateVersionFromDocumentSupport
    {
    }
}
