// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLIObject, as the PLC languages name it:
// the base of the objects of a PL tree (its nodes derive from it); the tree display of the PLC languages leaves its properties out.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLIObject
    {
    }
}
