namespace Siemens.Welrator.Safety.UI
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using FeedbackService = global::Siemens.Automation.CommonServices.FeedbackService;

    /// <summary>
    /// WarningProvider for some kind of warnings
    /// </summary>
    internal abstract class WarningProvider : IWarningProvider
    {
        /// <summary>
        /// Initiates a new instance of WarningProvider
        /// </summary>
        /// <param name="feedbackService"><see cref="IFeedbackService"/></param>
        /// <param name="warningCaption">caption for a warning dialog</param>
        /// <param name="feedbackServiceId"><see cref="CommonServices"/></param>
        /// <param name="msgId"><see cref="CommonServices"/></param>
        internal WarningProvider(IFeedbackService feedbackService, MultiLanguageString warningCaption, string feedbackServiceId, string msgId)
        {
            // The caption is held here and only pushed onto the feedback service's shared default
            // context when a confirmation is asked, not at construction.
            this.m_FeedbackService = feedbackService;
            this.m_WarningCaption = warningCaption;
            this.m_FeedbackServiceId = feedbackServiceId;
            this.m_MsgId = msgId;
        }

        /// <summary>
        /// indicator for the affirmative button on a warning dialog
        /// </summary>
        public abstract bool Confirmed { get; }

        /// <summary>
        /// add caption to a <see cref="IMessageCell"/>
        /// </summary>
        /// <param name="parameters"><see cref="MessageCellParameters"/></param>
        /// <returns>an indicator for the affirmative button on a warning dialog</returns>
        protected bool ConfirmationResultYes(MessageCellParameters parameters)
        {
            // The caption is set on the shared default context just before logging so this dialog
            // shows this provider's caption; it stays on the context afterwards.
            this.m_FeedbackService.DefaultContext.TitleMultiLanguageString = this.m_WarningCaption;
            // Only an explicit Yes counts as confirmed; any other result, including a closed
            // dialog, reads as false.
            return this.m_FeedbackService
                .DefaultContext
                .Log(this.m_FeedbackServiceId, this.m_MsgId, DisplayStrategy.AlertPanel, parameters)
                .ConfirmationResult == FeedbackService.ConfirmationResult.Yes;
        }

        /// <summary>
        /// FeedbackService, calls an existing warning service
        /// </summary>
        private readonly IFeedbackService m_FeedbackService;
        /// <summary>
        /// Caption for a warning dialog
        /// </summary>
        private readonly MultiLanguageString m_WarningCaption;
        /// <summary>
        /// Id of the FeedbackService
        /// </summary>
        private readonly string m_FeedbackServiceId;
        /// <summary>
        /// Id of the message
        /// </summary>
        private readonly string m_MsgId;
    }
}
