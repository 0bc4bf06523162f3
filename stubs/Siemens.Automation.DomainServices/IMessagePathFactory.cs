// Stands in for the host framework's Siemens.Automation.DomainServices interface IMessagePathFactory, as the PLC languages name it.
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
namespace Siemens.Automation.DomainServices
{
    public interface IMessagePathFactory
    {
        DisplayStrategy DisplayStrategy { get; }
        IMessageCell GetMessageCell(IBrowsable messageObject, string group);
        IMessageCell GetMessageCell(IBrowsable messageObject);
        Siemens.Automation.CommonServices.IFeedbackContext FeedbackContext { get; }
    }
}
