// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IFormatter: a
// formatter that writes an object's data to the clipboard in one of its formats.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IFormatter
    {
    }
}
