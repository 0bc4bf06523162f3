// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IFormatterCache.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IFormatterCache
    {
    }
}
