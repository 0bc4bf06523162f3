using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Security wizard page containing overview plugin.
    /// </summary>
    internal class OverviewSecurityWizardPage : SecurityWizardPageBase
    {

        #region Fields

        /// <summary>
        /// Position of OverviewSecurityWizardPage.
        /// </summary>
        private const uint m_Position = 4;

        /// <summary>
        /// Returns validation result of wizard page.
        /// </summary>
        /// <returns>True, if page's content if valid. False otherwise.</returns>
        private bool m_IsValid;
        /// <summary>
        /// Title and hint are passed to the base class as resource IDs, not display text.
        /// </summary>
        private const string m_TitleResourceId = "OverviewDisplayHeader";
        private const string m_HintResourceId = "OverviewHintText";
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes the security wizard page hosting overview plugin.
        /// </summary>
        /// <param name="overviewPluginViewModel">
        /// View model for overview plugin.
        /// </param>
        public OverviewSecurityWizardPage(IOverviewPluginViewModel overviewPluginViewModel)
            : base(m_TitleResourceId, m_HintResourceId, m_Position)
        {
            m_ContentControl = new OverviewPluginView(overviewPluginViewModel);
            m_IsValid = true;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns validation result of page's content.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return m_IsValid;
            }
            protected set
            {
                m_IsValid = value;
            }
        }

        #endregion
    }
}
