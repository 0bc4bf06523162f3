/*
 * Base policy role: a read-write switch for whether the password policy is enabled, plus a
 * read-only project notification service.
 */
using Siemens.Automation.CommonServices.Logging;
using Siemens.Welrator.HwConfiguration.Basics.CSharpUtilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.PasswordValidator
{
    interface IPasswordPolicyRole
    {
        bool IsPasswordPolicyEnabled { get; set; }
        IHwProjectNotificationService HwProjectNotificationService { get; }
    }

}
