namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation
{
    using System;

    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

    /// <summary>
    /// Validaton rule to verify number of user exceeds configured sessios.
    /// </summary>
    internal class UserCountExceedsRule : IRule
    {
        private readonly IUserContainer m_UserContainer;

        string IRule.ErrorMessageId
        {
            get { return "OPN_UserNameExceeded"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserCountExceedsRule"/> class.
        /// </summary>
        /// <param name="userContainer">Openness user container on which validation need to be carried out.</param>
        internal UserCountExceedsRule(IUserContainer userContainer)
        {
            if (userContainer == null)
            {
                throw new ArgumentNullException(nameof(userContainer));
            }

            this.m_UserContainer = userContainer;
        }

        /// <inheritdoc />
        bool IRule.Validate()
        {
            // Adding is allowed while fewer than 21 users exist, so at most 21 users result: with
            // 20 users the add passes, and with 21 it fails.
            return this.m_UserContainer.Count < 21;
        }
    }
}
