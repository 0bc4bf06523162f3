/*
 * Gives the settings write service for one PasswordPolicyType; Classic and Plus share the values
 * of ClassicPLC and PlusPLC, so each pair selects the same service.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Security;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator
{
    internal interface ISecuritySettingsPasswordPolicyServiceFactory
    {
        ISecuritySettingsPasswordPolicyService Create( PasswordPolicyType passworPolicyType);
    }
}
