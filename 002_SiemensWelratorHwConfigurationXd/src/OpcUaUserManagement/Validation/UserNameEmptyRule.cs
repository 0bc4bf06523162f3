namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation
{
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

    /// <summary>
    /// Validation rule to check if user name is not empty.
    /// </summary>
    internal class UserNameEmptyRule : IRule
    {
        private readonly string m_UserName;

        string IRule.ErrorMessageId
        {
            get { return "OPN_UserNameEmptyError"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNameEmptyRule"/> class.
        /// </summary>
        /// <param name="userName">Username which need to be validated.</param>
        internal UserNameEmptyRule(string userName)
        {
            this.m_UserName = userName;
        }

        /// <inheritdoc />
        bool IRule.Validate()
        {
            // Null, empty and whitespace-only names all fail, for example "   ".
            return !(string.IsNullOrEmpty(this.m_UserName) || string.IsNullOrWhiteSpace(this.m_UserName));
        }
    }
}
