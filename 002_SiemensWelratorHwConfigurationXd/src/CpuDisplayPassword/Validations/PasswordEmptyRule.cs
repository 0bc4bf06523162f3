using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Validations
{
    /// <summary>
    /// This rule represents a user-defined password that cannot be empty.
    /// </summary>
    internal class PasswordEmptyRule : IRule
    {
        private readonly string m_Password = null;

        private string m_ErrorMessageId = null;

        /// <summary>
        /// constructor of the <see cref="PasswordEmptyRule"/> class
        /// </summary>
        public PasswordEmptyRule(string password)
        {
            m_Password = password;
        }

        /// <summary>
        /// Validates the entered password, i.e. whether the password is empty.
        /// </summary>
        /// <returns>return true if the password is not empty and not a empty space; else false.</returns>
        bool IRule.Validate()
        {
            // The order matters: each check overwrites m_ErrorMessageId, and the && stops at the
            // first failing check, so the id names that failure. Before Validate runs,
            // ErrorMessageId is null.
            return !IsPasswordEmpty() && !IsPasswordHasOnlySpaceChar();
        }

        /// <summary>
        /// Get the ErrorMessageId of the corresponding rule.
        /// </summary>
        string IRule.ErrorMessageId
        {
            get
            {
                return this.m_ErrorMessageId;
            }
        }

        /// <summary>
        /// This method validates whether the password is empty space.
        /// </summary>
        /// <returns>return true if the password consists only of white space; else false.</returns>
        private bool IsPasswordHasOnlySpaceChar()
        {
            // The error id is set before checking. Because Validate only reaches this method when
            // the password is not empty, this id is the one kept for whitespace-only input.
            this.m_ErrorMessageId = "OPN_DisplayPasswordOnlySpaceError";

            // This also returns true for null or empty strings, but those are already caught by
            // IsPasswordEmpty.
            return string.IsNullOrWhiteSpace(this.m_Password);
        }

        /// <summary>
        /// This method validates whether a password is empty.
        /// </summary>
        /// <returns>return true if the password is empty; else false.</returns>
        private bool IsPasswordEmpty()
        {
            // Check for empty input.
            this.m_ErrorMessageId = "OPN_DisplayPasswordEmptyError";

            // Validate calls this first. If it returns true, Validate stops with the empty error
            // id still set.
            return string.IsNullOrEmpty(this.m_Password);
        }
    }
}
