using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Openness.State;
using Siemens.Automation.Umac.BL.AccessControl.Authorization;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.Welrator.Safety.Tia.AccessControl.UMAC
{
    /// <summary>
    /// Provides a service for showing ui messages to the user. <see cref="ISafetyUmacFeedback"/>
    /// </summary>
    class SafetyUmacFeedbackService : ISafetyUmacFeedback
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyUmacFeedbackService"/> class.
        /// </summary>
        /// <param name="feedbackService"></param>
        /// <param name="feedbackMessageFactory"></param>
        /// <param name="opennessEngineeringstate"></param>
        internal SafetyUmacFeedbackService(IFeedbackService feedbackService,
            IFeedbackMessageFactory feedbackMessageFactory, IEngineeringState opennessEngineeringstate)
        {
            // All three dependencies are required; a null argument throws at construction.
            this.m_FeedbackService = feedbackService ?? throw new ArgumentNullException(nameof(feedbackService));
            this.m_FeedbackMessageFactory = feedbackMessageFactory ?? throw new ArgumentNullException(nameof(feedbackMessageFactory));
            this.m_OpennessEngineeringstate = opennessEngineeringstate ?? throw new ArgumentNullException(nameof(opennessEngineeringstate));
        }

        /// <summary>
        /// Puts the message box to the Windows messages queue for display with the localized text from UMAC resource file
        /// saying that the user has no safety right
        /// </summary>
        public void ShowSafetyFunctionRightMissingMessageBox()
        {
            // The access-denied text names the SAFETY_MODIFY_PLC_PROGRAM right as the missing one.
            FeedbackMessageDescription feedbackMessageDescription = this.m_FeedbackMessageFactory.CreateAccessDeniedFeedbackMessage(
                new string[] { "SAFETY_MODIFY_PLC_PROGRAM" });

            ShowMessageBox(feedbackMessageDescription.ServiceId, feedbackMessageDescription.MessageId, feedbackMessageDescription.GetMessageParameters());
        }

        private void ShowMessageBox(string serviceId, string messageId, MultilingualText[] messageParameters)
        {
            // A subcontext of the default context is used, so the display setting below applies
            // only to this message and is released when the using block ends.
            using (IFeedbackContext feedbackContext = this.m_FeedbackService.DefaultContext.CreateSubcontext())
            {
                // The message is still logged when no message box is shown.
                feedbackContext.SetShallDisplayMessageBox(IsDisplayOfMessageBoxRequired());
                feedbackContext.Log(serviceId, messageId, DisplayStrategy.Message, new MessageCellParameters(null, string.Empty, false, messageParameters));
            }
        }

        /// <summary>
        /// Under automation (external application mode) no message box is shown, so an automated
        /// run is not blocked waiting for a user.
        /// </summary>
        private bool IsDisplayOfMessageBoxRequired()
        {
            bool isAutomationMode = this.m_OpennessEngineeringstate.ExternalApplicationMode;
            return !isAutomationMode;
        }

        private readonly IFeedbackService m_FeedbackService;
        private readonly IFeedbackMessageFactory m_FeedbackMessageFactory;
        private readonly IEngineeringState m_OpennessEngineeringstate;
    }
}
