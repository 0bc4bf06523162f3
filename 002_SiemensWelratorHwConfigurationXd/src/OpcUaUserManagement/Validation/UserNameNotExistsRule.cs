namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation
{
    using System;

    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

    /// <summary>
    /// Validation rule to check if user does not exists in the container.
    /// </summary>
    internal class UserNameNotExistsRule : IRule
    {
        private readonly IUserContainer m_UserContainer;

        private readonly string m_UserName;

        string IRule.ErrorMessageId
        {
            get { return "OPN_UserNameNotExist"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNameNotExistsRule"/> class.
        /// </summary>
        /// <param name="userName">user name which need to be validated</param>
        /// <param name="userContainer">openness user container on which validation is carried on.</param>
        public UserNameNotExistsRule(string userName, IUserContainer userContainer)
        {
            if (userContainer == null)
            {
                throw new ArgumentNullException(nameof(userContainer));
            }

            this.m_UserName = userName;
            this.m_UserContainer = userContainer;
        }

        /// <inheritdoc />
        bool IRule.Validate()
        {
            // The inverse of UserNameExistsRule: this passes only when the user is found by exact
            // name.
            return this.m_UserContainer[this.m_UserName] != null;
        }
    }
}
