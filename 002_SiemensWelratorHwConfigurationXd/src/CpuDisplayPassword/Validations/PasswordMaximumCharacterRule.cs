using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Validations
{
    /// <summary>
    /// This rule represents the password should have maximum of 8 alphanumeric characters.
    /// </summary>
    internal class PasswordMaximumCharacterRule : IRule
    {
        private readonly string m_Password = null;

        /// <summary>
        /// The password is stored as given and is only checked when Validate runs.
        /// </summary>
        public PasswordMaximumCharacterRule(string password)
        {
            m_Password = password;
        }

        /// <summary>
        /// Validates the password that the user entered.
        /// </summary>
        /// <returns>return true if the password length is less than or equal to 8 characters; else false.</returns>
        bool IRule.Validate()
        {
            // Length counts UTF-16 code units. For example, "abcdefgh" (8) passes and "abcdefghi"
            // (9) fails.
            if (this.m_Password.Length <= 8)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the ErrorMessageId of the corresponding rule.
        /// </summary>
        string IRule.ErrorMessageId
        {
            get
            {
                return "OPN_DisplayPasswordMaxCharacterError";
            }
        }
    }
}
