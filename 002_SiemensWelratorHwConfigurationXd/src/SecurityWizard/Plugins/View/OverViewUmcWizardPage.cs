using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Security wizard page containing overview umac plugin.
    /// </summary>
    internal class OverViewUmcWizardPage : SecurityWizardPageBase
    {
        #region Fields
        /// <summary>
        /// Position of OverviewUmacPluginView.
        /// </summary>
        private const uint m_Position = 9;

        /// <summary>
        /// Returns validation result of wizard page.
        /// </summary>
        /// <returns>True, if page's content if valid. False otherwise.</returns>
        private bool m_IsValid;
        /// <summary>
        /// Same title and hint resource IDs as the other overview pages; the wizard tells them
        /// apart by position.
        /// </summary>
        private const string c_TitleResourceId = "OverviewDisplayHeader";
        private const string c_HintResourceId = "OverviewHintText";
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes the security wizard page hosting umac plugin.
        /// </summary>
        /// <param name="overviewUmcWizardPageViewModel">
        /// View model for overview umac wizard page.
        /// </param>
        public OverViewUmcWizardPage(IOverViewUmcWizardPageViewModel overviewUmcWizardPageViewModel)
            : base(c_TitleResourceId, c_HintResourceId, m_Position)
        {
            // The page owns its content view, which is built from the UMC overview view model.
            m_ContentControl = new OverViewUmcView(overviewUmcWizardPageViewModel);
            // Always valid after construction since this page only summarises settings.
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
