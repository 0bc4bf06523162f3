namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry.Interfaces
{
    /// <summary>
    /// Interface for the security wizard button events.
    /// </summary>
    internal interface ISecurityWizardButtonEventSource
    {
        /// <summary>
        /// Logs the event for clicking the start button.
        /// </summary>
        void SecurityWizardStartButtonClicked();

        /// <summary>
        /// Logs the event for clicking the finish button.
        /// </summary>
        void SecurityWizardFinishButtonClicked();

        /// <summary>
        /// Logs the event for clicking the cancel button.
        /// </summary>
        void SecurityWizardCancelButtonClicked();

        /// <summary>
        /// Logs the event for clicking the do not show button.
        /// </summary>
        void SecurityWizardDoNotShowButtonClicked();
    }
}
