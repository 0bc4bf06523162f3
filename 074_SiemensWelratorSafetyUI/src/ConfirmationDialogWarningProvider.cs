namespace Siemens.Welrator.Safety.UI
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;

    /// <summary>
    /// ConfirmationWarning for the ConfirmationDialog service
    /// </summary>
    internal class ConfirmationDialogWarningProvider : WarningProvider
    {
        /// <summary>
        /// Initiates a new instance of ConfirmationDialogWarningProvider
        /// </summary>
        /// <param name="feedbackService"><see cref="IFeedbackService"/></param>
        /// <param name="warningCaption">caption for the warning dialog</param>
        /// <param name="feedbackServiceId"><see cref="CommonServices"/></param>
        /// <param name="msgId"><see cref="CommonServices"/></param>
        /// <param name="dialogTitle">for a warning dialog</param>
        public ConfirmationDialogWarningProvider(IFeedbackService feedbackService, MultiLanguageString warningCaption, string feedbackServiceId, string msgId, string dialogTitle) 
            : base(feedbackService, warningCaption, feedbackServiceId, msgId)
        {
            // The dialog title is kept apart from the caption passed to the base class and is sent
            // as a message parameter.
            this.m_DialogTilte = dialogTitle;
        }

        /// <inheritdoc/>
        public override bool Confirmed
        {
            // Each read of Confirmed shows the dialog again, so read it once and keep the result.
            get
            {
                return this.ConfirmationResultYes(new MessageCellParameters(null, this.m_DialogTilte));
            }
        }

        /// <summary>
        /// Dialog title
        /// </summary>
        readonly string m_DialogTilte;
    }
}
