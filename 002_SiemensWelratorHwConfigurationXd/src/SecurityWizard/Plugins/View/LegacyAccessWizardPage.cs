/*
 * Wizard page that judges the legacy access password and reports when that judgement changes. The
 * constructor picks the fail-safe or full-access password adapter, gets its value validator
 * through IServiceProvider, computes the first validity and builds the view. Subscribing to
 * IsValidChanged also hooks the adapter's PropertyChanged, so later password changes rerun
 * IsLegacyPasswordPageValid, and the IsValid setter raises the event only when the result differs.
 */
using System;
using System.Security;
using AutomationBasics = Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    /// <summary>
    /// Provides subclasses of clses SecurityWizard.Plugins.Base.SecurityWizardPageBase
    /// </summary>
    internal class LegacyAccessWizardPage : SecurityWizardPageBase
    {
        #region Constants
        /// <summary>
        /// Resource in .txt-file , used for Property:  Title
        /// </summary>
        private const string m_LegacyTitleResourceId = "LegacyAccessControlDisplayHeader";

        /// <summary>
        /// Resource in .txt-file , Used for Property:  Hint
        /// </summary>
        private const string m_LegacyHintResourceId = "PLCAccessProtectionDisplayText";
        #endregion Constants

        private bool m_IsValid = false;
        private System.EventHandler<EventArgs> m_ValidStateLegacyEventHandler;
        private readonly AutomationBasics.DataBinding.IPropertyAdapter m_AccessPasswordLegacyAdapter;
        private readonly AutomationBasics.DataBinding.IPropertyValidateValue m_AccessPasswordLegacyService;

        #region Construction and Finalization
        /// <summary>
        /// Creates a new instance of a LegacyAccessWizardPage
        /// </summary>
        /// <param name="legacyPasswordViewModel">legacy password view model</param>
        /// <param name="Position">Legacy Access control Position</param>
        internal LegacyAccessWizardPage(ILegacyAccessControlViewModel legacyPasswordViewModel, uint Position)
            : base(m_LegacyTitleResourceId, m_LegacyHintResourceId, Position)
        {
            // IsFailSafe is read only once here, and the field is readonly, so this one adapter is
            // watched and validated for the page's whole life.
            m_AccessPasswordLegacyAdapter = legacyPasswordViewModel.IsFailSafe ? legacyPasswordViewModel.FailsafeAccessPasswordAdapter : legacyPasswordViewModel.FullAccessPasswordAdapter;
            
            // The adapter must implement IServiceProvider, or the cast throws
            // InvalidCastException; the as-cast yields null if no IPropertyValidateValue service
            // is offered.
            m_AccessPasswordLegacyService = ((IServiceProvider)m_AccessPasswordLegacyAdapter).GetService(typeof(AutomationBasics.DataBinding.IPropertyValidateValue)) as AutomationBasics.DataBinding.IPropertyValidateValue;
            // The field is set directly, so no IsValidChanged is raised while no handler can be
            // attached yet.
            m_IsValid = IsLegacyPasswordPageValid();
            m_ContentControl = new LegacyAccessControlPluginView(legacyPasswordViewModel);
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
                // This guard means subscribers hear only real transitions, e.g. true to false, and
                // not a recomputation with the same result.
                if (m_IsValid.Equals(value))
                {
                    return;
                }
                m_IsValid = value;
                m_ValidStateLegacyEventHandler?.Invoke(this, new System.EventArgs());
            }
        }

        public override event System.EventHandler<EventArgs> IsValidChanged
        {
            add
            {
                m_ValidStateLegacyEventHandler += value;
                // Each added handler also hooks the adapter, and each removed one unhooks it, so
                // password changes are tracked while the event has subscribers.
                m_AccessPasswordLegacyAdapter.PropertyChanged += OnAccessPasswordAdapterChanged;
            }
            remove
            {
                m_ValidStateLegacyEventHandler -= value;
                m_AccessPasswordLegacyAdapter.PropertyChanged -= OnAccessPasswordAdapterChanged;
            }
        }

        private void OnAccessPasswordAdapterChanged(object sender, AutomationBasics.DataBinding.PropertyAdapterUpdateEventArgs e)
        {
            IsValid = IsLegacyPasswordPageValid();
        }

        private bool IsLegacyPasswordPageValid()
        {
            // A fresh error sink is made on each call, so no ErrorState from an earlier check
            // carries over.
            AutomationBasics.DataBinding.IErrorInfo errorInfo = new LegacyErrorInfo();

            // The using block disposes the SecureString read from the adapter once validation
            // ends; a value that is not a SecureString arrives as null.
            using (var password = m_AccessPasswordLegacyAdapter.PropertyValue as SecureString)
            {
                if (m_AccessPasswordLegacyService.ValidateValue(password, null, null, errorInfo))
                {
                    // Only an enabled password whose check returned true can make the page
                    // invalid, and only when the validator set ErrorState.Error; every other path
                    // returns true.
                    if (m_AccessPasswordLegacyAdapter.Enable)
                    {
                        return errorInfo.ErrorState != AutomationBasics.DataBinding.ErrorState.Error;
                    }
                } 
            }
            return true;
        }

        /// <summary>
        /// A minimal IErrorInfo that just holds the state and description the validator writes,
        /// implemented explicitly so it is read only through the interface.
        /// </summary>
        private sealed class LegacyErrorInfo : AutomationBasics.DataBinding.IErrorInfo
        {
            AutomationBasics.DataBinding.ErrorState AutomationBasics.DataBinding.IErrorInfo.ErrorState { get; set; }
            string AutomationBasics.DataBinding.IErrorInfo.ErrorDescription { get; set; }
        }
        #endregion
    }
}
