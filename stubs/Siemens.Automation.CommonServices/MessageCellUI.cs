// Stands in for the host framework's Siemens.Automation.CommonServices class MessageCellUI: the base of the UI parts
// of a feedback message cell (the data a message shows beside its text).
namespace Siemens.Automation.CommonServices
{
    public abstract class MessageCellUI
    {
    }
}
