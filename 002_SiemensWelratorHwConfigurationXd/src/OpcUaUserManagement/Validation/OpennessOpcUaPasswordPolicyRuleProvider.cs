namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Validation
{
    using System.Collections.Generic;

    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
    using Siemens.Welrator.HwConfiguration.ModulesFramework;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaUserManagement.Interfaces;

    /// <summary>
    /// OpennessOpcUaPasswordPolicyRuleProvider based on openness operations to provide rules for validation.
    /// </summary>
    internal class OpennessOpcUaPasswordPolicyRuleProvider : IOpennessOpcUaPasswordPolicyRuleProvider
    {
        private readonly IConfigBase m_OpcUaSubmodule;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpennessOpcUaPasswordPolicyRuleProvider"/> class.
        /// </summary>
        /// <param name="opcUaSubmodule">OPC UA submodule.</param>
        internal OpennessOpcUaPasswordPolicyRuleProvider(IConfigBase opcUaSubmodule)
        {
            this.m_OpcUaSubmodule = opcUaSubmodule;
        }

        /// <summary>
        /// Gets the password complexity rules.
        /// </summary>
        /// <returns>A collection of Password rules need to apply.</returns>
        IEnumerable<IPasswordRule> IOpennessOpcUaPasswordPolicyRuleProvider.GetPasswordComplexityRules()
        {
            var rules = new List<IPasswordRule>();

            // Without a registered factory no rules are returned, and any password is accepted.
            var passwordRulesFactory = this.m_OpcUaSubmodule.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IPasswordRulesFactory>();
            if (passwordRulesFactory == null)
            {
                return rules;
            }

            // Only length, special character and letter-case rules are applied, in this order.
            rules.Add(passwordRulesFactory.CreateRule(PasswordRuleNames.PasswordPolicyMinLength));
            rules.Add(passwordRulesFactory.CreateRule(PasswordRuleNames.PasswordPolicyMaxSpecialChars));
            rules.Add(passwordRulesFactory.CreateRule(PasswordRuleNames.PasswordPolicyMaxLowerAndUpperChars));

            return rules;
        }
    }
}
