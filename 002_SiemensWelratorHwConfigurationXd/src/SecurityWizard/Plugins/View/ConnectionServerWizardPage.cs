using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Represents the user management connection server wizard page.
    /// </summary>
    internal class ConnectionServerWizardPage : SecurityWizardPageBase
    {
        /// <summary>
        /// Placed after the overview and user management pages, which both use position 4.
        /// </summary>
        private const int m_Position = 5;
        private bool m_IsValid;
        private const string c_GeneralConfigurationTitleResourceId = "UserManagementConnectionServerDisplayHeader";
        private const string c_GeneralConfigurationHintResourceId = "UserManagementHeaderText";

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionServerWizardPage"/> class.
        /// </summary>
        /// <param name="userManagementConnectionServerViewModel">The user management connection server view model.</param>
        /// <param name="connectionServerView">connectionServer user control.</param>
        internal ConnectionServerWizardPage(IConnectionServerViewModel userManagementConnectionServerViewModel, ConnectionToUmcServerView connectionServerView)
            : base(c_GeneralConfigurationTitleResourceId, c_GeneralConfigurationHintResourceId, m_Position)
        {
            // The view is created by the caller, but the page takes ownership and disposes it.
            m_ContentControl = connectionServerView;
            m_IsValid = true;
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
            protected set { m_IsValid = value; }
        }
    }
}
