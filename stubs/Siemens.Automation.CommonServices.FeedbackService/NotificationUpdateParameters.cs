// Stand-in for the host framework: Siemens.Automation.CommonServices.FeedbackService class NotificationUpdateParameters,
// what changes when a message already in a message list is updated: the message it is shown as and the texts filled
// into it.
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices.FeedbackService
{
    public class NotificationUpdateParameters
    {
        public string AlternateMessageName { get; set; }

        public MultiLanguageString[] CoreTextParams { get; set; }
    }
}
