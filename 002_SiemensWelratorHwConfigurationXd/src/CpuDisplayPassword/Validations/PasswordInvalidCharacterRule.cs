using System;
using System.Text.RegularExpressions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Validations
{
    /// <summary>
    /// This rule represents the password should contain only <see cref="char"/> and number digits.
    /// </summary>
    internal class PasswordInvalidCharacterRule : IRule
    {
        private readonly string m_Password = null;

        /// <summary>
        /// Constructor for the <see cref="PasswordInvalidCharacterRule"/> class.
        /// </summary>
        /// <param name="password">The Password that user entered.</param>
        public PasswordInvalidCharacterRule(string password)
        {
            m_Password = password;
        }

        /// <summary>
        /// Validates the password that the user entered.
        /// </summary>
        /// <returns>return true if the password contains only <see cref="char"/> and number digits; else false.</returns>
        bool IRule.Validate()
        {
            // \w matches Unicode letters, digits and underscore, so "abc_1" passes and "ab-1" or
            // "ab 1" fails. If matching exceeds 500 ms, a RegexMatchTimeoutException is thrown
            // instead of returning false.
            Regex passwordInvalidCharacterRegex = new Regex("[^\\w]+", RegexOptions.None, TimeSpan.FromMilliseconds(500));

            // Any single character outside \w makes the whole password invalid.
            if (passwordInvalidCharacterRegex.IsMatch(this.m_Password))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the ErrorMessageId of the corresponding rule.
        /// </summary>
        string IRule.ErrorMessageId
        {
            get
            {
                return "OPN_DisplayPasswordInvalidCharacter";
            }
        }
    }
}
