using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using FeedbackService = Siemens.Automation.CommonServices.FeedbackService;

namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
    /// <summary>
    /// Handling of info and error messages
    /// </summary>
    internal interface IDeviceFeedbackHelper
    {
        /// <summary>
        /// Logs a feedback message to the message category list .
        /// </summary>
        /// <param name="feedbackService">Feedback service instance.</param>
        /// <param name="messageId">Message id of the message to be logged.</param>
        /// <param name="messageNumber">Message number of the message to be logged.</param>
        /// <param name="additionalContent">that is appended to message text</param>
        void LogListMessage(IFeedbackService feedbackService, string messageId, int messageNumber, object additionalContent = null);

        /// <summary>
        /// Logs a feedback message with dialog box component.
        /// </summary>
        /// <param name="feedbackService">Feedback service instance.</param>
        /// <param name="messageId">Message id of the message to be logged.</param>
        /// <param name="title">Title that is shown in the dialog box.</param>
        /// <param name="content">Content of the dialog box.</param>
        /// <returns>Returns the confirmation result of the dialog box.</returns>
        FeedbackService.ConfirmationResult LogDialogBoxMessage(IFeedbackService feedbackService, string messageId, MultiLanguageString title, MultiLanguageString[] content);
    }
}
