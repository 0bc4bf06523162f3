/*
 * Exposes the Plus PLC password policy to security settings callers through the generic set and
 * get service interfaces, where only the enable flag is supported. The enable setter and getter
 * forward to the policy role given at construction. Every length and capital/small-case member
 * throws NotSupportedException, so for Plus PLCs callers may use only the flag.
 */
using System;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    internal class PlusPlcSecuritySettingsPasswordPolicyService : ISecuritySettingsPasswordPolicyService, ISecuritySettingsPasswordPolicyGetService
    {
        private IPasswordPolicyRole m_PlusPlcPasswordPolicyRole;

        internal PlusPlcSecuritySettingsPasswordPolicyService(IPasswordPolicyRole plusPlcPasswordPolicyRole)
        {
            // The role is not checked here; a null role makes both flag members throw
            // NullReferenceException when called.
            m_PlusPlcPasswordPolicyRole = plusPlcPasswordPolicyRole;
        }

        void ISecuritySettingsPasswordPolicyService.SetCapitalSmallCaseEnable(bool isEnable)
        {
            // Throws for any argument, so the role is left unchanged.
            throw new NotSupportedException();
        }

        void ISecuritySettingsPasswordPolicyService.SetMinimumLength(ushort length)
        {
            throw new NotSupportedException();
        }

        void ISecuritySettingsPasswordPolicyService.SetMinimumNumericCharacterLength(ushort length)
        {
            throw new NotSupportedException();
        }

        void ISecuritySettingsPasswordPolicyService.SetMinimumSpecialCharacterLength(ushort length)
        {
            throw new NotSupportedException();
        }

        void ISecuritySettingsPasswordPolicyService.SetPasswordPolicyEnable(bool isPasswordPolicyEnabled)
        {
            // Writes straight to the role, not through ConfigUtilities as the property adapter's
            // PropertyValue setter does.
            m_PlusPlcPasswordPolicyRole.IsPasswordPolicyEnabled = isPasswordPolicyEnabled;
        }

        ushort ISecuritySettingsPasswordPolicyGetService.GetMinimumLength()
        {
            throw new NotSupportedException();
        }

        ushort ISecuritySettingsPasswordPolicyGetService.GetMinimumNumericCharacterLength()
        {
            throw new NotSupportedException();
        }

        ushort ISecuritySettingsPasswordPolicyGetService.GetMinimumSpecialCharacterLength()
        {
            throw new NotSupportedException();
        }

        bool ISecuritySettingsPasswordPolicyGetService.IsCapitalSmallCaseEnable()
        {
            throw new NotSupportedException();
        }

        bool ISecuritySettingsPasswordPolicyGetService.IsPasswordPolicyEnable()
        {
            return m_PlusPlcPasswordPolicyRole.IsPasswordPolicyEnabled;
        }
    }
}
