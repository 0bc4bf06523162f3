/*
 * Validates a password field held as a SecureString. GetPropertyAdapter creates the field's
 * adapter with ValidateValue as its validation callback, and IsValid is the check that the OK
 * button adapter polls. Both run the same rule set, then the password policy service when one was
 * supplied. With a dependent adapter the rule set is the mismatch rules against that adapter's
 * value, and otherwise it is the default rules from PasswordDialogRulesProvider. ValidateValue
 * always returns true and reports problems only through errorInfo, while IsValid returns false on
 * any failed rule or policy error.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.PropertyAdapter
{
    internal class UserDialogPasswordValidationAdapter : IUserDialogAdapterProvider
    {

        #region Private Variables
        /// <summary>
        /// Set by GetPropertyAdapter and read by IsValid, so GetPropertyAdapter must be called
        /// first.
        /// </summary>
        private UserPasswordBaseAdapter m_PropertyAdapter;
        /// <summary>
        /// Optional adapter whose value this password is compared with; null selects the default
        /// rules.
        /// </summary>
        private readonly IPropertyAdapter m_DependencyPropertyAdapter;
        private ICoreObject m_coreObject;
        private readonly PasswordDialogRulesProvider m_PasswordDialogRulesProvider;
        /// <summary>
        /// May be null, in which case both checks skip the policy step.
        /// </summary>
        private readonly IPasswordPolicyService m_PasswordPolicyService;
        #endregion
        
      #region ConstructorDestructor
      internal UserDialogPasswordValidationAdapter(ICoreObject coreObject,
                                                            IPropertyAdapter dependentPropertyAdapter,
                                                            PasswordDialogRulesProvider passwordDialogRulesProvider,
                                                            IPasswordPolicyService passwordPolicyService)
      {
         m_coreObject              = coreObject;
         m_DependencyPropertyAdapter = dependentPropertyAdapter;
         m_PasswordDialogRulesProvider = passwordDialogRulesProvider;
         m_PasswordPolicyService = passwordPolicyService;
      }
      #endregion

        #region IUserDialogAdapterProvider Members
        
        IPropertyAdapter IUserDialogAdapterProvider.GetPropertyAdapter( string propertyName )
        {
            return m_PropertyAdapter = new UserPasswordBaseAdapter(propertyName, typeof(SecureString))
            {
                PropertyOwner = this,
                Browsable = true,
                ReadOnly = false,
                Enable =  true,
                PropertyValidationValidateValue = ValidateValue
            } ;
        }

         bool IUserDialogAdapterProvider.IsValid()
         {
            // Starts false, so an empty rule list also yields false.
            bool isValid = false;
            if (m_PropertyAdapter.PropertyValue == null)
            {
                return isValid;
            }
            
            // Rules run in order and the loop stops at the first failure, so isValid holds the
            // result of the last rule that ran.
            foreach ( var innerTest in GetValidationRules(m_PropertyAdapter.PropertyValue as SecureString) )
            {
                isValid = innerTest.Validate();
                if(isValid == false)
                    break;
            }
            if(isValid == true)
            {
                // Policies are checked only when every rule passed. A null service or a null
                // result leaves the rule result unchanged.
                var errorInfo = m_PasswordPolicyService?.ValidatePolicies(m_PropertyAdapter.PropertyValue as SecureString);
                if(errorInfo != null && errorInfo.ErrorState != ErrorState.NoError)
                {
                    isValid = false;
                }
            }
            return isValid;
         }

        private bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            
            // An input that is not a SecureString becomes null here and is still passed to the
            // rules.
            var proposedValue = inputValue == null ? null as SecureString : inputValue as SecureString;

            if (inputValue == null)
            {
                return true;
            }

            // errorInfo is used without a null check, so callers must supply one.
            errorInfo.ErrorState = ErrorState.NoError;
            errorInfo.ErrorDescription = string.Empty;

            foreach ( var validation in GetValidationRules(proposedValue).ToList() )
            {
                if (!validation.Validate())
                {
                    errorInfo.ErrorState = ErrorState.Error;
                    // Only the first failing rule is reported. Its ErrorMessageId is looked up in
                    // the PasswordDialogWindow resources and formatted with the invariant culture.
                    errorInfo.ErrorDescription = new MultiLanguageString(validation.ErrorMessageId, typeof(PasswordDialogWindow)).ToString( CultureInfo.InvariantCulture );
                    break;
                }
            }

            // The policy check runs even after a rule failed, and a policy error overwrites the
            // rule message, so the policy message wins when both fail.
            var pwdPolicyErrorInfo = m_PasswordPolicyService?.ValidatePolicies(proposedValue);
            if(pwdPolicyErrorInfo != null && pwdPolicyErrorInfo.ErrorState != ErrorState.NoError)
            {
                errorInfo.ErrorState = pwdPolicyErrorInfo.ErrorState;
                errorInfo.ErrorDescription = new MultiLanguageString(pwdPolicyErrorInfo.ErrorDescription).ToString(CultureInfo.InvariantCulture);
            }
            // The value is accepted in every case and any error travels only in errorInfo; the OK
            // button's state comes from IsValid.
            return true;
        }

        private IEnumerable<IPasswordRule> GetValidationRules(SecureString password)
        {
            // With a dependent adapter, the rules receive this password and the dependent value,
            // which is null if that value is not a SecureString. Without one, the default rules
            // get this password alone.
            if(m_DependencyPropertyAdapter != null)
            {
                return m_PasswordDialogRulesProvider.GetPasswordMisMatchRules(password, m_DependencyPropertyAdapter.PropertyValue as SecureString);
            }

            return m_PasswordDialogRulesProvider.GetPasswordDefaultValidationRules(password);
        }
        #endregion
    }
}
