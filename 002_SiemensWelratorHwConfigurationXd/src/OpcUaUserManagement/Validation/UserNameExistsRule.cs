namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation
{
    using System;

    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

    /// <summary>
    /// Validation rule to Check if user name exists or not.
    /// </summary>
    internal class UserNameExistsRule : IRule
    {
        private readonly string m_UserName;

        private readonly IUserContainer m_UserContainer;

        string IRule.ErrorMessageId
        {
            get { return "OPN_UserNameExist"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserNameExistsRule"/> class.
        /// </summary>
        /// <param name="userName">user name which need to be validated</param>
        /// <param name="userContainer">openness user container on which validation is carried on.</param>
        internal UserNameExistsRule(string userName, IUserContainer userContainer)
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
            // Passes when the name is absent. A null name makes the dictionary lookup throw.
            return this.m_UserContainer[this.m_UserName] == null;
        }
    }
}
