// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService enum MouseButton: the button a drag is done with.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public enum MouseButton
    {
        Left,
        Right
    }
}
