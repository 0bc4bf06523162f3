namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

    /// <summary>
    /// OpcUaUserManagement based on openness operations to provide rules for validation.
    /// </summary>
    internal class OpcUaUserManagementRuleProvider
    {
        private readonly IUserContainer m_UserContainer;

        private readonly IConfigBase m_OpcUaSubmodule;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaUserManagementRuleProvider"/> class.
        /// </summary>
        /// <param name="userContainer">user container on which the validation is needed.</param>
        /// <param name="opcUaSubmodule">Opc Ua Sub module.</param>
        internal OpcUaUserManagementRuleProvider(IUserContainer userContainer, IConfigBase opcUaSubmodule)
        {
            if (userContainer == null)
            {
                throw new ArgumentNullException(nameof(userContainer));
            }

            if (opcUaSubmodule == null)
            {
                throw new ArgumentNullException(nameof(opcUaSubmodule));
            }

            this.m_OpcUaSubmodule = opcUaSubmodule;

            this.m_UserContainer = userContainer;
        }

        /// <summary>
        /// Provide list of rules to be validated for add user operation.
        /// </summary>
        /// <param name="userName">User name which need to be added.</param>
        /// <returns>Returns list of rules to be validated for add user operation.</returns>
        internal IEnumerable<IRule> GetAddOperationRules(string userName)
        {
            var rules = new List<IRule>();
            // The server and password-login checks come first, so a disabled server is reported
            // before any name problem.
            rules.AddRange(this.GetDefaultRules());
            // The empty-name check comes before the checks that use the name, so a null name fails
            // here first.
            rules.Add(new UserNameEmptyRule(userName));
            rules.Add(new UserNameExistsRule(userName, this.m_UserContainer));
            rules.Add(new UserNameCharacterLengthRule(userName));
            rules.Add(new UserNameInValidCharacterRule(userName));
            // The count is checked last and only for adding; deleting and changing a password
            // never check the limit.
            rules.Add(new UserCountExceedsRule(this.m_UserContainer));
            return rules;
        }

        /// <summary>
        /// Provide list of rules to be validated for all operation.
        /// </summary>
        /// <returns>Returns list of rules to be validated for default operations.</returns>
        internal IEnumerable<IRule> GetDefaultRules()
        {
            var rules = new List<IRule>();
            rules.Add(new OpcUaUserManagementAttributeRule("OpcUaEnableServer", this.m_OpcUaSubmodule));
            rules.Add(new OpcUaUserManagementAttributeRule("OpcUaEnablePasswordAuthentication", this.m_OpcUaSubmodule));
            return rules;
        }

        /// <summary>
        /// Provide list of rules to be validated for delete user operation.
        /// </summary>
        /// <param name="userName">User which need to be deleted.</param>
        /// <returns>Returns list of rules to be validated for delete user operation.</returns>
        internal IEnumerable<IRule> GetDeleteOperationRules(string userName)
        {
            var rules = new List<IRule>();
            rules.AddRange(this.GetDefaultRules());
            rules.Add(new UserNameEmptyRule(userName));
            rules.Add(new UserNameNotExistsRule(userName, this.m_UserContainer));
            return rules;
        }

        /// <summary>
        /// Provide list of rules to be validated for change password operation.
        /// </summary>
        /// <param name="userName">User whose password change is initiated.</param>
        /// <returns>Returns list of rules to be validated for change password operation.</returns>
        internal IEnumerable<IRule> GetChangePasswordOperationRules(string userName)
        {
            // Changing a password needs the same checks as deleting: the features must be enabled
            // and the user must exist.
            return this.GetDeleteOperationRules(userName);
        }
    }
}
