namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator
{
    /// <summary>
    /// Creates the validator of a password policy (retained, strong password ...); a service of the working
    /// context.
    /// </summary>
    internal interface IPasswordPolicyValidatorFactory
    {
        IPasswordPolicyValidator Create(PasswordPolicyType passwordPolicyType);
    }
}
