/*
 * Validates one password field of the dialog, giving a yes/no answer for the OK button and error
 * text for display. Each field gets a SecureString adapter whose ValidateValue callback fills the
 * error info, while IsValid is what the button adapter polls. Both paths build their rules through
 * GetValidationRules. A field with a dependent adapter is also checked for equality with that
 * adapter's value; otherwise it is only checked for being non-empty. Both paths then consult the
 * optional password policy service.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Security;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    /// <summary>
    /// Represents which will be used to govern actions
    /// Implements the <see cref="Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog.IPasswordDialogPropertyAdapter" />
    /// </summary>
    internal class PasswordDialogPropertyAdapter : IPasswordDialogPropertyAdapter
    {
        /// <summary>
        /// Set by GetPropertyAdapter. IsValid reads this adapter's current value, so
        /// GetPropertyAdapter must be called first.
        /// </summary>
        private IPropertyAdapter m_PropertyAdapter;
        /// <summary>
        /// The partner field whose value this one must match. It is null when the field has no
        /// confirmation check.
        /// </summary>
        private readonly IPropertyAdapter m_DependencyPropertyAdapter;
        private readonly PasswordDialogRulesProvider m_PasswordDialogRulesProvider;
        private readonly IPasswordPolicyService m_PasswordPolicyService;

        public PasswordDialogPropertyAdapter(IPropertyAdapter dependentPropertyAdapter, PasswordDialogRulesProvider passwordDialogRulesProvider, IPasswordPolicyService passwordPolicyService)
        {
            m_DependencyPropertyAdapter = dependentPropertyAdapter;
            m_PasswordDialogRulesProvider = passwordDialogRulesProvider;
            m_PasswordPolicyService = passwordPolicyService;
        }

        /// <summary>
        /// Gets the property adapter.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>Returns the property adapter.</returns>
        IPropertyAdapter IPasswordDialogPropertyAdapter.GetPropertyAdapter(string propertyName)
        {
            PasswordPropertyAdapter control = null;
            control = new PasswordPropertyAdapter(propertyName, typeof(SecureString))
            {
                PropertyOwner = this,
                Browsable = true,
                ReadOnly = false,
                Enable = true,
                PropertyValidationValidateValue = new ValidateValueCallback(this.ValidateValue)
            };
            m_PropertyAdapter = control;

            return control;
        }

        /// <summary>
        /// IPasswordDialogPropertyAdapter.IsValid implementation.
        /// </summary>
        /// <returns>return a true flag if action is enable</returns>
        bool IPasswordDialogPropertyAdapter.IsValid()
        {
            bool isValid = false;
            // A field that has never received a value counts as invalid.
            if (m_PropertyAdapter.PropertyValue == null)
            {
                return isValid;
            }

            // The rule list always holds at least the null check, so isValid is assigned at least
            // once. The first failing rule ends the loop with false.
            foreach (var item in this.GetValidationRules(m_PropertyAdapter.PropertyValue as SecureString))
            {
                isValid = item.Validate();
                if (!isValid)
                {
                    break;
                }
            }

            if (isValid)
            {
                // Policies are checked only after all rules pass. Without a policy service, the
                // rule result stands.
                var errorInfo = m_PasswordPolicyService?.ValidatePolicies(m_PropertyAdapter.PropertyValue as SecureString);
                if (errorInfo != null && errorInfo.ErrorState != ErrorState.NoError)
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        private bool ValidateValue(
            object inputValue,
            ITypeDescriptorContext typeContext,
            CultureInfo cultureInfo,
            IErrorInfo errorInfo)
        {
            // Input that is not a SecureString becomes null here and then fails the null-check
            // rule.
            var password = inputValue == null ? null : inputValue as SecureString;
            if (inputValue == null)
            {
                // A null input raises no error, since there is nothing to check yet.
                return true;
            }

            // Clears any state left in errorInfo by an earlier validation before the rules run.
            errorInfo.ErrorState = ErrorState.NoError;
            errorInfo.ErrorDescription = string.Empty;

            foreach (var item in this.GetValidationRules(password).ToList())
            {
                if (!item.Validate())
                {
                    errorInfo.ErrorState = ErrorState.Error;
                    // The description comes from the failing rule's message id, built with
                    // PasswordDialogWindow as the lookup type. Only the first failing rule is
                    // reported.
                    errorInfo.ErrorDescription = new MultiLanguageString(item.ErrorMessageId, typeof(PasswordDialogWindow)).ToString();
                    break;
                }
            }

            // The policy check runs even after a rule failed. If both fail, the policy's error
            // state and description replace the rule's message.
            var passwordPolicyErrorInfo = m_PasswordPolicyService?.ValidatePolicies(password);
            if (passwordPolicyErrorInfo != null && passwordPolicyErrorInfo.ErrorState != ErrorState.NoError)
            {
                errorInfo.ErrorState = passwordPolicyErrorInfo.ErrorState;
                errorInfo.ErrorDescription = passwordPolicyErrorInfo.ErrorDescription.ToString();
            }

            // Returns true on every path, so the value is always accepted and problems surface
            // only through errorInfo.
            return true;
        }

        private IEnumerable<IPasswordRule> GetValidationRules(SecureString password)
        {
            // With a partner field, the rules are the null check followed by the match check
            // against the partner's value. Without one, only the null check applies. The length
            // rule is not part of either list.
            return m_DependencyPropertyAdapter != null
                ? m_PasswordDialogRulesProvider.GetPasswordMisMatchRules(password, m_DependencyPropertyAdapter.PropertyValue as SecureString)
                : m_PasswordDialogRulesProvider.GetPasswordDefaultValidationRules(password);
        }
    }
}
