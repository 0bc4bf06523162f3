/*
 * Adds, deletes and renames the password of OPC UA users on one submodule, and lists their names.
 * The constructor gets a user factory and a user container from the facade, then builds a rule
 * provider over that same container. Each changing call first runs its operation's rules, which
 * throw on the first failure. Where a password is involved, it is then checked against the
 * password policy before it is hashed. Only after both checks is the container changed and written
 * back to the submodule.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Openness
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
    using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

    internal class OpennessOpcUaUserManagementService : IOpennessOpcUaUserManagementService
    {
        private readonly IConfigBase m_OpcUaSubmodule;

        private readonly IOpcUaUserManagementFacade m_OpennessOpcUaUserManagementFacade;

        /// <summary>
        /// In-memory users of the submodule; CreateUser and Remove persist by themselves, but an
        /// in-place password change needs an explicit WriteToConfigObject.
        /// </summary>
        private readonly IUserContainer m_UserContainer;

        private readonly IOpcUaUserFactory m_OpcUaUserFactory;

        private readonly OpcUaUserManagementRuleProvider m_OpcUaUserManagementRuleFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpennessOpcUaUserManagementService"/> class.
        /// </summary>
        /// <param name="opcUaSubmodule">OPC UA submodule</param>
        /// <param name="opennessOpcUaUserManagementFacade">Openness specific user management facade</param>
        internal OpennessOpcUaUserManagementService(IConfigBase opcUaSubmodule, IOpcUaUserManagementFacade opennessOpcUaUserManagementFacade)
        {
            this.m_OpcUaSubmodule = opcUaSubmodule ?? throw new ArgumentNullException(nameof(opcUaSubmodule));
            this.m_OpennessOpcUaUserManagementFacade = opennessOpcUaUserManagementFacade ?? throw new ArgumentNullException(nameof(opennessOpcUaUserManagementFacade));

            // Create a new instance of UserContainer in NetAdd-In to store all the objects created by the Openness Service method
            m_OpcUaUserFactory = this.m_OpennessOpcUaUserManagementFacade.GetOpennessOpcUaUserFactory(opcUaSubmodule);
            // The factory must exist first because the container uses it to build user objects
            // when it reads the stored users.
            this.m_UserContainer = this.m_OpennessOpcUaUserManagementFacade.GetUserContainer(this.m_OpcUaSubmodule, this.m_OpcUaUserFactory);
            // The rules query this same container, so name and count checks see exactly the users
            // this service changes.
            this.m_OpcUaUserManagementRuleFactory = new OpcUaUserManagementRuleProvider(this.m_UserContainer, this.m_OpcUaSubmodule);
        }

        /// <inheritdoc />
        void IOpennessOpcUaUserManagementService.AddUser(string userName, SecureString password)
        {
            // Rejects a disabled server or password authentication, then empty, duplicate, over 63
            // character names, names with '<' or '>', and a full container. The count rule passes
            // while Count < 21: with 20 users an add gives 21, and with 21 users it is refused.
            var ruleFactory = this.m_OpcUaUserManagementRuleFactory.GetAddOperationRules(userName);
            this.ValidateRules(ruleFactory);

            var user = this.m_OpcUaUserFactory.Create();
            user.Name = userName;

            // Validates password with Password Policies
            ValidatePassword(password);

            user.SetUserPassword(password);

            // CreateUser silently skips a name already present, but UserNameExistsRule has already
            // refused that case.
            this.m_UserContainer.CreateUser(user);
        }

        /// <inheritdoc />
        void IOpennessOpcUaUserManagementService.DeleteUser(string userName)
        {
            // Delete and change password share one rule list: both server flags, a non-blank name,
            // and the name must exist.
            var ruleFactory = this.m_OpcUaUserManagementRuleFactory.GetDeleteOperationRules(userName);
            this.ValidateRules(ruleFactory);

            // The indexer returns null for an unknown name instead of throwing.
            var user = this.m_UserContainer[userName];
            if (user != null)
            {
                this.m_UserContainer.Remove(user);
            }
        }

        /// <inheritdoc />
        void IOpennessOpcUaUserManagementService.ChangePassword(string userName, SecureString password)
        {
            var ruleFactory = this.m_OpcUaUserManagementRuleFactory.GetChangePasswordOperationRules(userName);
            this.ValidateRules(ruleFactory);

            var user = this.m_UserContainer[userName];

            if (user != null)
            {
                // Validates password with Password Policies
                ValidatePassword(password);
                user.SetUserPassword(password);
                // The user object was changed in place, so nothing else serializes it; without
                // this call the new password would not reach the submodule.
                this.m_UserContainer.WriteToConfigObject();
            }
        }

        /// <inheritdoc />
        IEnumerable<string> IOpennessOpcUaUserManagementService.GetUserNames()
        {
            // Users with a null or empty name are left out; order follows the dictionary's
            // enumeration.
            IList<string> usernames = new List<string>();
            foreach (var user in m_UserContainer)
            {
                if (!String.IsNullOrEmpty(user.Name))
                {
                    usernames.Add(user.Name);
                }
            }
            return usernames;
        }

        private void ValidateRules(IEnumerable<IRule> validationRules)
        {
            foreach (var rule in validationRules)
            {
                // Stops at the first failing rule, so list order decides the reported message: a
                // disabled server is reported before any name problem.
                if (!rule.Validate())
                {
                    throw new ConfigOpennessUserException(
                        "OpcUaUserManagementProviderFeedBack",
                        rule.ErrorMessageId);
                }
            }
        }

        private void ValidatePasswordRules(IEnumerable<IPasswordRule> passwordRules, SecureString password)
        {
            foreach (var rule in passwordRules)
            {
                // Rules that cannot validate a password are skipped rather than treated as
                // failures.
                var validator = rule as IPasswordValidator;
                if (validator == null)
                {
                    continue;
                }

                if (!validator.Validate(password))
                {
                    // The rule's ErrorDescription text is passed on to the exception.
                    throw EngineeringExceptionFactory.EngineeringPasswordPolicyViolationException(
                        "OpcUaUserManagementProviderFeedBack",
                        "OPN_PasswordComplexityRulesViolation",
                        null,
                        MultilingualTextFactory.CreateStringBased(rule.ErrorDescription.ToString()));
                }
            }
        }

        /// <summary>
        /// Validates the password with Password Policies settings
        /// </summary>
        /// <param name="password">Password to be validated</param>
        private void ValidatePassword(SecureString password)
        {
            // Built on every call from the container's ConfigObject, so policy changes on the
            // submodule take effect on the next validation.
            var passwordPolicyRuleProvider = new OpennessOpcUaPasswordPolicyRuleProvider(this.m_UserContainer.ConfigObject);
            var passwordRules = ((IOpennessOpcUaPasswordPolicyRuleProvider)passwordPolicyRuleProvider).GetPasswordComplexityRules();
            // If no password rules factory can be resolved, the list is empty and any password is
            // accepted.
            if (passwordRules.Any())
            {
                ValidatePasswordRules(passwordRules, password);
            }
        }
    }
}
