// Stands in for the host framework's Siemens.Automation.CommonServices.ClipboardService class GenericClipboardFormattable, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.ClipboardService
{
    public class GenericClipboardFormattable
    {
    }
}
