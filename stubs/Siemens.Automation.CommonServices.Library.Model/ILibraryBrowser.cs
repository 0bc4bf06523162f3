// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Model interface ILibraryBrowser, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Model
{
    public interface ILibraryBrowser
    {
    }
}
