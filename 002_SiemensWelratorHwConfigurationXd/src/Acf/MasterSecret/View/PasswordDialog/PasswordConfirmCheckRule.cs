namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using System.Security;

    /// <summary>
    /// Represents implementation of IPasswordRule which verifies password confirm value.
    /// Implements the <see cref="Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog.IPasswordRule" />
    /// </summary>
    internal class PasswordConfirmCheckRule : IPasswordRule
    {
        /// <summary>Password text box value </summary>
        public SecureString m_Password;

        /// <summary>Confirm password text box value</summary>
        public SecureString m_ConfirmPassword;

        /// <summary>
        /// Represents implementation of IPasswordRule which verifies Password &amp; Confirm passwords match.
        /// </summary>
        /// <param name="password">password entered in the Password text box</param>
        /// <param name="confirmPassword">confirm password entered in the confirmpassword text box</param>
        internal PasswordConfirmCheckRule(SecureString password, SecureString confirmPassword)
        {
            m_Password = password;
            m_ConfirmPassword = confirmPassword;
        }

        /// <summary>Gets the error message identifier.</summary>
        string IPasswordRule.ErrorMessageId => "PwdDialog_Error_ConfirmPasswordMisMatch";

        /// <summary>IPasswordRule.Validate implementation.</summary>
        /// <returns>return a true flag if action is enable</returns>
        bool IPasswordRule.Validate()
        {
            // The two values are compared through SecUtilities rather than by reference, since two
            // SecureString instances are never reference-equal.
            return Welrator.HwConfiguration.Basics.Utilities.SecUtilities.IsEquals(m_Password, m_ConfirmPassword);
        }
    }
}
