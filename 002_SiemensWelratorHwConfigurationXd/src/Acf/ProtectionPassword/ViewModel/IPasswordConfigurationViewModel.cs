/*
 * Checks a SecureString password; the result is a bool plus an out error description.
 */
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    interface IPasswordConfigurationViewModel
    {
        bool ValidatePassword(SecureString password, out string errorDescription);
    }
}
