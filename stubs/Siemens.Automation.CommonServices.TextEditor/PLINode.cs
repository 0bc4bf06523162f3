// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLINode, as the PLC languages name it: a node of a PL tree.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLINode : IPLINode
    {
    }
}
