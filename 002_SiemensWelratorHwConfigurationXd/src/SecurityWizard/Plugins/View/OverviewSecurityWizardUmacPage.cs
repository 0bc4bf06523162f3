using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// <see cref="ISecurityWizardPage"/> implementation for the overview page
    /// </summary>
    internal class OverviewSecurityWizardUmacPage : SecurityWizardPageBase
    {
        #region Private data fields
        /// <summary>
        /// Same position as UserManagementWizardPage. Per the Position rule on the base class,
        /// equal positions cause an exception on synchronization, so the two pages should not be
        /// used together.
        /// </summary>
        private const uint m_Position = 4;
        private bool m_IsValid;
        private const string m_TitleResourceId = "OverviewDisplayHeader";
        private const string m_HintResourceId = "OverviewHintText";
        #endregion
                
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OverviewSecurityWizardUmacPage" /> class.
        /// </summary>
        /// <param name="overviewPluginViewModel">The overview plugin view model.</param>
        public OverviewSecurityWizardUmacPage(IOverviewPluginUmacViewModel overviewPluginViewModel)
            : base(m_TitleResourceId, m_HintResourceId, m_Position)
        {
            m_ContentControl = new OverviewPluginUmacView(overviewPluginViewModel);
            // The overview only displays status, so it is always valid.
            m_IsValid = true;
        }
        #endregion

        #region Public data methods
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
        #endregion
    }
}
