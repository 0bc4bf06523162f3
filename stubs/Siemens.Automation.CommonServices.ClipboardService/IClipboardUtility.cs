// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IClipboardUtility.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardUtility
    {
        IFormatterCache FormatterCache { get; }
    }
}
