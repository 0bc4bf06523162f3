using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator
{
    /// <summary>
    /// The type editor a password is entered in (with its confirmation, checked against a password
    /// policy): the password the user entered last.
    /// </summary>
    internal interface IPasswordConfigurationTypeEditor
    {
        /// <summary>The password entered and confirmed; null until one was.</summary>
        SecureString UserEnteredPassword { get; }
    }
}
