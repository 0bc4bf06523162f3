/*
 * Names of the password rules that IPasswordRulesFactory.CreateRule builds: password policy length
 * and character limits, and the rules for access level passwords.
 */
namespace Siemens.Welrator.HwConfiguration.ModulesFramework
{
    public enum PasswordRuleNames
    {
        PasswordPolicyMinLength,
        PasswordPolicyMaxSpecialChars,
        PasswordPolicyMaxLowerAndUpperChars,
        FullAccessPasswordRule,
        ReadAccessPasswordRule,
        MinimumSpecialCharPasswordRule,
        MinimumDigitPasswordRule
    }
}
