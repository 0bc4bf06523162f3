// Stands in for the host framework's Siemens.Automation.DomainServices interface ILoadMessageCategoryLine, as the PLC languages name it: a load message that heads a category of messages.
namespace Siemens.Automation.DomainServices
{
    public interface ILoadMessageCategoryLine : ILoadMessage
    {
    }
}
