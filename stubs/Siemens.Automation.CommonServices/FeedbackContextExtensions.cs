// Stand-in for the host framework: the short form of IFeedbackContext.Log, for a message without parameters.
namespace Siemens.Automation.CommonServices
{
    public static class FeedbackContextExtensions
    {
        /// <summary>Logs the message of the feedback service, without parameters, the way the display strategy says.</summary>
        public static IMessageCell Log(this IFeedbackContext feedbackContext, string feedbackServiceId, string messageId, DisplayStrategy displayStrategy)
        {
            return feedbackContext.Log(feedbackServiceId, messageId, displayStrategy, new MessageCellParameters());
        }
    }
}
