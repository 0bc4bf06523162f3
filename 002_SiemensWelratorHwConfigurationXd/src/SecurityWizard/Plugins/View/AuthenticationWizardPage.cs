using System.Windows.Forms;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using AutomationBasics = Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Provides subclasses of clses SecurityWizard.Plugins.Base.SecurityWizardPageBase
    /// </summary>
    internal class AuthenticationWizardPage : SecurityWizardPageBase
    {
        /// <summary>
        /// Starts false and becomes true only after the content control is built in the
        /// constructor; nothing else in this class changes it.
        /// </summary>
        private bool m_IsValid = false;
        private const string c_GeneralConfigurationTitleResourceId = "EvtaLinuthenticationDisplayHeader";
        private const string c_GeneralConfigurationHintResourceId = "PLCAccessProtectionDisplayText";

        #region Construction and Finalization
        /// <summary>
        /// Creates an new instance of class AuthenticationWizardPage.
        /// </summary>
        internal AuthenticationWizardPage(IAnonymousUserAuthenticationViewModel evtaLinuthenticationViewModel,Siemens.Automation.ObjectFrame.ICoreObject plc, uint position)
            : base(c_GeneralConfigurationTitleResourceId, c_GeneralConfigurationHintResourceId, position)
        {
            // The page content is built here; the view model and plc go straight to the page,
            // which uses the plc to subscribe to notifications.
            m_ContentControl = new AuthenticationPage(evtaLinuthenticationViewModel, plc);
            m_IsValid = true;
        }
        #endregion Construction and Finalization

        #region Public Properties
        /// <summary>
        /// Returns if the page is valid. This TRUE for this page.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return m_IsValid;
            }

            // Setting this raises no IsValidChanged, so a change made through it is not announced.
            protected set
            {
                m_IsValid = value;
            }
        }
        #endregion Public Properties
    }
}
