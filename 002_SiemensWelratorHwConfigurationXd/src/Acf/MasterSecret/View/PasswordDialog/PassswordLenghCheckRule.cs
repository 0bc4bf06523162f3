namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using System.Security;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Umac.BL.ConfigurationFacade;
    using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;

    /// <summary>
    /// Represents implementation of IPasswordRule which verifies password length policy rule.
    /// Implements the <see cref="Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog.IPasswordRule" />
    /// </summary>
    internal class PassswordLenghCheckRule : IPasswordRule
    {
        /// <summary>Password text box value </summary>
        public SecureString m_Password;

        /// <summary>Password policy settings</summary>
        private readonly IPasswordComplexitySettings m_PasswordComplexitySettings;

        internal PassswordLenghCheckRule(SecureString password, IWorkingContext workingContext)
        {
            m_Password = password;
            // workingContext must not be null; the facade passes null by default, so length
            // validation needs a context.
            var configurationManager = workingContext.DlcResolver.Get<IConfigurationManager>();
            // The settings are read once per rule; a null result makes Validate return false
            // because the lifted comparisons give false.
            m_PasswordComplexitySettings = configurationManager.GetPasswordComplexitySettings();
        }

        /// <summary>Gets the error message identifier.</summary>
        string IPasswordRule.ErrorMessageId => "PwdDialog_Error_ValidPassword";

        /// <summary>IPasswordRule.Validate implementation.</summary>
        /// <returns>return a true flag if action is enable</returns>
        bool IPasswordRule.Validate()
        {
            // m_Password must not be null here; an empty string has length 0 and fails whenever
            // the minimum is at least 1.
            int passwordCharCount = m_Password.Length;
            // Both bounds are inclusive: with a minimum of 8 and a maximum of 120, lengths 8 and
            // 120 pass and 7 fails.
            return passwordCharCount >= m_PasswordComplexitySettings?.MinimumPasswordLength && passwordCharCount <= m_PasswordComplexitySettings?.MaximumPasswordLength;
        }
    }
}
