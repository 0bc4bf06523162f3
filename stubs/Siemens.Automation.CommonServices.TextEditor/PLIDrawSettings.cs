// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLIDrawSettings, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLIDrawSettings
    {
    }
}
