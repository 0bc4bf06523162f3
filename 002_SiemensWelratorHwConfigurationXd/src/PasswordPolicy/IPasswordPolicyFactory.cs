namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator
{
    /// <summary>
    /// Creates the password policy role of a PLC family.
    /// </summary>
    internal interface IPasswordPolicyFactory
    {
    }
}
