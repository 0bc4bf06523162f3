namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Security;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;

    /// <summary>
    /// Provides validation rules for the PasswordDialog Control.
    /// </summary>
    internal class PasswordDialogRulesProvider
    {
        /// <summary>
        /// Gets the default validation rules for the <see cref="PasswordDialogWindow"/>.
        /// </summary>
        /// <param name="password">Value entered in the password text box.</param>
        /// <returns>Returns the default validation rules for the <see cref="PasswordDialogWindow"/>.</returns>
        internal IEnumerable<IPasswordRule> GetPasswordDefaultValidationRules(SecureString password)
        {
            // A new list is built on each call because each rule holds the password it was created
            // with.
            var passwordRules = new List<IPasswordRule>
            {
                new PasswordNullCheckRule(password)
            };
            return passwordRules;
        }

        /// <summary>
        /// Gets the password mismatch rules for <see cref="PasswordDialogWindow"/> .
        /// </summary>
        /// <param name="password">Value entered in the password text box.</param>
        /// <param name="confirmPassword">Value entered in the confirm password text box.</param>
        /// <returns> Returns the password mismatch rules for the <see cref="PasswordDialogWindow"/> </returns>
        internal IEnumerable<IPasswordRule> GetPasswordMisMatchRules(SecureString password, SecureString confirmPassword)
        {
            // The null check comes before the mismatch check, so an empty field reports the
            // empty-password message first.
            var validationRules = this.GetPasswordDefaultValidationRules(password).ToList();
            validationRules.Add(new PasswordConfirmCheckRule(password, confirmPassword));
            return validationRules;
        }

        /// <summary>
        /// Gets the password length validation rule for the <see cref="PasswordDialogWindow"/>.
        /// </summary>
        /// <param name="password">Value entered in the password text box.</param>
        /// <param name="workingContext">The working context.</param>
        /// <returns>Returns the password length validation rule for the <see cref="PasswordDialogWindow"/>.</returns>
        internal IPasswordRule GetValidationLengthRule(SecureString password, IWorkingContext workingContext)
        {
            // A settings lookup is done for every rule created, and the facade creates one on each
            // key-up and click.
            return new PassswordLenghCheckRule(password, workingContext);
        }
    }
}
