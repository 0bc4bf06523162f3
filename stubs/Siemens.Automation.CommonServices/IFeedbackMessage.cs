// Stands in for the host framework's Siemens.Automation.CommonServices interface IFeedbackMessage: a message cell that the
// feedback service logged as a message (not a bare cell).
namespace Siemens.Automation.CommonServices
{
    public interface IFeedbackMessage : IMessageCell
    {
    }
}
