// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.View enum AdjustTo: what an overlay's
// height follows.
namespace Siemens.Automation.CommonServices.TextEditor.View
{
    public enum AdjustTo
    {
        None,
        ContentHeight
    }
}
