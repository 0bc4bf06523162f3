namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation
{
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

    /// <summary>
    /// Validation rule to validate for charecter length of user name
    /// </summary>
    internal class UserNameCharacterLengthRule : IRule
    {
        private readonly string m_UserName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNameCharacterLengthRule"/> class.
        /// </summary>
        /// <param name="userName">user name to be validated.</param>
        public UserNameCharacterLengthRule(string userName)
        {
            this.m_UserName = userName;
        }

        string IRule.ErrorMessageId
        {
            get { return "OPN_UserNameExceedsLength"; }
        }

        bool IRule.Validate()
        {
            // Openness code
            return this.m_UserName.Length <= 63;
        }
    }
}
