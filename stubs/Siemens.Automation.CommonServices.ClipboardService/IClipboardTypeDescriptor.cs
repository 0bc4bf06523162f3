// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService interface IClipboardTypeDescriptor, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public interface IClipboardTypeDescriptor
    {
    }
}
