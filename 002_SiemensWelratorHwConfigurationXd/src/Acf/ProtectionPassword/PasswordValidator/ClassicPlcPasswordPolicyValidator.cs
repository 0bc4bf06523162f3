/*
 * Checks a password against a provider's list of rules and collects every failure into one error
 * result. When the role reports the policy as disabled, a fresh PasswordPolicyErrorInfo is
 * returned without running any rule. Otherwise every rule is evaluated with no early exit, and the
 * messages of the failing rules are concatenated in the order the provider yields them.
 */
using System;
using System.Security;
using System.Text;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator.Rules;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator
{
    internal class ClassicPlcPasswordPolicyValidator : IPasswordPolicyValidator
    {
        private readonly IPasswordPolicyRulesProvider m_PasswordPolicyRulesProvider;
        private readonly IPasswordPolicyRole m_ClassicPlcPasswordPolicyRole;

        /// <summary>
        /// Neither argument is checked for null here, and both are dereferenced on every
        /// ValidatePolicies call.
        /// </summary>
        internal ClassicPlcPasswordPolicyValidator(IPasswordPolicyRole passwordPolicyRole,
            IPasswordPolicyRulesProvider passwordPolicyRulesProvider)
        {
            m_ClassicPlcPasswordPolicyRole = passwordPolicyRole;
            m_PasswordPolicyRulesProvider = passwordPolicyRulesProvider;
        }

        IErrorInfo IPasswordPolicyValidator.ValidatePolicies(SecureString password)
        {
            if (password == null)
                throw new ArgumentNullException("password");

            // This new object is returned as is when the policy is disabled or when every rule
            // passes.
            IErrorInfo errorInfo = new PasswordPolicyErrorInfo();

            if (!m_ClassicPlcPasswordPolicyRole.IsPasswordPolicyEnabled)
                return errorInfo;

            var errorMessagebuilder = new StringBuilder();
            foreach (IPasswordPolicyRule rule in m_PasswordPolicyRulesProvider.GetRules())
            {
                if (!rule.IsValid(password))
                {
                    errorInfo.ErrorState = ErrorState.Error;
                    // Messages are appended with no separator. For example, two failing rules
                    // yield their two ErrorMessage strings run together.
                    errorMessagebuilder.Append(rule.ErrorMessage);
                }
            }

            // The description is written only on failure, so a passing result keeps
            // PasswordPolicyErrorInfo's own initial description.
            if (errorInfo.ErrorState == ErrorState.Error)
                errorInfo.ErrorDescription = errorMessagebuilder.ToString();

            return errorInfo;
        }
    }
}
