/*
 * Declares one password rule as a SecureString check plus its error message, and a provider that
 * yields the rules to apply.
 */
using System.Collections.Generic;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator.Rules
{
    interface IPasswordPolicyRule
    {
         string ErrorMessage { get; }
         bool IsValid(SecureString password);
    }

    interface IPasswordPolicyRulesProvider
    {
        IEnumerable<IPasswordPolicyRule> GetRules();
    }
}
