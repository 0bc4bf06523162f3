/*
 * Creates the password policy settings service for a policy type, using the working context stored
 * by Attach, so Attach must run first. Plus gets the Plus service, and every other value gets the
 * classic service.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    internal class SecuritySettingsPasswordPolicyServiceFactory : ISecuritySettingsPasswordPolicyServiceFactory, IAttachable
    {
        private IWorkingContext m_WorkingContext;
        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        ISecuritySettingsPasswordPolicyService ISecuritySettingsPasswordPolicyServiceFactory.Create(
            PasswordPolicyType passworPolicyType)
        {
            // Each call builds a new factory and a new role.
            if (passworPolicyType == PasswordPolicyType.Plus)
            {
                return new PlusPlcSecuritySettingsPasswordPolicyService(
                    new PasswordPolicyFactory(m_WorkingContext).CreatePasswordPolicyRole(PasswordPolicyType.Plus));
            }

            // The classic service and its validator receive the same role, so the validator's
            // checks read the values the service writes. The as cast yields null if the role is
            // not a classic one.
            var classicPlcPasswordPolicyRole = new PasswordPolicyFactory(m_WorkingContext)
                .CreatePasswordPolicyRole(PasswordPolicyType.Classic) as IClassicPlcPasswordPolicyRole;
            return new ClassicPlcSecuritySettingsPasswordPolicyService(classicPlcPasswordPolicyRole, new ClassicSecuritySettingPasswordPolicyValidator(classicPlcPasswordPolicyRole));
        }

        void IAttachable.PostAttach()
        {
            
        }
    }
}
