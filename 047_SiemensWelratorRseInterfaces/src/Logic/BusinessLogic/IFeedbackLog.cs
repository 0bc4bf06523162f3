/*
 * Contract for logging by message ID, with each call returning an IMessageCell. LogGoto also takes
 * an RseSection, and the message parameter is optional.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public interface IFeedbackLog
    {
        IMessageCell Parent { get; set; }

        IFeedbackContext Context { get; }

        IMessageCell LogGoto(string messageId, RseSection rseSection, string sParameter4MessageId = "");

        IMessageCell Log(string messageId, string sParameter4MessageId = "");
    }
}
