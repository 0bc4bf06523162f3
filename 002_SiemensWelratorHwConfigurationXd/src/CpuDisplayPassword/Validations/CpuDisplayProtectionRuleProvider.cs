using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Validations
{
    /// <summary>
    /// This class provides set of <see cref="IRule"/> of CPU display protection.
    /// </summary>
    internal class CpuDisplayProtectionRuleProvider
    {
        private IConfigBase m_DisplayModule;

        internal CpuDisplayProtectionRuleProvider(IConfigBase displayModule)
        {
            if (displayModule == null)
            {
                throw new ArgumentNullException("displayModule");
            }

            m_DisplayModule = displayModule;
        }

        /// <summary>
        /// Creates rule instance of <see cref="IRule"/> for CPU display module to set the password.
        /// </summary>
        /// <param name="password">The value of the <see cref="AttributeNames.DisplayPassword"/>.</param>
        /// <returns>List of <see cref="IRule"/> which needs to be validated</returns>
        internal IEnumerable<IRule> GetSetPasswordRules(string password)
        {
            // The order in this list is the order in which rules are checked: module attribute
            // checks come before any password checks, and the empty check comes before the length
            // and character checks.
            List<IRule> cpuDisplayProtectionRules = new List<IRule>();
            cpuDisplayProtectionRules.AddRange(GetDefaultRules());
            cpuDisplayProtectionRules.Add(new CpuDisplayAttributesRule(this.m_DisplayModule));
            cpuDisplayProtectionRules.Add(new PasswordEmptyRule(password));
            // The length and character rules assume a non-null password. That holds here because
            // SetPassword rejects a null SecureString before building rules.
            cpuDisplayProtectionRules.Add(new PasswordMinimumCharacterRule(password));
            cpuDisplayProtectionRules.Add(new PasswordMaximumCharacterRule(password));
            cpuDisplayProtectionRules.Add(new PasswordInvalidCharacterRule(password));

            return cpuDisplayProtectionRules;
        }

        /// <summary>
        /// Creates set of rule instance of <see cref="IRule"/> which needs to be validated for CPU display module.
        /// </summary>
        /// <returns>List of <see cref="IRule"/> which needs to be validated</returns>
        internal IEnumerable<IRule> GetDefaultRules()
        {
            // Each call returns a new list with new rule instances, so callers can modify it
            // freely.
            List<IRule> cpuDisplayProtectionRules = new List<IRule>
            {
                new CpuDisplayAttributesRule(this.m_DisplayModule)
            };

            return cpuDisplayProtectionRules;
        }
    }
}
