using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator
{
    /// <summary>
    /// Creates the type editors passwords are entered in, each checking against a password policy.
    /// </summary>
    internal interface IPasswordConfigurationTypeEditorFactory
    {
        /// <summary>A password type editor of the policy (an IPasswordConfigurationTypeEditor).</summary>
        UITypeEditorBase CreateTypeEditor(PasswordPolicyType passwordPolicyType);
    }
}
