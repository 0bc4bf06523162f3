/*
 * Declares how to configure a policy validator with the maximum password length it checks against;
 * the length is passed as a short.
 */
using System.Security;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator
{
    internal interface IPasswordPolicyValidatorConfiguration
    {
        void SetMaximumPasswordLength(short passwordLength);
    }
}
