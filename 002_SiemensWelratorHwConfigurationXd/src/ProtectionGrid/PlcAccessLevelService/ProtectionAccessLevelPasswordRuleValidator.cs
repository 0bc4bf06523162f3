/*
 * Assembles password-rule lists for two PLC variants and checks a password against such a list.
 * Both lists start with the special-character rule and the digit rule from the injected factory.
 * GetComplexPasswordRulesForPlusPlcs then appends the full-access rule, and
 * GetComplexPasswordRulesForClassicPlcs appends the read-access rule. ValidatePasswordRules walks
 * a list and throws a password-policy engineering exception at the first rule the password fails.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.EditorSupport.PvcUI;
using Siemens.Welrator.HwConfiguration.ModulesFramework;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;
using System.Collections.Generic;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.PlcAccessLevelService
{
    class ProtectionAccessLevelPasswordRuleValidator
    {
        private readonly IPasswordRulesFactory m_PasswordRulesFactory;

        internal ProtectionAccessLevelPasswordRuleValidator(IPasswordRulesFactory passwordRulesFactory)
        {
            m_PasswordRulesFactory = passwordRulesFactory;
        }

        public List<IPasswordRule> GetComplexPasswordRulesForPlusPlcs()
        {
            var rules = CreatePasswordRule();
            rules.Add(m_PasswordRulesFactory.CreateRule(PasswordRuleNames.FullAccessPasswordRule));
            return rules;
        }
        public List<IPasswordRule> GetComplexPasswordRulesForClassicPlcs()
        {
            var rules = CreatePasswordRule();
            rules.Add(m_PasswordRulesFactory.CreateRule(PasswordRuleNames.ReadAccessPasswordRule));
            return rules;
        }

        /// <summary>
        /// An empty collection passes without any check, and a null rule is skipped. The exception
        /// carries the failing rule's ErrorDescription as its only message argument, so only the
        /// first failure is reported.
        /// </summary>
        public void ValidatePasswordRules(IEnumerable<IPasswordRule> complexPasswordRules, SecureString password)
        {
            foreach(var rule in complexPasswordRules)
            {
                var validator = (IPasswordValidator)rule;

                if(validator != null && !validator.Validate(password))
                {
                    throw EngineeringExceptionFactory.EngineeringPasswordPolicyViolationException("ProtectionGrid-Feedback", "OPN_PasswordPolicyViolation",
                        null, new MultilingualText[] { MultilingualTextFactory.CreateStringBased(rule.ErrorDescription.ToString()) });
                }
            }
        }

        private List<IPasswordRule> CreatePasswordRule()
        {
            var rules = new List<IPasswordRule>();
            // Without a factory, the shared part of the list is empty.
            if(null == m_PasswordRulesFactory)
            {
                return rules;
            }

            rules.Add(m_PasswordRulesFactory.CreateRule(PasswordRuleNames.MinimumSpecialCharPasswordRule));
            rules.Add(m_PasswordRulesFactory.CreateRule(PasswordRuleNames.MinimumDigitPasswordRule));
            return rules;
        }
    }
}
