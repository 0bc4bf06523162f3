/*
 * Carries the old and new passwords entered in the dialog, reachable only through the explicit
 * IMasterSecretPasswordDialogResult members, which return the stored instances.
 */
using System.Security;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    internal class PasswordDialogWindowResult : IMasterSecretPasswordDialogResult
    {
        private readonly SecureString m_OldPassword;
        private readonly SecureString m_NewPassword;

        SecureString IMasterSecretPasswordDialogResult.OldPassword => m_OldPassword;
        SecureString IMasterSecretPasswordDialogResult.NewPassword => m_NewPassword;

        /// <summary>
        /// The new password comes before the old one here, the reverse of the field order, so
        /// swapped arguments at a call site would swap the two results.
        /// </summary>
        internal PasswordDialogWindowResult(SecureString newPassword, SecureString oldPassword)
        {
            m_OldPassword = oldPassword;
            m_NewPassword = newPassword;
        }

    }
}
