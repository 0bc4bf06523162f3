// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support interface IExportAsDocumentSupport, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support
{
    public interface IExportAsDocumentSupport
    {
    }
}
