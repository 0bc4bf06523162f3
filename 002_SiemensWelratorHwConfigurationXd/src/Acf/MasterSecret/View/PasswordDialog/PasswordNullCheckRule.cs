namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using System.Security;

    /// <summary>
    /// Represents implementation of IPasswordRule which verifies password null value.
    /// Implements the <see cref="Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog.IPasswordRule" />
    /// </summary>
    internal class PasswordNullCheckRule : IPasswordRule
    {
        /// <summary>Password text box value </summary>
        public SecureString m_Password;

        /// <summary>
        /// Represents implementation of IPasswordRule which verifies password is non null.
        /// </summary>
        /// <param name="password">password entered in the Password text box</param>
        internal PasswordNullCheckRule(SecureString password)
        {
            m_Password = password;
        }

        /// <summary>Gets the error message identifier.</summary>
        string IPasswordRule.ErrorMessageId => "PwdDialog_Error_EmptyPassword";

        /// <summary>IPasswordRule.Validate implementation.</summary>
        /// <returns>return a true flag if action is enable</returns>
        bool IPasswordRule.Validate()
        {
            // Both null and zero length fail, so a field that was cleared counts the same as one
            // never filled.
            return m_Password != null && m_Password.Length > 0;
        }
    }
}
