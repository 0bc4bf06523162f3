/*
 * Wizard page whose validity depends on two master-secret adapters of the view model. The page is
 * valid when encrypting the master secret is not allowed, or when it is allowed and the view model
 * reports the PLC as secured with a master secret. Subscribing to IsValidChanged hooks both
 * adapters, whose changes rerun that check and update IsValid only when the result differs.
 */
using System;
using AutomationBasics = Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Provides subclasses of clses SecurityWizard.Plugins.Base.SecurityWizardPageBase
    /// </summary>
    internal class MasterSecretSecurityWizardPage : SecurityWizardPageBase
    {
        #region Constants
        /// <summary>
        /// This view model feeds both the view and the validity check; its
        /// AllowEncryptMasterSecretAdapter must hold a boolean, because IsMasterSecretPageValid
        /// unboxes it.
        /// </summary>
        private readonly IMasterSecretViewModel m_MasterSecretViewModel;

        /// <summary>
        /// Resource in .txt-file , used for Property:  Position
        /// </summary>
        private const uint m_Position = 1;

        /// <summary>
        /// Resource in .txt-file , used for Property:  Title
        /// </summary>
        private const string m_TitleResourceId = "ProtectionDataDisplayHeader";

        /// <summary>
        /// Resource in .txt-file , Used for Property:  Hint
        /// </summary>
        private const string m_HintResourceId = "ProtectionDataHintText";
        #endregion Constants

        #region Field
        /// <summary>
        /// To Check whether the page is valid or not
        /// </summary>
        private bool m_IsValid = false;
        #endregion Field

        #region Construction and Finalization

        /// <summary>
        /// Creates an new instance of class MasterSecretWizardPage.
        /// </summary>
        public MasterSecretSecurityWizardPage(IMasterSecretViewModel masterSecretViewModel)
            : base(m_TitleResourceId, m_HintResourceId, m_Position)
        {
            m_MasterSecretViewModel = masterSecretViewModel;
            m_ContentControl = new MasterSecretPluginView(m_MasterSecretViewModel);
            // Initial validity is assigned to the field directly, so no IsValidChanged is raised
            // during construction.
            m_IsValid = IsMasterSecretPageValid();
        }
        private bool IsMasterSecretPageValid()
        {
            // Unboxing throws if PropertyValue is null or not a bool; e.g. false here makes the
            // page valid without asking the PLC state.
            if (!(bool)m_MasterSecretViewModel.AllowEncryptMasterSecretAdapter.PropertyValue)
                return true;

           return m_MasterSecretViewModel.IsPlcSecuredWithMasterSecret();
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

            protected set
            {
                m_IsValid = value;
                // Raises the event on every assignment, even an unchanged one; OnPropertyChanged
                // does the change check before assigning.
                validStateEventHandler?.Invoke(this, new EventArgs());
            }
        }

        private System.EventHandler<EventArgs> validStateEventHandler;

        public override event System.EventHandler<EventArgs> IsValidChanged
        {
            add
            {
                validStateEventHandler += value;
                // Both adapters share one handler, so a change to either reruns the same check.
                m_MasterSecretViewModel.AllowEncryptMasterSecretAdapter.PropertyChanged += OnPropertyChanged;
                m_MasterSecretViewModel.IsMasterSecretConfiguredAdapter.PropertyChanged += OnPropertyChanged;
            }
            remove
            {
                validStateEventHandler -= value;
                m_MasterSecretViewModel.AllowEncryptMasterSecretAdapter.PropertyChanged -= OnPropertyChanged;
                m_MasterSecretViewModel.IsMasterSecretConfiguredAdapter.PropertyChanged -= OnPropertyChanged;
            }
        }

        /// <summary>
        /// Recomputes after a change, e.g. allowing encryption while IsPlcSecuredWithMasterSecret
        /// returns false flips the page from valid to invalid and raises IsValidChanged once.
        /// </summary>
        private void OnPropertyChanged(object sender, AutomationBasics.DataBinding.PropertyAdapterUpdateEventArgs e)
        {
            var isMasterSecretValid = IsMasterSecretPageValid();
            if (m_IsValid != isMasterSecretValid)
                IsValid = isMasterSecretValid;
        }
        #endregion Public Properties
    }
}
