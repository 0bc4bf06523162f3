using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Wizard page that hosts the administrator setup view. It never raises IsValidChanged.
    /// </summary>
    internal class AdministratorSetUpWizardPage : SecurityWizardPageBase
    {
        private const string c_TitleResourceId = "SecurityWizardAdminSetupTitle";
        private const string c_HintResourceId = "SecurityWizardAdminSetupHint";
        private bool m_IsValid;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AdministratorSetUpWizardPage" /> class.
        /// </summary>
        /// <param name="plc">The plc.</param>
        /// <param name="workingContext">The working context.</param>
        /// <param name="deviceUserAccountBrowserGrid">The device user account browser grid.</param>
        /// <param name="fullAccessUserGridBrowsable">The full access user grid browsable.</param>
        /// <param name="administratorSetUpViewModel">The administrator set up view model.</param>
        /// <param name="position">The position of the page amongst the others.</param>
        internal AdministratorSetUpWizardPage(ICoreObject plc, IWorkingContext workingContext, Grid deviceUserAccountBrowserGrid, IDeviceFullAccessUserGridBrowsable fullAccessUserGridBrowsable, IAdministratorSetUpViewModel administratorSetUpViewModel, uint position)
            : base(c_TitleResourceId, c_HintResourceId, position)
        {
            // Validity is computed once, before the content control exists. It does not depend on
            // the view's state.
            m_IsValid = IsAdministratorSetUpWizardPageValid();
            m_ContentControl = new AdministratorSetUpWizardPageView(plc, workingContext, deviceUserAccountBrowserGrid, administratorSetUpViewModel, fullAccessUserGridBrowsable);
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether [is valid].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is valid]; otherwise, <c>false</c>.
        /// </value>
        public override bool IsValid
        {
            get { return m_IsValid; }
            // No caller in this class sets this, so the value stays at its constructor result.
            protected set { m_IsValid = value; }
        }

        #region Helpers

        /// <summary>
        /// Determines whether [is administrator set up wizard page valid].
        /// </summary>
        /// <returns></returns>
        private bool IsAdministratorSetUpWizardPageValid()
        {
            // Always true, so this page never blocks the wizard.
            return true;
        }

        #endregion
    }
}
