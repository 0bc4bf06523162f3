/*
 * Wizard page at position 3 for PLC access protection, whose validity follows the password the
 * user edits. The constructor picks the failsafe password adapter when present and the full-access
 * one otherwise. It fetches that adapter's validation service and evaluates validity before
 * creating the ProtectionPasswordPluginView. While IsValidChanged has subscribers, the adapter's
 * PropertyChanged triggers a new evaluation, and IsValid raises the event only when the value
 * actually changes.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View
{
    internal class ProtectionPasswordWizardPage : SecurityWizardPageBase
    {        
        private bool m_IsValid;
        private const int m_Position = 3;
        private EventHandler<EventArgs> m_ValidStateEventHandler;
        private const string m_TitleResourceId = "PLCAccessProtectionDisplayHeader";
        private const string m_HintResourceId = "PLCAccessProtectionDisplayText";
        private readonly IPropertyAdapter m_AccessPasswordAdapter;
        private readonly IPropertyValidateValue m_AccessPasswordValidationService;
        #region Constructor        
        /// <summary>
        /// Initializes a new instance of the <see cref="ProtectionPasswordWizardPage"/> class.
        /// </summary>
        /// <param name="protectionPasswordViewModel">The protection password view model.</param>
        public ProtectionPasswordWizardPage(IProtectionPasswordViewModel protectionPasswordViewModel)
            : base(m_TitleResourceId, m_HintResourceId, m_Position)
        {
            m_AccessPasswordAdapter = protectionPasswordViewModel.FailsafeAccessPasswordAdapter ?? protectionPasswordViewModel.FullAccessPasswordAdapter;
            // The chosen adapter must implement IServiceProvider and return an
            // IPropertyValidateValue, since IsProtectionPasswordPageValid relies on this service.
            m_AccessPasswordValidationService = (m_AccessPasswordAdapter as IServiceProvider).GetService(typeof(IPropertyValidateValue)) as IPropertyValidateValue;            
            m_IsValid = IsProtectionPasswordPageValid();
            m_ContentControl = new ProtectionPasswordPluginView(protectionPasswordViewModel);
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
            protected set
            {
                // Skipping equal values means repeated evaluations, for example from several
                // adapter subscriptions, raise the event only on a real change.
                if (m_IsValid.Equals(value))
                {
                    return;
                }
                m_IsValid = value;
                OnIsValidChanged();
            }
        }
        /// <summary>
        /// IsValidChanged event is being fired after property IsValid has been changed
        /// </summary>
        public override event EventHandler<EventArgs> IsValidChanged
        {
            add
            {
                // Each added handler also adds one adapter subscription and each removal takes one
                // away, so re-evaluation runs only while someone is listening.
                m_ValidStateEventHandler += value;
                this.m_AccessPasswordAdapter.PropertyChanged += OnAccessPasswordAdapterChanged;
            }
            remove
            {
                m_ValidStateEventHandler -= value;
                this.m_AccessPasswordAdapter.PropertyChanged -= OnAccessPasswordAdapterChanged;
            }
        }

        private void OnIsValidChanged()
        {
            m_ValidStateEventHandler?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Called when [access password adapter changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Automation.Basics.DataBinding.PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
        private void OnAccessPasswordAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Re-evaluates on every adapter change; the IsValid setter decides whether to notify.
            IsValid = IsProtectionPasswordPageValid();
        }

        /// <summary>
        /// Determines whether [is protection password page valid].
        /// </summary>
        /// <returns></returns>
        private bool IsProtectionPasswordPageValid()
        {
            // A fresh error info for each evaluation, so no error state carries over from an
            // earlier run.
            IErrorInfo errorInfo = new ErrorInfo();
            // The password is read as a SecureString and disposed after validation; a null value
            // skips the dispose.
            using (var prop = m_AccessPasswordAdapter.PropertyValue as System.Security.SecureString)
            {
                if (m_AccessPasswordValidationService.ValidateValue(prop, null, null, errorInfo))
                {
                    // The page is invalid only when validation returns true, reports
                    // E_S_TEST_ERROR and the adapter is enabled; a disabled adapter makes the
                    // error irrelevant. If ValidateValue returns false, control falls through and
                    // the page counts as valid.
                    return (errorInfo.ErrorState != ErrorState.E_S_TEST_ERROR) || !m_AccessPasswordAdapter.Enable;
                }
            }
            return true;
        }

        /// <summary>
        /// Minimal holder passed to the validation service to receive the error state and
        /// description.
        /// </summary>
        private sealed class ErrorInfo : IErrorInfo
        {
            #region IErrorInfo Members
            ErrorState IErrorInfo.ErrorState { get; set; }
            string IErrorInfo.ErrorDescription { get; set; }
            #endregion
        }
    }
}
