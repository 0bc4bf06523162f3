using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Validations
{
    /// <summary>
    /// This rule represents the password should have minimum of 3 alphanumeric characters.
    /// </summary>
    internal class PasswordMinimumCharacterRule : IRule
    {
        private readonly string m_Password = null;

        /// <summary>
        /// Constructor for the <see cref="PasswordMinimumCharacterRule"/> class.
        /// </summary>
        /// <param name="password">The Password that user entered.</param>
        public PasswordMinimumCharacterRule(string password)
        {
            m_Password = password;
        }

        /// <summary>
        /// Validates the entered password, i.e. whether the password has minimum of 3 alphanumeric characters.
        /// </summary>
        /// <returns>return true if the password length is greater than or equal to 3 characters; else false.</returns>
        bool IRule.Validate()
        {
            // The bound is inclusive. For example, "abc" (3) passes and "ab" (2) fails. Length
            // counts UTF-16 code units.
            if (m_Password.Length >= 3)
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
                return "OPN_DisplayPasswordMinCharacterError";
            }
        }
    }
}
