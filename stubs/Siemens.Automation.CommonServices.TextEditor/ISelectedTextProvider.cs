// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface ISelectedTextProvider, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface ISelectedTextProvider
    {
        string SelectedText { get; }
    }
}
