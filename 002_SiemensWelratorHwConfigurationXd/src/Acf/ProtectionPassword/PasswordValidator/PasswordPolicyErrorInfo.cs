using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator
{
    /// <summary>
    /// The result of a password policy check: no error and no description until a broken rule sets them.
    /// </summary>
    internal class PasswordPolicyErrorInfo : IErrorInfo
    {
        public string ErrorDescription { get; set; } = string.Empty;

        public ErrorState ErrorState { get; set; } = ErrorState.NoError;
    }
}
