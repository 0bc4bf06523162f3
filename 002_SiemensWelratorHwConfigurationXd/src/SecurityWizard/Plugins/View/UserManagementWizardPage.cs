using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Represents the user management configuration wizard page.
    /// </summary>
    internal class UserManagementWizardPage : SecurityWizardPageBase
    {
        /// <summary>
        /// Shares position 4 with the overview page. The base class warns that equal positions fail
        /// on synchronization.
        /// </summary>
        private const int m_Position = 4;
        private bool m_IsValid;
        private const string c_UserMangementConfigurationTitleResourceId = "UserMangmentConfigurationDisplayHeader";
        private const string c_UserMangementConfigurationHintResourceId = "UserManagementDisplayLableText";

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementWizardPage"/> class.
        /// </summary>
        /// <param name="userMangementConfigurationViewModel">The user mangement configuration view model.</param>
        internal UserManagementWizardPage(IUserManagementViewModel userMangementConfigurationViewModel, UserManagmentView userManagmentView)
            : base(c_UserMangementConfigurationTitleResourceId, c_UserMangementConfigurationHintResourceId, m_Position)
        {
            // The supplied view becomes owned by this page and is disposed with it. The view model
            // parameter is not used.
            m_ContentControl = userManagmentView;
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
