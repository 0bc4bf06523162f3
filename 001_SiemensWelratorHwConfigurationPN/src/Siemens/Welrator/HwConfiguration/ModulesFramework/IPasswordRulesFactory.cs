using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;

namespace Siemens.Welrator.HwConfiguration.ModulesFramework
{
    /// <summary>
    /// Creates the password rules of the protection levels and password policies by name.
    /// </summary>
    public interface IPasswordRulesFactory
    {
        IPasswordRule CreateRule(PasswordRuleNames ruleName);
    }
}
