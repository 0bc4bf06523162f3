// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLITree, as the PLC languages name it: the tree of nodes a text view shows.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLITree
    {
    }
}
