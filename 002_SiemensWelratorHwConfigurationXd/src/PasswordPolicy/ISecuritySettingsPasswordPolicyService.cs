/*
 * Write side of a password policy's settings, with one setter for each getter of
 * ISecuritySettingsPasswordPolicyGetService, taking the same types: ushort for the three minimum
 * counts and bool for the capital-and-small-case switch and the policy switch.
 */
using System.IO;
using System.Reflection;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.Umac.UI.ClientAPI.Configuration.SettingsEditor.PasswordPolicies;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    internal interface ISecuritySettingsPasswordPolicyService
    {
        void SetCapitalSmallCaseEnable(bool isEnable);

        void SetMinimumLength(ushort length);

        void SetMinimumNumericCharacterLength(ushort length);

        void SetMinimumSpecialCharacterLength(ushort length);

        void SetPasswordPolicyEnable(bool isPasswordPolicyEnabled);
    }
}
