using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// Creates the controls a password is entered in, each checking against a password policy.
    /// </summary>
    internal interface IPasswordConfigurationControlFactory
    {
        IPasswordConfigurationControl Create(PasswordPolicyType passwordPolicyType);
    }
}
