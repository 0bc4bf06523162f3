// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class SelectionHandling, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class SelectionHandling
    {
    }
}
