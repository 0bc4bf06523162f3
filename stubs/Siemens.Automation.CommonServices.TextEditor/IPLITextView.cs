// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLITextView, as the PLC languages name it: a text view over a PL tree.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLITextView
    {
    }
}
