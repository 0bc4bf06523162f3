// Stands in for the host framework's Siemens.Automation.CommonServices.IFeedbackContext: where
// messages are shown, under a title.
using Siemens.Automation.Basics;

namespace Siemens.Automation.CommonServices
{
    public interface IFeedbackContext
    {
        MultiLanguageString TitleMultiLanguageString { get; set; }

        IMessageCell Log(string feedbackServiceId, string messageId, DisplayStrategy displayStrategy, MessageCellParameters parameters);
    }
}
