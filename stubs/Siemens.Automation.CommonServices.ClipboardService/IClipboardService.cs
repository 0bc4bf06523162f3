// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IClipboardService:
// the program's clipboard.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardService
    {
        IFormatterCache ClipboardData { get; }

        void SetClipboardData(IFormatterCache data);

        /// <summary>The target that takes drag, drop and paste where no other target does.</summary>
        IClipboardTarget DefaultClipboardTarget { get; }
    }
}
