// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IChangeNodeFactory, as the PLC languages name it:
// makes the position in a PL tree for a row and column of its text.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IChangeNodeFactory
    {
        IChangeNode Create(IChangeNodeRC position);
    }
}
