// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class PLLogicBase, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public class PLLogicBase
    {
    }
}
