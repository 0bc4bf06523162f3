using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Security wizard page containing overview plugin for 1200 devices.
    /// </summary>
    internal class OverviewSecurityWizardPage1200 : SecurityWizardPageBase
    {
        #region Fields

        /// <summary>
        /// Position of OverviewSecurityWizardPage.
        /// </summary>
        private const uint m_Position = 7;

        /// <summary>
        /// Returns validation result of wizard page.
        /// </summary>
        /// <returns>True, if page's content if valid. False otherwise.</returns>
        private bool m_IsValid;

        /// <summary>
        /// Shares its title and hint resource IDs with the other overview pages; only the position
        /// and view differ.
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
        internal OverviewSecurityWizardPage1200(IOverviewPluginViewModelFor1200 overviewPluginViewModel)
            : base(m_TitleResourceId, m_HintResourceId, m_Position)
        {
            m_ContentControl = new OverviewPlugin1200View(overviewPluginViewModel);
            // Always valid after construction; only a derived class can change this through the
            // protected setter.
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
