/*
 * Declares the check of a password, given as a SecureString, against one policy. The outcome comes
 * back as an IErrorInfo carrying an error state and a description.
 */
using System.Security;
using System.Text;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator.ClassicPlcValidator.Rules;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator
{
    internal interface IPasswordPolicyValidator
    {
        IErrorInfo ValidatePolicies(SecureString password);
    }
}
