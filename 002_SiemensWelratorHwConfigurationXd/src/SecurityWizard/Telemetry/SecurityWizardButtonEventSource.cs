using System;
using System.Diagnostics.Tracing;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Telemetry
{
    /// <summary>
    /// This event source class provides methods for the Telemetry data
    /// </summary>
    [EventSource(Name = c_EventSourceName)]
    internal sealed class SecurityWizardButtonEventSource : EventSource, ISecurityWizardButtonEventSource
    {
        /// <summary>
        /// Initializes an instance of the <see cref="SecurityWizardButtonEventSource"/> class
        /// </summary>
        public SecurityWizardButtonEventSource() : base()
        {
        }

        #region Eventsource EventNames

        /// <summary>
        /// Listeners and trace tools enable this provider by this name. Renaming it stops existing
        /// sessions from receiving these events.
        /// </summary>
        private const string c_EventSourceName = "Siemens-Simatic-HwConfiguration-XddBusinessLogic-SecurityWizard-SecurityWizardButton";

        #endregion

        #region Singleton implementation

        /// <summary>
        /// Gets the Singleton instance of the <see cref="SecurityWizardButtonEventSource"/> class
        /// </summary>
        public static ISecurityWizardButtonEventSource Logger => SingletonLogger.Value;

        /// <summary>
        /// Singleton implementation as suggested in the documentation
        /// </summary>
        private static readonly Lazy<ISecurityWizardButtonEventSource> SingletonLogger =
            new Lazy<ISecurityWizardButtonEventSource>(() => new SecurityWizardButtonEventSource());
        #endregion

        #region Telemetry Event Source Methods        

        /// <summary>
        /// Method to log the Security wizard start button clicked details from PVC
        /// </summary>
        [Event(1, Level = EventLevel.Informational, Message = "Security Wizard Start button is clicked")]
        public void SecurityWizardStartButtonClicked()
        {
            // IsEnabled skips the write when no session listens. The id passed to WriteEvent must
            // equal the id in the Event attribute, or EventSource reports a mismatch.
            if (IsEnabled())
                WriteEvent(eventId: 1);
        }

        /// <summary>
        /// Method to log the Security Wizard Finish button is clicked details
        /// </summary>
        [Event(2, Level = EventLevel.Informational, Message = "Security Wizard Finish button is clicked")]
        public void SecurityWizardFinishButtonClicked()
        {
            // Same pattern as event 1, with id 2.
            if (IsEnabled())
                WriteEvent(eventId: 2);
        }

        /// <summary>
        /// Method to log the Security Wizard Cancel button is clicked details
        /// </summary>
        [Event(3, Level = EventLevel.Informational, Message = "Security Wizard Cancel button is clicked")]
        public void SecurityWizardCancelButtonClicked()
        {
            if (IsEnabled())
                WriteEvent(eventId: 3);
        }

        /// <summary>
        /// Method to log the Security Wizard Donot show button is clicked details
        /// </summary>
        [Event(4, Level = EventLevel.Informational, Message = "Security Wizard Do not show button is clicked")]
        public void SecurityWizardDoNotShowButtonClicked()
        {
            if (IsEnabled())
                WriteEvent(eventId: 4);
        }
        #endregion
    }
}
