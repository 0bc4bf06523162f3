// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.ClipboardUtility.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public class ClipboardUtility
    {
    }
}
