// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService.IClipboardObject:
// an object on the clipboard.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardObject
    {
        object RealObject { get; }
    }
}
