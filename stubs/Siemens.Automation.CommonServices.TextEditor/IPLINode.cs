// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLINode, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLINode
    {
    }
}
