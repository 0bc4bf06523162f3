namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation
{
    using System;
    using System.Text.RegularExpressions;

    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

    /// <summary>
    /// Validation rule to check for any invalid charectors in the user name
    /// </summary>
    internal class UserNameInValidCharacterRule : IRule
    {
        private readonly string m_UserName;

        /// <summary>
        /// Only '&lt;' and '&gt;' are rejected; every other character is allowed.
        /// </summary>
        private const string regexInvalidCharecterRule = "[<>]";

        string IRule.ErrorMessageId
        {
            get { return "OPN_UserNameInvalidCharacter"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNameInValidCharacterRule"/> class.
        /// </summary>
        /// <param name="userName">username to be validated.</param>
        internal UserNameInValidCharacterRule(string userName)
        {
            this.m_UserName = userName;
        }

        /// <inheritdoc />
        bool IRule.Validate()
        {
            RegexOptions regexOptions = RegexOptions.None;
            // The timeout stops a single match after 100 ms; the pattern is built again on every
            // call.
            var invalidCharecterRegEx = new Regex(regexInvalidCharecterRule, regexOptions, TimeSpan.FromMilliseconds(100));
            // A null name throws here, so UserNameEmptyRule must run earlier.
            return !invalidCharecterRegEx.IsMatch(this.m_UserName);
        }
    }
}
