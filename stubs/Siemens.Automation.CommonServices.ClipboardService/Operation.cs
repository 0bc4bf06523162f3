// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService enum Operation, as the PLC languages name it:
// how the clipboard content was taken from its source.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public enum Operation
    {
        Copy,
        Cut,
        Move
    }
}
