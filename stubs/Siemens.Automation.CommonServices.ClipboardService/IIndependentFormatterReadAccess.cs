// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IIndependentFormatterReadAccess:
// read access to the objects a clipboard formatter holds.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IIndependentFormatterReadAccess
    {
    }
}
