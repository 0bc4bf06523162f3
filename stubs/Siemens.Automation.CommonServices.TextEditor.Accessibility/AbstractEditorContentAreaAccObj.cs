// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Accessibility class AbstractEditorContentAreaAccObj, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor.Accessibility
{
    public class AbstractEditorContentAreaAccObj
    {
    }
}
