/*
 * Builds the password policy role for a PLC family from the hardware project reachable through a
 * working context. It returns null when no project can be obtained or the policy type is not
 * handled.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    internal class PasswordPolicyFactory : IPasswordPolicyFactory
    {
        private readonly IWorkingContext m_WorkingContext;

        internal PasswordPolicyFactory(IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            m_WorkingContext = workingContext;
        }

        /// <inheritdoc />
        public IPasswordPolicyRole CreatePasswordPolicyRole(PasswordPolicyType passwordPolicyType)
        {
            // A view context is swapped for its sibling business-logic context, so the provider
            // lookup below runs on the business-logic side.
            var HwrCtx = m_WorkingContext.IsViewContext ? m_WorkingContext.SiblingInBusinessLogicContext : m_WorkingContext;

            // The null-conditional chain yields null when the context is null, the provider is not
            // resolved or Create returns null. Each of these ends in the final return null.
            var hwProject = HwrCtx?.DlcResolver.Get<IHwProjectProvider>()?.Create();

            if (hwProject != null)
            {
                switch (passwordPolicyType)
                {
                    case PasswordPolicyType.ClassicPLC:
                        return new ClassicPlcPasswordPolicyRole(hwProject);
                    case PasswordPolicyType.PlusPLC:
                        return new PlusPlcPasswordPolicyRole(hwProject);
                }
            }

            return null;
        }
    }
}
