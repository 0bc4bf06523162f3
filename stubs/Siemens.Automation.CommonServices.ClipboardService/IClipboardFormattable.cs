// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IClipboardFormattable, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardFormattable
    {
    }
}
