// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Accessibility class AbstractEditorIndicatorAreaAccObj, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor.Accessibility
{
    public class AbstractEditorIndicatorAreaAccObj
    {
    }
}
