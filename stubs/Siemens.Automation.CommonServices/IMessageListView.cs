// Stands in for the host framework's Siemens.Automation.CommonServices interface IMessageListView, as the PLC languages name it: a view that shows a feedback context's message list.
namespace Siemens.Automation.CommonServices
{
    public interface IMessageListView
    {
    }
}
