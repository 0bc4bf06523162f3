// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IClipboardService:
// the program's clipboard.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardService
    {
        IFormatterCache ClipboardData { get; }

        void SetClipboardData(IFormatterCache data);
    }
}
