// Stand-in for the host framework: the short forms of IFeedbackContext.Log, for a message without parameters and for one
// nested under a parent message.
namespace Siemens.Automation.CommonServices
{
    public static class FeedbackContextExtensions
    {
        /// <summary>Logs the message of the feedback service, without parameters, the way the display strategy says.</summary>
        public static IMessageCell Log(this IFeedbackContext feedbackContext, string feedbackServiceId, string messageId, DisplayStrategy displayStrategy)
        {
            return feedbackContext.Log(feedbackServiceId, messageId, displayStrategy, new MessageCellParameters());
        }

        /// <summary>Logs the message nested under the parent message.</summary>
        public static IMessageCell Log(this IFeedbackContext feedbackContext, string feedbackServiceId, string messageId, DisplayStrategy displayStrategy,
            MessageCellParameters parameters, IMessageCell parent)
        {
            return feedbackContext.Log(feedbackServiceId, messageId, displayStrategy, parameters, null, parent);
        }
    }
}
