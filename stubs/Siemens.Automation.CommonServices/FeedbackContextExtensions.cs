// Stand-in for the host framework: the short forms of IFeedbackContext.Log, for a message without parameters, for one
// nested under a parent message and for one named by its resource and text token.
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

        /// <summary>Logs the message of the text token in the named resource, the way the display strategy says.</summary>
        public static IMessageCell Log(this IFeedbackContext feedbackContext, string resourceBaseName, string textTokenName, DisplayStrategy displayStrategy,
            MessageCellParameters parameters)
        {
            return feedbackContext.Log(resourceBaseName, textTokenName, displayStrategy, parameters, null, null);
        }

        /// <summary>Logs the text as a message of no particular origin.</summary>
        public static IMessageCell LogDirect(this IFeedbackContext feedbackContext, MessageClass type, int serviceNumber, int feedbackNumber,
            Siemens.Automation.Basics.MultiLanguageString coreText, Siemens.Automation.Basics.MultiLanguageString detailedText, bool detailedTextContainsCoreinfo)
        {
            return feedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, detailedTextContainsCoreinfo, null);
        }

        /// <summary>Logs the text and its detail as a message of no particular origin.</summary>
        public static IMessageCell LogDirect(this IFeedbackContext feedbackContext, MessageClass type, int serviceNumber, int feedbackNumber,
            Siemens.Automation.Basics.MultiLanguageString coreText, Siemens.Automation.Basics.MultiLanguageString detailedText)
        {
            return feedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText, false, null);
        }

        /// <summary>Logs the text, without detail, as a message of no particular origin.</summary>
        public static IMessageCell LogDirect(this IFeedbackContext feedbackContext, MessageClass type, int serviceNumber, int feedbackNumber,
            Siemens.Automation.Basics.MultiLanguageString coreText)
        {
            return feedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, null, false, null);
        }

        /// <summary>Shows the message logged, the way the context decides.</summary>
        public static void FlushDelayed(this IFeedbackContext feedbackContext, IMessageCell messageCell)
        {
            feedbackContext.FlushDelayed(messageCell, DisplayStrategy.Automatic);
        }
    }
}
