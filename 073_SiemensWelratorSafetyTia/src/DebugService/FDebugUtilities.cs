using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    /// <summary>
    /// Makes the messages of the fail-safe debug service from their message ids, through the
    /// feedback service.
    /// </summary>
    internal class FDebugUtilities : IFDebugUtilities
    {
        private readonly IFeedbackService m_FeedbackService;

        internal FDebugUtilities(IFeedbackService feedbackService)
        {
            if (feedbackService == null)
                throw new ArgumentNullException(nameof(feedbackService));

            m_FeedbackService = feedbackService;
        }

        /// <summary>
        /// Card readers and life lists give no access to a running safety program, so a debug
        /// function on them gets this warning.
        /// </summary>
        public IMessageCell LogWarningIfLifelistOrCardreaderConnection(bool showMessageBox)
        {
            return LogMessageCellFromMessageId(F_Strings.DebugWarnFunctionForCardLifelistNotPossible, null, showMessageBox);
        }

        /// <summary>
        /// With showMessage the message is logged and shown in a message box; without it the
        /// message cell is only made, for the caller to hand on or compare.
        /// </summary>
        public IMessageCell LogMessageCellFromMessageId(string messageId, string[] cellParams, bool showMessage, string serviceId = "FeedbackFDebugService")
        {
            var parameters = new MessageCellParameters(null, (object[])cellParams ?? new object[0]);
            if (showMessage)
            {
                return m_FeedbackService.DefaultContext.Log(serviceId, messageId, DisplayStrategy.MessageBox, parameters);
            }
            return m_FeedbackService.CreateMessageCell(serviceId, messageId, null, parameters);
        }
    }
}
